/*
 * Maps one workday record: entry and exit as full Asistencia objects, lists of breaks and
 * activities as ActividadesyDescanzoModelo, and its date.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DatoJornadaModelo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("entrada")]
        public Asistencia Entrada { get; set; }

        /// <summary>
        /// SalidaAComer and EntradaDeComer are plain strings, so they carry none of the image, type
        /// or comment data that Entrada and Salida hold.
        /// </summary>
        [JsonProperty("salidaAComer")]
        public string SalidaAComer { get; set; }

        [JsonProperty("entradaDeComer")]
        public string EntradaDeComer { get; set; }

        [JsonProperty("descansos")]
        public List<ActividadesyDescanzoModelo> Descansos { get; set; }

        [JsonProperty("actividades")]
        public List<ActividadesyDescanzoModelo> Actividades { get; set; }

        [JsonProperty("salida")]
        public Asistencia Salida { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }






    }


}

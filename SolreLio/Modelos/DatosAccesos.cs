/*
 * Groups access records under one date.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DatosAccesos
    {
        [JsonProperty("asistencias")]
        public List<Asistencia> Asistencias { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        /// <summary>
        /// Single constructor taking the date; Json.NET matches the "fecha" key to this parameter
        /// and then sets Asistencias through its setter.
        /// </summary>
        public DatosAccesos(string fecha)
        {

            this.Fecha = fecha;

        }
    }
}

/*
 * A list of AccesoPersonal items that also carries a date and a separate list of Asistencia
 * records.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    class ContactGroup : List<AccesoPersonal>
    {
        [JsonProperty("asistencias")]
        public List<Asistencia> asistencias { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        /// <summary>
        /// Sets Fecha only; the inherited list starts empty and the asistencias property starts
        /// null.
        /// </summary>
        public ContactGroup(string asistencias, string fecha)
        {

            this.Fecha = fecha;
        }
    }
}

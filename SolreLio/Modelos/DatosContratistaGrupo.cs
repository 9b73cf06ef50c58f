/*
 * Same date-plus-list shape as DatosAccesos, but holding DatosContratistas entries with int ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    class DatosContratistaGrupo
    {
        [JsonProperty("asistencias")]
        public List<DatosContratistas> Asistencias { get; set; }
        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        /// <summary>
        /// Json.NET fills fecha through this parameter.
        /// </summary>
        public DatosContratistaGrupo(string fecha)
        {

            this.Fecha = fecha;

        }
    }
}

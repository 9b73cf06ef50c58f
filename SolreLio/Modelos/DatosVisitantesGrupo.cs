/*
 * Date-plus-list group of DatosVisitantes entries, filled by Json.NET through the constructor
 * parameter fecha and the Asistencias setter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    class DatosVisitantesGrupo
    {
        [JsonProperty("asistencias")]
        public List<DatosVisitantes> Asistencias { get; set; }
        [JsonProperty("fecha")]
        public string Fecha { get; set; }
        public DatosVisitantesGrupo(string fecha)
        {

            this.Fecha = fecha;
        }
    }
}

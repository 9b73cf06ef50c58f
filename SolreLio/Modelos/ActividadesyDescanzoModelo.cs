/*
 * Maps one activity or break entry from JSON, with start and end stored as full Asistencia records
 * and the activity type as a TipoAcceso object; DatoJornadaModelo keeps lists of it.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class ActividadesyDescanzoModelo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("inicio")]
        public Asistencia Inicio { get; set; }

        [JsonProperty("fin")]
        public Asistencia Fin { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        [JsonProperty("motivo")]
        public string Motivo { get; set; }

        [JsonProperty("tipoDeActividad")]
        public TipoAcceso TipoDeActividad { get; set; }

    }
}

/*
 * One person's presence from the dashboard JSON: whether present, the access type, date with
 * timezone and offset as text, reason, and the person.
 */
using Newtonsoft.Json;


namespace SolreLio.Modelos
{
    public class EstatusEmpleado
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("tipoAcceso")]
        public TipoAcceso TipoAcceso { get; set; }

        [JsonProperty("presente")]
        public bool Presente { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }


        [JsonProperty("motivo")]
        public string Motivo { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }

        [JsonProperty("offset")]
        public string Offset { get; set; }

        [JsonProperty("empleado")]
        public Persona Empleado { get; set; }

        /// <summary>
        /// No attribute: fechaTranscurrido and ImagenUrl stay null unless the JSON has same-named
        /// fields or other code sets them.
        /// </summary>
        public string fechaTranscurrido { get; set; }
        public string ImagenUrl { get; set; }
    }
}

/*
 * Id and name of a department, the type of the dashboard's department with most late arrivals.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DepMasRetardos
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }
    }












}

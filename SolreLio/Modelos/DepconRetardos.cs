/*
 * Pairs a department, as id and name, with its count of late arrivals.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DepconRetardos
    {
        [JsonProperty("departamento")]
        public DepMasRetardos Departamento { get; set; }

        [JsonProperty("retardos")]
        public int Retardos { get; set; }
    }












}

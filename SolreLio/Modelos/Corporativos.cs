using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    //Para responder a peticiones que pertenezcan a empresa
    public class Corporativos
    {
        /// <summary>
        /// Numeric id here, while Sucursal uses a string id.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

    }
}

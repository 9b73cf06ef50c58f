/*
 * Maps branches with their departments from JSON, plus TipoAcceso, an object with enumType and
 * name that the models use for access types and other enum-like fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SolreLio.Modelos
{
    public class Sucursal
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("departamentos")]
        public List<DepartaModel> Departamentos { get; set; }

    }

    public class TipoAcceso
    {
        public string enumType { get; set; }
        public string name { get; set; }

        public string CadenaSeparada { get; set; }

    }


    /// <summary>
    /// Derives from ContentPage, so each department Json.NET deserializes also constructs a page
    /// object.
    /// </summary>
    public class DepartaModel : ContentPage
    {
        public string id { get; set; }
        public string nombre { get; set; }
    }
}

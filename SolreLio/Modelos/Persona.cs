/*
 * A person's id and names; nombreCompleto arrives ready-made and is not built here from the three
 * name parts.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class Persona
    {
        public string id { get; set; }

        public string nombre { get; set; }

        public string apellidoPaterno { get; set; }

        public string apellidoMaterno { get; set; }

        public string nombreCompleto { get; set; }

    }
}

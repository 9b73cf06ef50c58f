/*
 * Device data as JSON: user email, MAC address, a token, a name and a status flag.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DatosMovil
    {

        public string correo { get; set; }

        public string direccionMac { get; set; }

        public string token { get; set; }

        public string nombre { get; set; }

        public bool status { get; set; }
    }
}

/*
 * Describes one checking device from the dashboard JSON: name, state, MAC address, last sync time
 * as text and two bool flags, on a ContentPage subclass.
 */
using Xamarin.Forms;

namespace SolreLio.Modelos
{
    public class Checadores : ContentPage
    {

        public int id { get; set; }
        public string nombre { get; set; }
        public bool abrirPuerta { get; set; }
        public bool checarEntradaSalida { get; set; }
        public string estado { get; set; }
        public string direccionMac { get; set; }
        public string fechaUltimaSincronizacion { get; set; }

    }
}

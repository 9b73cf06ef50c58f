/*
 * Loads the dashboard summary. DatosDashboard rebuilds the request address from Settings on every
 * call, posts an empty JSON object to it and deserializes the reply into one DashboardAtributos.
 * There is no connectivity check, and any failure, including a null Settings value, returns null.
 */
using SolreLio.Modelos;
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolreLio.Helpers;

namespace SolreLio.Servicios
{
    internal class DashboardDatosServicio
    {
        private string _contentType = "application/json";

        public string _datosDashboard =
            "http://server.example:8080/ALBEVO/dashboard/getInfo?inicio=" + Settings.FechaInicio + "&fin=" + Settings.FechaFin + "&correo=" + Settings.CorreoIniciado + "&sucursal="+Settings.Idsucursal+"empresa="+Settings.IdCorporativo.ToString();

        private HttpClient _client = new HttpClient();
        
        public async Task<DashboardAtributos> DatosDashboard()
        {
            
            try
            {
                var jsonResult = new JObject();

                // Rebuilt here so each call uses the current Settings rather than the values
                // captured when the field was initialized. Uri.EscapeDataString turns an @ in the
                // email into %40, and it throws on null, which the catch turns into a null result.
                _datosDashboard = $"http://server.example:8080/ALBEVO/dashboard/getInfo?inicio={Uri.EscapeDataString(Settings.FechaInicio)}&fin={Uri.EscapeDataString(Settings.FechaFin)}&correo={Uri.EscapeDataString(Settings.CorreoIniciado)}&sucursal={Uri.EscapeDataString(Settings.Idsucursal)}&empresa={Settings.IdCorporativo}";

                

                
                var response = await _client.PostAsync(_datosDashboard,new StringContent(jsonResult.ToString(),System.Text.Encoding.UTF8, _contentType));

                var content = await response.Content.ReadAsStringAsync();

                var dashboard = JsonConvert.DeserializeObject<DashboardAtributos>(content);

                return dashboard;
                 

            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

/*
 * Fetches the detail record of the employee in Settings.IdEmpleado for the signed-in email and
 * deserializes it into DatosPersonalEmpleado. There is no try block or connectivity check, so
 * network failures and JSON errors surface to the caller as exceptions.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolreLio.Helpers;
using SolreLio.Modelos;

namespace SolreLio.Servicios
{
    public class InformacionPersonalServicio
    {
        private string _contentType = "application/json";

        public string _informacionempleado = "http://server.asistencia.example:8080/ALBEVO/empleado/getDetallesEmpleado";

        private HttpClient _client;


        public InformacionPersonalServicio()
        {
            _client = new HttpClient();
        }

        public async Task<DatosPersonalEmpleado> Informacionempleado()
        {
            var parametros = new JObject();
            parametros.Add("correo", Settings.CorreoIniciado);
            parametros.Add("empleadoId", Settings.IdEmpleado);
            var contenidoPeticion = new StringContent(parametros.ToString(), Encoding.UTF8, _contentType);

            // create request Post
            var response = await _client.PostAsync(_informacionempleado, contenidoPeticion);
            // The body is read whatever the status code; an error reply that is not employee JSON
            // either throws or yields an object with default fields.
            var ContenidoJson = await response.Content.ReadAsStringAsync();

            // An empty body deserializes to null, which is returned as is.
            var empleado = JsonConvert.DeserializeObject<DatosPersonalEmpleado>(ContenidoJson);
            return empleado;
        }



    }
}

/*
 * Posts the signed-in email and reads the reply as a Notificacion, the set of notification flags
 * for that account. Any exception is caught and returned as null.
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
    public class NotificacionServicioDatos
    {
        private string _contentType = "application/json";
        public string _informacionNotificacion = "http://server.asistencia.example:8080/ALBEVO/administrador/actualizarConfiguracionFromMovil";

        private HttpClient _client;


        public NotificacionServicioDatos()
        {
            _client = new HttpClient();
        }

        public async Task<Notificacion> InformacionDatosNotificacion()
        {
            try
            {
                // Only the email is sent; no flag values are part of this request body.
                var parametros = new JObject();
                parametros.Add("correo", Settings.CorreoIniciado);
                var contenidoPeticion = new StringContent(parametros.ToString(), Encoding.UTF8, _contentType);

                // create request Post
                var response = await _client.PostAsync(_informacionNotificacion, contenidoPeticion);
                var ContenidoJson = await response.Content.ReadAsStringAsync();

                // Flags missing from the reply stay false, since Json.NET leaves unmatched bool
                // properties at their default.
                var notificacion = JsonConvert.DeserializeObject<Notificacion>(ContenidoJson);
                return notificacion;
            }
            catch (Exception e)
            {
                return null;
            }
        }

       

    }
}

/*
 * Fetches one employee's workday records for a single day: Settings.FechaLinea is sent as both
 * start and end, along with the signed-in email and employee id. The post is sent only while
 * CrossConnectivity reports a connection. Offline, or on any exception, the method returns null,
 * so callers cannot tell the two cases apart. The reply is read as a list of DatoJornadaModelo.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using SolreLio.Helpers;
using SolreLio.Modelos;

namespace SolreLio.Servicios
{
    public class InformacionJornadaLineaTiempo
    {
        private string _contentType = "application/json";
        public readonly string _datoJornada = "http://server.asistencia.example:8080/ALBEVO/jornada/getJornadaFromEmpleado";


        
        private HttpClient _client;

        public InformacionJornadaLineaTiempo()
        {
            // One HttpClient per service instance, reused for each call.
            _client = new HttpClient();           
        }

        
        public async Task<List<DatoJornadaModelo>> InformacionJornada()
        {
            try
            {
                var parametros = new JObject();
                parametros.Add("inicio", Settings.FechaLinea);
                parametros.Add("fin", Settings.FechaLinea);
                parametros.Add("correo", Settings.CorreoIniciado);
                parametros.Add("empleadoId", Settings.IdEmpleado);
                // Offline skips the request and falls through to return null.
                if (CrossConnectivity.Current.IsConnected)
                {
                    var contenidoPeticion = new StringContent(parametros.ToString(), Encoding.UTF8, _contentType);
                    // create request Post
                    var response = await _client.PostAsync(_datoJornada, contenidoPeticion);
                    var ContenidoJson = await response.Content.ReadAsStringAsync();
                    // NullValueHandling.Ignore leaves properties at their defaults when a JSON
                    // value is null, and MissingMemberHandling.Ignore skips JSON fields with no
                    // matching property.
                    var ajustes = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };

                    var datoJornadaModelos = JsonConvert.DeserializeObject<List<DatoJornadaModelo>>(ContenidoJson, ajustes);
                    // Writes the list's type name, not its items, because List<T> does not
                    // override ToString.
                    Console.WriteLine(datoJornadaModelos);
                    return datoJornadaModelos;
                }
                
                return null;
            }catch(Exception e)
            {
                return null;
            }
            
        }
        
    }

}

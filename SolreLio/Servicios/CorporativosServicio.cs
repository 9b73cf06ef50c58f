/*
 * Fetches the companies for the signed-in email: builds a JSON body with the email from Settings,
 * posts it, and deserializes the reply into a list of Corporativos. Any exception, including a
 * network failure or malformed JSON, is caught and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolreLio.Helpers;
using SolreLio.Modelos;

namespace SolreLio.Servicios
{
    public class CorporativosServicio
    {
        /// <summary>
        /// Only the media type is given here; StringContent adds the UTF-8 charset to the
        /// Content-Type header from the encoding argument.
        /// </summary>
        private string _contentType = "Application/json";

        private string _corporativos = "http://server.asistencia.example:8080/ALBEVO/corporativo/getEmpresasFromApp";

        private HttpClient _client;

        public CorporativosServicio()
        {
            _client = new HttpClient();
        }

        public async Task<List<Corporativos>> Empresas()
        {
            try
            {
                var parametros = new JObject();
                parametros.Add("correo", Settings.CorreoIniciado);
                var contenidoPeticion = new StringContent(parametros.ToString(), Encoding.UTF8, _contentType);

                // The body is read whatever the status code; a body that is not a JSON array makes
                // the deserializer throw, which ends in the catch and returns null.
                var response = await _client.PostAsync(_corporativos, contenidoPeticion);
                //Peticion Http
                var ContenidoJson = await response.Content.ReadAsStringAsync();
                //parseo json
                var empresas = JsonConvert.DeserializeObject<List<Corporativos>>(ContenidoJson);
                return empresas;
            }
            catch (Exception e)
            {
                return null;
            }
           
        }


    }
}

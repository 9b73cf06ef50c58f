/*
 * Fetches the attendance check devices for the signed-in email and company from Settings.
 * TipoChecador posts those two values as JSON only when the device reports a connection and
 * returns the deserialized list without changing it. Offline or on any exception it returns null,
 * and a JSON null reply also yields null.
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
    internal class InformacionChecadorServicio
    {
        private string _contentType = "application/json";
        private readonly string _informacionChecadores = "http://server.example:8080/ALBEVO/Tablet/getChecadores";

        private HttpClient _client = new HttpClient();
        public async Task<List<Checadores>> TipoChecador()
        {
            try
            {
                var jsonResult = new JObject();
                jsonResult.Add("correo", Settings.CorreoIniciado);
                jsonResult.Add("empresa", Settings.IdCorporativo);
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await _client.PostAsync(_informacionChecadores,new StringContent(jsonResult.ToString(), Encoding.UTF8, _contentType));
                    var content = await response.Content.ReadAsStringAsync();
                    List<Checadores> checadores = JsonConvert.DeserializeObject<List<Checadores>>(content);
                    // Console.WriteLine on a List writes its type name, not its items.
                    System.Console.WriteLine(checadores);
                    return checadores;
                }

                return null;
                
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

/*
 * Fetches the branches, each with its departments, for the signed-in email and the company id in
 * Settings.IdCorporativo. No try block or connectivity check is present, so network and JSON
 * errors surface to the caller as exceptions.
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
    class SucursalServicio
    {
        private string _contentType = "Application/json";

        private string _sucursales = "http://server.asistencia.example:8080/ALBEVO/Sucursal/getSucursalesFromApp";

        private HttpClient _client;
        public SucursalServicio()
        {
            _client = new HttpClient();
        }

        public async Task<List<Sucursal>> Sucursales()
        {
            var parametros = new JObject();
            parametros.Add("correo", Settings.CorreoIniciado);
            // Sends whatever Settings.IdCorporativo holds at call time, so the company must be
            // chosen before this runs.
            parametros.Add("empresa", Settings.IdCorporativo);
            var contenidoPeticion = new StringContent(parametros.ToString(), Encoding.UTF8, _contentType);

            // The status code is not checked; the body is deserialized as a list of Sucursal
            // whatever it holds, and an empty body gives null.
            var response = await _client.PostAsync(_sucursales, contenidoPeticion);
            //Peticion Http
            var ContenidoJson = await response.Content.ReadAsStringAsync();
            //parseo json
            var sucursales = JsonConvert.DeserializeObject<List<Sucursal>>(ContenidoJson);
            return sucursales;
        }

        
    }
}

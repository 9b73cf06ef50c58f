/*
 * Fetches departments ranked by late arrivals. DatosDepRetardos posts the date range, email and
 * company from Settings, without branch or department, and returns the deserialized list
 * unchanged. With neither a connectivity check nor a catch, network and parse failures reach the
 * caller as exceptions, and a JSON null reply returns null.
 */
using SolreLio.Modelos;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using SolreLio.Helpers;
using Xamarin.Forms;

namespace SolreLio.Servicios
{
    internal class DepMasRetardosServicio
    {
        private string _contentType = "Application/json";
        private string _depconretardos = "http://server.example:8080/ALBEVO/Asistencia/getAsistenciasTardiasPorDepartamento";

        private HttpClient _client = new HttpClient();

        public async Task<List<DepconRetardos>> DatosDepRetardos()
        {
            var jsonResult = new JObject();
            jsonResult.Add("inicio", Settings.FechaInicio);
            jsonResult.Add("fin", Settings.FechaFin);
            jsonResult.Add("correo", Settings.CorreoIniciado);
            jsonResult.Add("empresa", Settings.IdCorporativo);

                var response = await _client.PostAsync(_depconretardos,
               new StringContent(jsonResult.ToString(), Encoding.UTF8, _contentType));

                var content = await response.Content.ReadAsStringAsync();
                List<DepconRetardos> depconretardos = JsonConvert.DeserializeObject<List<DepconRetardos>>(content);

                return depconretardos;
        }
    }
}

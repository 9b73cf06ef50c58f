/*
 * Fetches the latest attendance entries for the Settings filter of date range, email, company,
 * branch and department. ObtenerDatosEmpleado posts that filter as JSON only when the device
 * reports a connection, deserializes the reply into groups and copies each entry's Id into
 * IdImageUrl. It returns null when offline and on any exception.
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

namespace SolreLio.Servicios
{



    public class DatosEmpleadoServicio
    {
        private string _contentType = "application/json";
        public readonly string _datoAsistencia= "http://server.example:8080/ALBEVO/Asistencia/getUltimasAsistencias/";
      

        private HttpClient _client = new HttpClient();
        public async Task<List<DatosAccesos>> ObtenerDatosEmpleado()
        {
            try
            {
                var jsonResult = new JObject();
                jsonResult.Add("inicio", Settings.FechaInicio);
                jsonResult.Add("fin", Settings.FechaFin);
                jsonResult.Add("correo", Settings.CorreoIniciado);
                jsonResult.Add("empresa", Settings.IdCorporativo);
                jsonResult.Add("sucursal", Settings.Idsucursal);
                jsonResult.Add("departamento", Settings.IdDepartamento);
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The filter travels only in the body; the address is fixed and nothing is
                    // appended to it.
                    var response = await _client.PostAsync(_datoAsistencia, new StringContent(jsonResult.ToString(), Encoding.UTF8, _contentType));
                    var content = await response.Content.ReadAsStringAsync();
                    List<DatosAccesos> masAccesos = JsonConvert.DeserializeObject<List<DatosAccesos>>(content);
                    masAccesos.ForEach(grupo =>
                    {
                        grupo.Asistencias.ForEach(asistencia =>
                        {
                            // The id is copied unchanged, with no image root in front, unlike the
                            // services that build an address. A null Asistencias list throws here,
                            // and the catch returns null.
                            asistencia.IdImageUrl = asistencia.Id;
                        });
                    });
                    System.Console.WriteLine(masAccesos);
                    return masAccesos;
                }



                return null;

            }
            catch (Exception) { return null; }
        }

    }
}

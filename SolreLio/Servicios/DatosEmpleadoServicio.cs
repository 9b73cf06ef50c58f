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
        public async Task<List<DatosAccesos>> FinDatosEmpleado()
        {
            try
            {
                var jsonResutl = new JObject();
                jsonResutl.Add("inicio", Settings.FechaInicio.ToString());
                jsonResutl.Add("fin", Settings.FechaFin.ToString());
                jsonResutl.Add("correo", Settings.CorreoIniciado);
                jsonResutl.Add("empresa", Settings.IdCorporativo);
                jsonResutl.Add("sucursal", Settings.Idsucursal);
                jsonResutl.Add("departamento", Settings.IdDepartamento);
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await _client.PostAsync(_datoAsistencia, new StringContent(jsonResutl.ToString(), Encoding.UTF8, _contentType));
                    var content = await response.Content.ReadAsStringAsync();
                    JsonSerializerSettings aner = new JsonSerializerSettings();
                    List<DatosAccesos> masAccesos = JsonConvert.DeserializeObject<List<DatosAccesos>>(content, aner);
                    masAccesos.ForEach(imagen=>
                    {
                        imagen.Asistencias.ForEach(asistencia =>
                        {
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

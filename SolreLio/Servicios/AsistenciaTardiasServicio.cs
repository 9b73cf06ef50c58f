/*
 * Fetches late arrivals grouped per branch. AsistenciasTardes posts the date range, signed-in
 * email, company, branch and department from Settings as JSON and deserializes the reply into
 * groups. It then turns each entry's Id into a full image address by putting rootImage in front of
 * it. It returns null both when the device is offline and when anything inside the try fails, so
 * callers cannot tell the two apart.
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
    public class AsistenciaTardiasServicio
    {
        private string _contentType = "application/json";
        public readonly string _datoRetardos = "http://server.example:8080/ALBEVO/Asistencia/getAsistenciasTardiasPorSucursal";

        private string rootImage = "http://server.example:8080/ALBEVO/asistencia/getImage/";

        private HttpClient _client = new HttpClient();
        
        public async Task<List<AsistenciaRetardo>> AsistenciasTardes()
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
                    var response =
                        await _client.PostAsync(_datoRetardos, new StringContent(jsonResult.ToString(), Encoding.UTF8, _contentType));
                    var content = await response.Content.ReadAsStringAsync();
                    List<AsistenciaRetardo> retardos = JsonConvert.DeserializeObject<List<AsistenciaRetardo>>(content);
                    retardos.ForEach(retardo =>
                    {
                        retardo.Asistencias.ForEach(asistencia =>
                        {
                            // The prefix is added once per call, because each call deserializes
                            // fresh objects. For example, an Id of 17 becomes rootImage followed
                            // by 17, so after this line Id holds an address rather than a bare id.
                            asistencia.Id = rootImage+asistencia.Id;
                        });
                    });
                    System.Console.WriteLine(retardos);
                    return retardos;
                }
                
                    
                return null;
                    
                }
            catch (Exception) { return null; }
        }
    }
}

/*
 * Fetches each person's current status for the Settings filter of date range, email, company,
 * branch and department, plus a limit of 15. ObtenerEstatusEmpleado posts only when the device
 * reports a connection, deserializes the reply and sets each item's ImagenUrl from its employee's
 * id. It returns null when offline and when anything inside the try fails.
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
    public class EstatusEmpleadoServicio
    {
        private string _contentType = "application/json";
        public readonly string _statusEmpleado = "http://server.example:8080/ALBEVO/empleado/getPersonasEstatus";

        private HttpClient _client = new HttpClient();
        public async Task<List<EstatusEmpleado>> ObtenerEstatusEmpleado()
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
                jsonResult.Add("ultimas", 15);
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await _client.PostAsync(_statusEmpleado,new StringContent(jsonResult.ToString(), Encoding.UTF8, _contentType));
                    var content = await response.Content.ReadAsStringAsync();
                    List<EstatusEmpleado> statusEmpleado = JsonConvert.DeserializeObject<List<EstatusEmpleado>>(content);
                    statusEmpleado.ForEach(estatus =>
                    {
                        // ImagenUrl gets the bare employee id, not a full address. An item whose
                        // Empleado is null throws a NullReferenceException here, and the catch
                        // turns that into a null result for the whole list.
                        estatus.ImagenUrl = estatus.Empleado.id;
                    }
                    );

                    System.Console.WriteLine(statusEmpleado);
                    return statusEmpleado;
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

/*
 * Loads visitor access records for the current filter, returning null on any failure.
 * ObtenerDatosVisitantes sends start, end and branch in the JSON body, and start, end, email and
 * branch in the escaped query string. It then prefixes every entry's idImagen with rootImage. No
 * connectivity check is made, so an offline request fails inside the try and also ends as null.
 */
using SolreLio.Modelos;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolreLio.Helpers;


namespace SolreLio.Servicios
{
    internal class DatosVisitantesServicio
    {
        private string _contentType = "application/json";
        public string _datosVisitantes =
            "http://server.example:8080/ALBEVO/accesoVisitante/getData?inicio=" + Settings.FechaInicio + "&fin=" + Settings.FechaFin + "&correo=" + Settings.CorreoIniciado + "&sucursal="+Settings.Idsucursal;
        
        private string rootImage = "http://server.example:8080/ALBEVO/fotografia/getImage/";
        
        private HttpClient _client = new HttpClient();
        public async Task<List<DatosVisitantesGrupo>> ObtenerDatosVisitantes()
        {
            try
            {
                var jsonResult = new JObject();
                jsonResult.Add("inicio", Settings.FechaInicio);
                jsonResult.Add("fin", Settings.FechaFin);
                jsonResult.Add("sucursal", Settings.Idsucursal);

                // Rebuilt on each call so the query reflects the current Settings rather than the
                // values captured when the field initializer ran. A null Settings value makes
                // EscapeDataString throw, which ends as null.
                _datosVisitantes =
                    $"http://server.example:8080/ALBEVO/accesoVisitante/getData?inicio={Uri.EscapeDataString(Settings.FechaInicio)}&fin={Uri.EscapeDataString(Settings.FechaFin)}&correo={Uri.EscapeDataString(Settings.CorreoIniciado)}&sucursal={Uri.EscapeDataString(Settings.Idsucursal)}";


                var response = await _client.PostAsync(_datosVisitantes, new StringContent(jsonResult.ToString(), System.Text.Encoding.UTF8, _contentType));
                
                var content = await response.Content.ReadAsStringAsync();
                
                var visitantes = JsonConvert.DeserializeObject<List<DatosVisitantesGrupo>>(content);
                
                // For example, an idImagen of 5 becomes rootImage followed by 5. A null
                // Asistencias list throws here.
                visitantes.ForEach(grupo => { grupo.Asistencias.ForEach(asistencia => { asistencia.idImagen = rootImage+asistencia.idImagen; }); });

                System.Console.WriteLine(visitantes);

                return visitantes;
            }
            catch (Exception) { return null; }

            
        }
        
    }
}

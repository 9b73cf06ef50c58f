/*
 * Loads contractor access records for the current date range and signed-in email, returning null
 * on any failure. The filter goes out twice: the query string carries start, end and email, while
 * the JSON body carries start, end and a limit of 15. Each entry's idImagen is then prefixed with
 * rootImage so that it holds a full image address.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolreLio.Helpers;
using SolreLio.Modelos;

namespace SolreLio.Servicios
{
    internal class DatosContratistasServicio
    {
        private string _contentType = "application/json";
        public string _datosContratista = "http://server.example:8080/ALBEVO/AccesoContratista/getData?inicio=" + Settings.FechaInicio + "&fin=" + Settings.FechaFin + "&correo=" + Settings.CorreoIniciado;
        
        private string rootImage = "http://server.example:8080/ALBEVO/fotografia/getImage/";

        private HttpClient _client = new HttpClient();

        public async Task<List<DatosContratistaGrupo>> DatosContratistasFinal()
        {
            try
            {
                
                
                var jsonResult = new JObject();
                
                jsonResult.Add("inicio", Settings.FechaInicio);
                jsonResult.Add("fin", Settings.FechaFin);
                jsonResult.Add("ultimas", 15);
                // Rebuilt and escaped on each call, because the field initializer only captured
                // the Settings present at construction. No branch is sent to this endpoint.
                _datosContratista = $"http://server.example:8080/ALBEVO/AccesoContratista/getData?inicio={Uri.EscapeDataString(Settings.FechaInicio)}&fin={Uri.EscapeDataString(Settings.FechaFin)}&correo={Uri.EscapeDataString(Settings.CorreoIniciado)}";
            
                
                var response = await _client.PostAsync(_datosContratista, new StringContent(jsonResult.ToString(), System.Text.Encoding.UTF8, _contentType));
                var content = await response.Content.ReadAsStringAsync();
            
                var contratistas = JsonConvert.DeserializeObject<List<DatosContratistaGrupo>>(content);
                // A JSON null body or a null Asistencias list throws here, and the method returns
                // null.
                contratistas.ForEach(grupo => { grupo.Asistencias.ForEach(asistencia => { asistencia.idImagen= rootImage+asistencia.idImagen; });});
                System.Console.WriteLine(contratistas);
                return contratistas;
            }
            catch (Exception)
            {
                return null;
            }

         
        }

       
    }
}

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
                
                
                var jsonResutl = new JObject();
                
                jsonResutl.Add("inicio", Settings.FechaInicio.ToString());
                jsonResutl.Add("fin", Settings.FechaFin.ToString());
                jsonResutl.Add("ultimas", 15);
                _datosContratista = $"http://server.example:8080/ALBEVO/AccesoContratista/getData?inicio={Uri.EscapeDataString(Settings.FechaInicio)}&fin={Uri.EscapeDataString(Settings.FechaFin)}&correo={Uri.EscapeDataString(Settings.CorreoIniciado)}";
            
                
                var response = await _client.PostAsync(_datosContratista, new StringContent(jsonResutl.ToString(), System.Text.Encoding.UTF8, _contentType));
                var content = await response.Content.ReadAsStringAsync();
            
                JsonSerializerSettings aner = new JsonSerializerSettings();
                var FindcontratistasVar = JsonConvert.DeserializeObject<List<DatosContratistaGrupo>>(content, aner);
                FindcontratistasVar.ForEach(imagen => { imagen.Asistencias.ForEach(asistencia => { asistencia.idImagen= rootImage+asistencia.idImagen; });});
                System.Console.WriteLine(FindcontratistasVar);
                return FindcontratistasVar;
            }
            catch (Exception)
            {
                return null;
            }

         
        }

       
    }
}

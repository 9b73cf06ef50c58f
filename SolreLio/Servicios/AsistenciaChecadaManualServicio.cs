/*
 * Fetches the manually recorded attendance entries for the current filter. ChecadaManual builds a
 * JSON body from Settings: the date range, signed-in email, company, branch and department. It
 * posts that body only when the device reports a connection, deserializes the reply into groups
 * and copies two id fields on every entry before returning the list. Offline it returns null.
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
    internal class AsistenciaChecadaManualServicio
    {
        private string _contentType = "application/json";
        public readonly string _checadaManuales = "http://server.example:8080/ALBEVO/Asistencia/getAsistenciasManuales";
        
        private HttpClient _client = new HttpClient();
        public async Task<List<DatosAccesos>> ChecadaManual()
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
                var response = await _client.PostAsync(_checadaManuales,new StringContent(jsonResult.ToString(), Encoding.UTF8, _contentType));
                var content = await response.Content.ReadAsStringAsync();
                List<DatosAccesos> checadas = JsonConvert.DeserializeObject<List<DatosAccesos>>(content);
                // Each entry's IdImageUrl takes its Id unchanged, and on the next line
                // fotoregistro takes its EmpleadoId. A JSON null body or a null Asistencias list
                // throws here, and with no catch in this method the exception reaches the caller.
                checadas.ForEach(grupo => {grupo.Asistencias.ForEach(asistencia => {asistencia.IdImageUrl = asistencia.Id; }); });
                checadas.ForEach(grupo => {grupo.Asistencias.ForEach(asistencia => {asistencia.fotoregistro = asistencia.EmpleadoId; });});
                System.Console.WriteLine(checadas);
                return checadas;
            }

            return null;
            
        }
    }
}

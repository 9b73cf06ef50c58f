/*
 * Fetches an employee's late arrivals between Settings.FechaInicioRetardo and
 * Settings.FechaFinRetardo, grouped by date as AsistenciaRetardo, and rewrites each record's Id
 * into an image address by prefixing rootImage. The request is skipped when CrossConnectivity
 * reports no connection, returning null. There is no try block, so request and parsing failures
 * reach the caller.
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
    public class RetardoporEmpleadoServicio
    {
        private string _contentType = "application/json";
        public readonly string _datoRetardosEmpleado = "http://server.asistencia.example:8080/ALBEVO/Asistencia/getAsistenciasTardiasPorEmpleado";
        /// <summary>
        /// Ids are appended directly with no separator added, so this base keeps its trailing
        /// slash.
        /// </summary>
        private string rootImage = "http://server.asistencia.example:8080/ALBEVO/asistencia/getImage/";


        private HttpClient _client;


        public RetardoporEmpleadoServicio()
        {
            _client = new HttpClient();
        }

        public async Task<List<AsistenciaRetardo>> AsistenciasTardesEmpleado()
        {
            var parametros = new JObject();
            parametros.Add("inicio", Settings.FechaInicioRetardo);
            parametros.Add("fin", Settings.FechaFinRetardo);
            parametros.Add("correo", Settings.CorreoIniciado);
            parametros.Add("empleadoId", Settings.IdEmpleado);
            if (CrossConnectivity.Current.IsConnected)
            {


                var contenidoPeticion = new StringContent(parametros.ToString(), Encoding.UTF8, _contentType);

                // create request Post
                var response = await _client.PostAsync(_datoRetardosEmpleado, contenidoPeticion);
                var ContenidoJson = await response.Content.ReadAsStringAsync();

                var retardos = JsonConvert.DeserializeObject<List<AsistenciaRetardo>>(ContenidoJson);

                // Needs a non-null list with a non-null Asistencias in every group; a null at
                // either level throws NullReferenceException here.
                retardos.ForEach(retardo =>
                {
                    retardo.Asistencias.ForEach(asistencia =>
                    {
                        // Example: a record with Id "42" leaves with Id equal to rootImage
                        // followed by "42"; the bare id is no longer kept.
                        asistencia.Id = rootImage + asistencia.Id;
                    });
                });
                return retardos;
            }
            
            return null;
        }
    }
}

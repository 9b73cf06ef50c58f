/*
 * Groups the attendance records of one date, the shape RetardoporEmpleadoServicio deserializes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class AsistenciaRetardo
    {

        [JsonProperty("asistencias")]
        public List<Asistencia> Asistencias { get; set; }


        [JsonProperty("fecha")]
        public string Fecha { get; set; }


        /// <summary>
        /// Json.NET can call this single constructor, matching the JSON "fecha" key to the
        /// parameter name, then fills Asistencias through its setter.
        /// </summary>
        public AsistenciaRetardo(string fecha)
        {

            this.Fecha = fecha;
        }


    }
}

/*
 * JSON shapes for attendance records: Asistencia for full records, and the smaller
 * DatosContratistas and DatosVisitantes for contractor and visitor entries. Nested objects such as
 * TipoAcceso, Comentario and HorarioDeEntrada come from embedded JSON objects. Properties without
 * a JsonProperty attribute are still bound by Json.NET under their own names, matched
 * case-insensitively.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class Asistencia
    {
        /// <summary>
        /// Holds the id as received; RetardoporEmpleadoServicio overwrites it with an image address
        /// built from that id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }


        [JsonProperty("empleadoId")]
        public string EmpleadoId { get; set; }


        [JsonProperty("nombreCompleto")]
        public string NombreCompleto { get; set; }

        //nombre visitante
        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        //Acceso
        [JsonProperty("tipoAcceso")] public TipoAcceso TipoAcceso { get; set; }

        [JsonProperty("comentarios")]
        public List<Comentario> Comentarios { get; set; }


        [JsonProperty("reconocimientoPorCodigo")]
        public bool ReconocimientoPorCodigo { get; set; }


        [JsonProperty("validado")]
        public bool Validado { get; set; }



        [JsonProperty("checador")]
        public string Checador { get; set; }

        [JsonProperty("motivo")]
        public string Motivo { get; set; }



        [JsonProperty("idImagen")]
        public string IdImagen { get; set; }

        /// <summary>
        /// An int, while EmpleadoId is a string; the two come from different JSON fields and
        /// neither is derived from the other.
        /// </summary>
        [JsonProperty("empleado")]
        public int Empleado { get; set; }

        [JsonProperty("comentario")]
        public string Comentario { get; set; }


        /// <summary>
        /// Holds a HorarioDeEntrada object rather than a flag or count, and stays null when the
        /// JSON lacks it.
        /// </summary>
        [JsonProperty("retardo")]
        public HorarioDeEntrada Retardo { get; set; }


        /// <summary>
        /// total stays 0 and IdImageUrl and fotoregistro stay null when the JSON has no matching
        /// fields.
        /// </summary>
        public int total { get; set; }

        public string IdImageUrl { get; set; }

        public string fotoregistro { get; set; }

    }



    internal class DatosContratistas
    {
        /// <summary>
        /// Ids here are ints, unlike the string ids of Asistencia, so a non-numeric JSON id makes
        /// deserialization fail.
        /// </summary>
        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("contratistaId")]
        public int contratistaId { get; set; }


        [JsonProperty("nombre")]
        public string nombre { get; set; }

        [JsonProperty("tipoAcceso")] public TipoAcceso tipoAcceso { get; set; }

        [JsonProperty("fecha")]
        public string fecha { get; set; }
        [JsonProperty("idImagen")]
        public string idImagen { get; set; }
    }

    internal class DatosVisitantes
    {
        [JsonProperty("id")]
        public int Id { get; set; }


        [JsonProperty("visitanteId")]
        public int visitanteId { get; set; }


        [JsonProperty("nombre")]
        public string nombre { get; set; }

        [JsonProperty("tipoAcceso")] public TipoAcceso tipoAcceso { get; set; }

        [JsonProperty("fecha")]
        public string fecha { get; set; }

        [JsonProperty("idImagen")]
        public string idImagen { get; set; }
    }
}

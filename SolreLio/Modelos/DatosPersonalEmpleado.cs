/*
 * Maps the employee detail JSON read by InformacionPersonalServicio: personal data, branch,
 * department and schedule as text, late-arrival counts over 7, 15 and 30 days, and the active
 * workday as a DatoJornadaModelo.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DatosPersonalEmpleado
    {
        [JsonProperty("retardosTreintaDias")]
        public int RetardosTreintaDias { get; set; }

        [JsonProperty("retardosQuinceDias")]
        public int RetardosQuinceDias { get; set; }


        [JsonProperty("sucursal")]
        public string Sucursal { get; set; }

        [JsonProperty("horario")]
        public string Horario { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        /// <summary>
        /// An int, so a non-numeric value in the JSON makes deserialization fail.
        /// </summary>
        [JsonProperty("idALBEVO")]
        public int IdALBEVO { get; set; }

        [JsonProperty("departamento")]
        public string Departamento { get; set; }

        [JsonProperty("telefono")]
        public string Telefono { get; set; }

        /// <summary>
        /// Null when the JSON gives no active workday.
        /// </summary>
        [JsonProperty("jornadaActiva")]
        public DatoJornadaModelo JornadaActiva { get; set; }

        /// <summary>
        /// UltimoRegistro and ImagenUrl have no attribute and stay null unless the JSON has fields
        /// with those names.
        /// </summary>
        public string UltimoRegistro { get; set; }

        [JsonProperty("retardosSieteDias")]
        public int RetardosSieteDias { get; set; }

        [JsonProperty("fechaNacimiento")]
        public string FechaNacimiento { get; set; }

        [JsonProperty("direccion")]
        public string Direccion { get; set; }

        [JsonProperty("correo")]
        public string Correo { get; set; }

        /// <summary>
        /// Read as a TipoAcceso object, so the JSON must send an object here; a plain string fails
        /// to convert.
        /// </summary>
        [JsonProperty("sexo")]
        public TipoAcceso Sexo { get; set; }

        [JsonProperty("empresa")]
        public string Empresa { get; set; }

        public string ImagenUrl { get; set; }
    }
}

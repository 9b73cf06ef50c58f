/*
 * Payload in which every field is a string: email, employee id, start and end dates, type, reason,
 * and an attached file's name, extension and content, with no format checks here.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DatosPermiso
    {

        public string correo { get; set; }

        public string empleadoId { get; set; }

        public string fechaFin { get; set; }

        public string fechaInicio { get; set; }

        public string tipo { get; set; }

        public string motivo { get; set; }


        public string nombreArchivo { get; set; }

        public string extension { get; set; }

        public string archivoBytes { get; set; }

    }
}

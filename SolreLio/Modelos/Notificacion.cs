/*
 * Notification settings for one email: on/off flags for porCodigo, late arrivals, absences and
 * personnel monitoring.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class Notificacion
    {
        public string correo { get; set; }
        public bool porCodigo { get; set; }

        public bool retardos { get; set; }


        public bool faltas { get; set; }

        public bool monitoreoPersonal { get; set; }



    }
}

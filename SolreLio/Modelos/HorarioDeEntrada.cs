/*
 * Schedule data attached to an Asistencia as Retardo: id, scheduled time as text and the
 * attendance id.
 */
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class HorarioDeEntrada
    {
        public int id { get; set; }
        public string horaDeHorario { get; set; }
        public int asistenciaId { get; set; }
    }
}

/*
 * Maps the dashboard JSON: access counts per person type, late-arrival totals, the department with
 * most late arrivals, checker devices, per-person status and chart points. Puntosgrafica holds one
 * chart point per date with three series as doubles.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolreLio.Modelos
{
    public class DashboardAtributos
    {
        [JsonProperty("numeroDeAccesosContratista")]
        public int NumeroDeAccesosContratista { get; set; }

        [JsonProperty("checadores")]
        public List<Checadores> Checadores { get; set; }

        [JsonProperty("personasEstatus")]
        public List<EstatusEmpleado> PersonasEstatus { get; set; }

        /// <summary>
        /// Text, unlike the int Retardos, so this quantity is kept as a string.
        /// </summary>
        [JsonProperty("deptConMasRetardosCantidad")]
        public string DeptConMasRetardosCantidad { get; set; }

        [JsonProperty("retardos")]
        public int Retardos { get; set; }

        [JsonProperty("asistenciasPorCodigo")]
        public int AsistenciasPorCodigo { get; set; }

        [JsonProperty("deptConMasRetardos")]
        public DepMasRetardos DeptConMasRetardos { get; set; }

        [JsonProperty("numeroDeAccesosEmpleado")]
        public int NumeroDeAccesosEmpleado { get; set; }

        [JsonProperty("numeroDeAccesosVisitante")]
        public int NumeroDeAccesosVisitante { get; set; }

        /// <summary>
        /// No attribute: filled only if the JSON has a field named counts in any letter case,
        /// otherwise it stays 0.
        /// </summary>
        public int Counts { get; set; }

        /// <summary>
        /// Null, not empty, when the JSON omits puntosGrafica.
        /// </summary>
        [JsonProperty("puntosGrafica")]
        public List<Puntosgrafica> PuntosGrafica { get; set; }


    }

    public class Puntosgrafica
    {
        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        /// <summary>
        /// Doubles, so whole-number counts from JSON load without loss and can feed chart values
        /// directly.
        /// </summary>
        [JsonProperty("numAsistenciasEmpleados")]
        public double NumAsistenciasEmpleados { get; set; }

        [JsonProperty("numeroAsistenciasVisitantes")]
        public double NumeroAsistenciasVisitantes { get; set; }

        [JsonProperty("numeroAsistenciasContratista")]
        public double NumeroAsistenciasContratista { get; set; }

        /// <summary>
        /// Parameter names match the JSON keys, so Json.NET can use this constructor when
        /// deserializing; points can also be built by hand with it.
        /// </summary>
        public Puntosgrafica(string fecha, double numAsistenciasEmpleados, double numeroAsistenciasVisitantes, double numeroAsistenciasContratista)
        {
            Fecha = fecha;
            NumAsistenciasEmpleados = numAsistenciasEmpleados;
            NumeroAsistenciasVisitantes = numeroAsistenciasVisitantes;
            NumeroAsistenciasContratista = numeroAsistenciasContratista;
        }
    }












}

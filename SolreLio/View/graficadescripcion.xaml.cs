/*
 * Loads dashboard data from three services. After the XAML is built, the constructor starts two
 * loads that are not awaited: one gives the chart its points, and the other fills a list of active
 * checkers and a flat list of accesses.
 */
using Newtonsoft.Json;
using SolreLio.Modelos;
using SolreLio.Servicios;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class graficadescripcion : ContentPage
    {
        private DatosEmpleadoServicio _servicio = new DatosEmpleadoServicio();
        private InformacionChecadorServicio _servicioChecador = new InformacionChecadorServicio();
        private DashboardDatosServicio _servicioDashboard = new DashboardDatosServicio();

        public graficadescripcion()
        {
            this.BindingContext = this;
            // This must run before the loads, because they assign to named controls that it
            // creates.
            InitializeComponent();
            // The constructor returns before any data arrives, and the two loads may finish in
            // either order.
            Asistentes();
            datosGrafica();
        }

        public async void datosGrafica()
        {
            DashboardAtributos dashboard = await _servicioDashboard.DatosDashboard();
            columnaEmpleados.ItemsSource = dashboard.PuntosGrafica;
        }

        public async void Asistentes()
        {
            List<Checadores> checadores = await _servicioChecador.TipoChecador();
            // The match is exact and case-sensitive, so "activo" is dropped.
            checadores = checadores.Where(a => a.estado.Equals("Activo")).ToList();
            ListCheca.ItemsSource = checadores;

            List<DatosAccesos> accesos = await _servicio.ObtenerDatosEmpleado();
            // The answer is grouped per day; the list's cells show the accesses themselves.
            ListView.ItemsSource = accesos.SelectMany(d => d.Asistencias).ToList();
        }
    }
}

/*
 * Exercises the pages reached from the Indicadores dashboard. Each page is opened through
 * AbrirDesdeIndicadores after the dashboard has finished loading for a given day range. The Fechas
 * tests follow how choosing a company, branch and department refills the dependent pickers and
 * writes ids and names to Settings, and how Aceptar reloads the same dashboard. The other tests
 * read the grouped and filtered lists of late arrivals per department and of accesses by code,
 * including search, cell colours and the photo page that a selection opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Albevo;
using SolreLio.Helpers;
using SolreLio.Modelos;
using SolreLio.View;
using Xamarin.Forms;
using Xunit;
using static SolreLio.Tests.Entorno;
using static SolreLio.Tests.IndicadoresTests;

namespace SolreLio.Tests
{
    /// <summary>The pages Indicadores opens for its range: Fechas, DepartamentosRetardos and DetallePersonalXCodigo.</summary>
    [Collection("App")]
    public class FechasYDetallesTests
    {
        readonly Entorno entorno;

        public FechasYDetallesTests(Entorno entorno) => this.entorno = entorno;

        /// <summary>Opens Indicadores with this range and, from it, the page one of its taps opens.</summary>
        async Task<(PaginaInicio indicadores, T pagina)> AbrirDesdeIndicadores<T>(int desde, int hasta, Action<PaginaInicio> toque) where T : Page
        {
            var indicadores = await AbrirIndicadores(entorno, desde, hasta);
            // Waiting until the activity indicator hides means the dashboard data are in before
            // the tap.
            await Esperar(() => Vista<ActivityIndicator>(indicadores, "activityIndicator").IsVisible == false, "el tablero");
            toque(indicadores);
            // The dashboard is returned as well, so a test can check it after coming back.
            return (indicadores, await EsperarPagina<T>());
        }

        /// <summary>
        /// Fechas opens from the tappable view that holds the calendarioFinal.png image.
        /// </summary>
        Task<(PaginaInicio, Fechas)> AbrirFechas(int desde, int hasta) =>
            AbrirDesdeIndicadores<Fechas>(desde, hasta, p => Tocar(p, "calendarioFinal.png"));

        [Fact]
        public async Task FechasGuardaRangoSucursalYDepartamentoYRecargaIndicadores()
        {
            var (indicadores, fechas) = await AbrirFechas(-1, 0);
            var inicio = Vista<DatePicker>(fechas, "startDatePicker");
            Assert.Equal(DateTime.Today.AddDays(-1), inicio.Date);
            Assert.Equal(DateTime.Today, Vista<DatePicker>(fechas, "endDatePicker").Date);
            var (empresas, sucursales, departamentos) = (Vista<Picker>(fechas, "empresas"), Vista<Picker>(fechas, "lista"), Vista<Picker>(fechas, "listaDeparta"));
            await Esperar(() => departamentos.Items.Count == 5, "los departamentos");
            Assert.Equal(new[] { "Solrelio Norte", "Solrelio Sur" }, empresas.Items);
            Assert.Equal(new[] { "Todas", "Matriz", "Centro", "Puerto" }, sucursales.Items);
            Assert.Equal(new[] { "Todos", "Ventas", "Almacen", "Sistemas", "Logistica" }, departamentos.Items);

            // Choosing the first company sets its id at once and then reloads its branches, which
            // are Todas plus two.
            empresas.SelectedIndex = 0;
            Assert.Equal(1, Settings.IdCorporativo);
            await Esperar(() => sucursales.Items.Count == 3, "las sucursales de la empresa");
            Assert.Equal(new[] { "Todas", "Matriz", "Centro" }, sucursales.Items);
            sucursales.SelectedIndex = 1;
            await Esperar(() => departamentos.Items.Count == 3, "los departamentos de la sucursal");
            Assert.Equal(new[] { "Ventas", "Almacen", "Todos" }, departamentos.Items);
            departamentos.SelectedIndex = 0;
            // Index 0 is Ventas, so settings hold branch 10 and department 101 together with their
            // names.
            Assert.Equal(("10", "Matriz", "101", "Ventas"), (Settings.Idsucursal, Settings.Nombresucursal, Settings.IdDepartamento, Settings.NombreDepartamento));
            sucursales.SelectedIndex = 0;
            await Esperar(() => departamentos.Items.Contains("Sistemas"), "los departamentos de todas las sucursales");
            // Going back to Todas clears both ids and resets both names. Sistemas reappearing
            // shows that the department list covers all branches again.
            Assert.Equal(("", "Todas", "", "Todos"), (Settings.Idsucursal, Settings.Nombresucursal, Settings.IdDepartamento, Settings.NombreDepartamento));
            sucursales.SelectedIndex = 2;
            await Esperar(() => departamentos.Items.Count == 2, "los departamentos de Centro");

            inicio.Date = DateTime.Today.AddDays(-2);
            PulsarTexto(fechas, "Aceptar");
            // Aceptar writes the range to settings right away, before the page has closed.
            Assert.Equal((Dia(-2), Dia(0)), (Settings.FechaInicio, Settings.FechaFin));
            await EsperarPagina<PaginaInicio>();
            // The same dashboard instance is shown again, not a new one.
            Assert.Same(indicadores, Visible());
            // Centro (Diego) from two days ago to today: 4 + 1 employee accesses; he is in, so nobody is absent.
            await Esperar(() => Textos(Vista<StackLayout>(indicadores, "TotalAccesos"))[2] == "5", "el tablero de Centro");
            Assert.Equal("Sucursal : Centro", Vista<Label>(indicadores, "sucursalActiva").Text);
            Assert.Equal("Departamento : Todos", Vista<Label>(indicadores, "departamentoActivo").Text);
            Assert.Equal(("1", "0"), (Vista<Label>(indicadores, "presenteempleado").Text, Vista<Label>(indicadores, "statusDashboard").Text));
        }

        [Fact]
        public async Task ElDepartamentoElegidoTrasCambiarDeEmpresaEsDeEsaEmpresa()
        {
            var (_, fechas) = await AbrirFechas(0, 0);
            var departamentos = Vista<Picker>(fechas, "listaDeparta");
            await Esperar(() => departamentos.Items.Count == 5, "los departamentos");
            // Index 1 in the earlier five-item list was Ventas. After switching to the second
            // company, the same index must resolve against the new two-item list, which gives
            // Logistica and its id 301.
            Vista<Picker>(fechas, "empresas").SelectedIndex = 1;
            await Esperar(() => departamentos.Items.Count == 2, "los departamentos de la empresa");
            departamentos.SelectedIndex = 1;
            Assert.Equal(("Logistica", "301"), (Settings.NombreDepartamento, Settings.IdDepartamento));
        }

        // A notification's colour page covers Fechas; back on it, the pickers are filled anew.
        [Fact]
        public async Task FechasMostradaOtraVezNoRepiteEmpresasNiSucursales()
        {
            var (_, fechas) = await AbrirFechas(0, 0);
            var (empresas, sucursales, departamentos) = (Vista<Picker>(fechas, "empresas"), Vista<Picker>(fechas, "lista"), Vista<Picker>(fechas, "listaDeparta"));
            await Esperar(() => departamentos.Items.Count == 5, "los departamentos");
            empresas.SelectedIndex = 1;
            await Esperar(() => departamentos.Items.Count == 2, "los departamentos de la empresa");

            // Opening a notification that carries a colour pushes a page over Fechas. Popping that
            // page shows Fechas again and makes it refill its pickers.
            Plugin.PushNotification.PushNotificationManager.AbrirNotificacion(new Dictionary<string, object> { ["color"] = "#FF8800" });
            await Esperar(() => Visible() != fechas, "la página de color");
            await Application.Current.MainPage.Navigation.PopAsync();
            await Esperar(() => departamentos.Items.Count == 2, "las listas de nuevo");
            // The companies are not added twice, and the branch list still matches the second
            // company chosen earlier.
            Assert.Equal(new[] { "Solrelio Norte", "Solrelio Sur" }, empresas.Items);
            Assert.Equal(new[] { "Todas", "Puerto" }, sucursales.Items);

            empresas.SelectedIndex = 0;
            // Choosing a company still sets its id and reloads branches after the refill.
            Assert.Equal(1, Settings.IdCorporativo);
            await Esperar(() => sucursales.Items.Count == 3, "las sucursales de la empresa");
        }

        [Fact]
        public async Task DepartamentosRetardosCuentaLosRetardosYBuscaSinMayusculas()
        {
            var (_, pagina) = await AbrirDesdeIndicadores<DepartamentosRetardos>(-6, 0,
                p => ((IButtonController)Descendientes<Button>(p).First(b => b.Text == "+ Ver más")).SendClicked());
            var lista = Vista<ListView>(pagina, "totaldepaconretardos");
            // Each row gives its department name and late count, in list order.
            IEnumerable<(string, int)> Filas() => ((IEnumerable<DepconRetardos>)lista.ItemsSource).Select(d => (d.Departamento.Nombre, d.Retardos));
            await Esperar(() => lista.ItemsSource != null, "los departamentos");
            Assert.Equal(new[] { ("Ventas", 4), ("Sistemas", 2), ("Logistica", 2), ("Almacen", 1) }, Filas());
            // The first cell's labels show the name and the count as text.
            Assert.Equal(new[] { "Ventas", "4" }, Textos(Celda(lista, ((IEnumerable<DepconRetardos>)lista.ItemsSource).First())));

            var buscador = Descendientes<SearchBar>(pagina).Single();
            // The search ignores case, so aLMa leaves only Almacen. Clearing the text brings back
            // all four rows.
            buscador.Text = "aLMa";
            await Esperar(() => Filas().Count() == 1, "la busqueda");
            Assert.Equal(("Almacen", 1), Filas().Single());
            buscador.Text = "";
            await Esperar(() => Filas().Count() == 4, "todos otra vez");
        }

        [Fact]
        public async Task PorCodigoAgrupaPorDiaYAbreLasFotos()
        {
            // Adds one more access, yesterday's 14:00 exit for lunch, for the body of this using
            // block.
            using (ConAccesos(entorno, new[] { new Acceso(3, -1, "14:00", "SalidaComer", 1, true, true, null) }))
            {
                var (_, pagina) = await AbrirDesdeIndicadores<DetallePersonalXCodigo>(-1, 0, p => Tocar(p, "Por código"));
                var lista = Vista<ListView>(pagina, "Xcodigo");
                // A group's date is the second label of a header built from the header template
                // with that group as its binding context.
                string Fecha(object grupo)
                {
                    var cabecera = (Cell)lista.GroupHeaderTemplate.CreateContent();
                    cabecera.BindingContext = grupo;
                    return Textos(cabecera)[1];
                }
                await Esperar(() => lista.IsVisible, "los accesos por codigo");
                var grupos = ((IEnumerable<IList<Asistencia>>)lista.ItemsSource).ToList();
                // Groups come with today first, then yesterday.
                Assert.Equal(new[] { Dia(0), Dia(-1) }, grupos.Select(Fecha));
                string Hora(int dia, int h, int m) => DateTime.Today.AddDays(dia).AddHours(h).AddMinutes(m).ToString("hh:mm:ss tt");
                Assert.Equal(new[] { "Bruno Martinez Gomez", "Carla Hernandez Soto" }, grupos[0].Select(a => a.NombreCompleto));
                // The first row's labels are, in order: two photo captions, the first name, the
                // validation state, the access type and the time.
                Assert.Equal(new[] { "Foto de registro", "Foto de Empleado", "Bruno", "No validado", "Entrada", Hora(0, 9, 20) },
                    Textos(Celda(lista, grupos[0][0])));
                Color ColorDe(Asistencia a, string texto) => Descendientes<Label>(Celda(lista, a)).Single(l => l.Text == texto).BackgroundColor;
                // The validation label's background colour depends on the state: 193,23,55 for not
                // validated and 95,194,30 for validated.
                Assert.Equal(Color.FromRgb(193, 23, 55), ColorDe(grupos[0][0], "No validado"));
                Assert.Equal(Color.FromRgb(95, 194, 30), ColorDe(grupos[0][1], "Validado"));
                Assert.Equal(new[] { "Salida a Comer", "Entrada", "Entrada" }, grupos[1].Select(a => a.TipoAcceso.CadenaSeparada));
                // The added access is the first row of yesterday's group, with its time in
                // hh:mm:ss tt form.
                Assert.Equal(Hora(-1, 14, 0), grupos[1][0].Fecha);

                // The filter applies at once, without a wait. FERN leaves only yesterday's group,
                // holding Fernando's single access.
                Vista<SearchBar>(pagina, "busca").Text = "FERN";
                var filtrados = ((IEnumerable<IList<Asistencia>>)lista.ItemsSource).ToList();
                Assert.Equal(Dia(-1), Fecha(Assert.Single(filtrados)));
                var fernando = Assert.Single(filtrados[0]);

                lista.SelectedItem = fernando;
                // Selecting the access opens the image page. The record photo is addressed by the
                // access's image id, and the employee photo here by employee 6.
                var imagen = await EsperarPagina<VistaImagen>();
                string Url(string nombre) => (((UriImageSource)Vista<Image>(imagen, nombre).Source)?.Uri.ToString());
                Assert.Equal("http://server.example:8080/ALBEVO/asistencia/getImage/" + fernando.IdImageUrl, Url("fotoRegistro"));
                Assert.Equal("http://server.example:8080/ALBEVO/empleado/getImage/6", Url("fotoEmpleado"));
            }
        }

        [Fact]
        public async Task PorCodigoSinAccesosMuestraElEstadoVacio()
        {
            // The range is moved to five days back just before the tap. The dashboard therefore
            // loaded for today, while the code page loads a day with no accesses.
            var (_, pagina) = await AbrirDesdeIndicadores<DetallePersonalXCodigo>(0, 0, p => { Rango(-5, -5); Tocar(p, "Por código"); });
            await Esperar(() => Vista<Label>(pagina, "NoAccesosLabel2").IsVisible, "el estado vacio");
            Assert.True(Vista<Image>(pagina, "bgNoAccesos2").IsVisible);
            // The empty-state label and image are shown and the list is hidden.
            Assert.False(Vista<ListView>(pagina, "Xcodigo").IsVisible);
        }
    }
}

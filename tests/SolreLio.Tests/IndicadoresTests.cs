/*
 * Drives the running app through Entorno for the company picker, the menu, the home tiles and the
 * Indicadores dashboard. Each test opens the app, sometimes with a day range set, then taps or
 * selects as a user would. It waits for the page that should appear and reads named views to
 * compare them with the server's data. The internal static helpers Celda, ConAccesos and
 * AbrirIndicadores are also used by other test classes. ConAccesos gives a test extra accesses and
 * returns a disposable that takes them away again. The "App" collection keeps these classes from
 * running in parallel, since they share the one app and server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Albevo;
using SolreLio.Helpers;
using SolreLio.View;
using SolreLio.vistasNoconexion;
using Xamarin.Forms;
using Xunit;
using static SolreLio.Tests.Entorno;

namespace SolreLio.Tests
{
    /// <summary>Company, menu, home tiles and Indicadores (PaginaInicio) against the ALBEVO stand-in.</summary>
    [Collection("App")]
    public class IndicadoresTests
    {
        /// <summary>
        /// Supplied by xUnit through the "App" collection, so every test class works on the same
        /// app and server data.
        /// </summary>
        readonly Entorno entorno;

        public IndicadoresTests(Entorno entorno) => this.entorno = entorno;

        /// <summary>The cell the list's template makes for this item, as the platform would.</summary>
        internal static Cell Celda(ListView lista, object item)
        {
            // CreateContent builds a new cell on each call. Setting BindingContext makes its
            // bindings read from the item, so a test can read the cell's texts without rendering
            // the list.
            var celda = (Cell)lista.ItemTemplate.CreateContent();
            celda.BindingContext = item;
            return celda;
        }

        /// <summary>Adds accesses to the server's data for one test.</summary>
        internal static IDisposable ConAccesos(Entorno entorno, IEnumerable<Acceso> accesos)
        {
            // This is the server's own list, not a copy, so the added accesses are seen by every
            // request made during the test.
            var lista = entorno.Almacen.Datos.accesos;
            // Materialised once so the objects removed later are the very ones added, even when
            // the source builds new objects each time it is enumerated.
            var nuevos = accesos.ToList();
            lista.AddRange(nuevos);
            // RemoveAll with Contains removes only the added entries and leaves the server's own
            // accesses in place.
            return new Deshacer(() => lista.RemoveAll(nuevos.Contains));
        }

        /// <summary>
        /// Runs its action on Dispose. With ConAccesos, a second Dispose finds nothing left to
        /// remove.
        /// </summary>
        class Deshacer : IDisposable
        {
            readonly Action accion;
            public Deshacer(Action accion) => this.accion = accion;
            public void Dispose() => accion();
        }

        /// <summary>Opens Indicadores from Inicio's tile with the session and the range given.</summary>
        internal static async Task<PaginaInicio> AbrirIndicadores(Entorno entorno, int desde, int hasta)
        {
            // The range is set after the app opens and before the tap, because the tap is what
            // builds Indicadores and its first load.
            entorno.AbrirConSesion(0);
            Rango(desde, hasta);
            Tocar(Visible(), "Indicadores");
            return await EsperarPagina<PaginaInicio>();
        }

        [Fact]
        public async Task CorporativoGuardaLaEmpresaElegidaYAbreMenu()
        {
            entorno.AbrirConSesion(1);
            (Settings.Idsucursal, Settings.Nombresucursal, Settings.IdDepartamento, Settings.NombreDepartamento) = ("10", "Matriz", "101", "Ventas");
            var pagina = (Corporativo)Visible(entorno.Abrir().MainPage);
            var empresas = Vista<Picker>(pagina, "empresas");
            await Esperar(() => empresas.Items.Count == 2, "las empresas");
            Assert.Equal(new[] { "Solrelio Norte", "Solrelio Sur" }, empresas.Items);
            // Reads the output gathered while loading, so the check after the first Aceptar is
            // made on the text Salida returns next.
            entorno.Salida();

            // With no company chosen, Aceptar only writes a message and the page stays.
            PulsarTexto(pagina, "Aceptar");
            Assert.Contains("| Seleccione corporativo |", entorno.Salida());
            Assert.Same(pagina, Visible());

            empresas.SelectedIndex = 1;
            Assert.Equal(2, Settings.IdCorporativo);
            Assert.Equal("Solrelio Sur", Settings.Nombrecorporativo);
            Assert.Equal(("", "Todas", "", "Todos"), (Settings.Idsucursal, Settings.Nombresucursal, Settings.IdDepartamento, Settings.NombreDepartamento));
            PulsarTexto(pagina, "Aceptar");
            await Esperar(() => ((NavigationPage)Application.Current.MainPage).CurrentPage is Menu, "Menu");
        }

        [Fact]
        public async Task CadaOpcionDelMenuYCadaMosaicoDeInicioAbreSuPagina()
        {
            // The order matters: the tile loop takes the five entries after "Inicio", which are
            // the Inicio tiles. Configuracion has no tile.
            var esperadas = new Dictionary<string, Type>
            {
                ["Inicio"] = typeof(Menu), ["Indicadores"] = typeof(PaginaInicio), ["Accesos"] = typeof(InformacionAccesos),
                ["Retardos"] = typeof(DetalleRetardoEmpleado), ["Checadores"] = typeof(DetalleChecadores),
                ["Personal"] = typeof(DetalleEmpleados), ["Configuracion"] = typeof(TiposNotificaciones)
            };
            foreach (var opcion in esperadas)
            {
                // The app is reopened for each option, so a page pushed by the previous option
                // does not stay on the stack.
                var raiz = (NavigationPage)entorno.AbrirConSesion(0).MainPage;
                var menu = (Menu)raiz.CurrentPage;
                var lista = Vista<ListView>(menu, "ListMenu");
                lista.SelectedItem = ((IEnumerable<Menu.Menus>)lista.ItemsSource).First(m => m.MenuTitle == opcion.Key);
                // "Inicio" pushes a new Menu, so the check compares against the old menu instance
                // rather than the page type.
                await Esperar(() => raiz.CurrentPage != menu, opcion.Key);
                Assert.IsType(opcion.Value, raiz.CurrentPage);
            }

            foreach (var mosaico in esperadas.Keys.Skip(1).Take(5))
            {
                entorno.AbrirConSesion(0);
                var inicio = (Inicio)Visible();
                Tocar(inicio, mosaico);
                await Esperar(() => Visible() != inicio, mosaico);
                Assert.IsType(esperadas[mosaico], Visible());
            }
        }

        /// <summary>
        /// The range 0 to 0 means today only.
        /// </summary>
        [Fact]
        public async Task IndicadoresMuestraElTableroDelRango()
        {
            var pagina = await AbrirIndicadores(entorno, 0, 0);
            var scroll = Vista<ScrollView>(pagina, "scrollDatos");
            await Esperar(() => scroll.IsVisible, "los datos del tablero");

            Assert.Equal("Sucursal : Todas", Vista<Label>(pagina, "sucursalActiva").Text);
            Assert.Equal("Departamento : Todos", Vista<Label>(pagina, "departamentoActivo").Text);
            // Textos lists the label texts in order. The even indexes are the values that follow
            // their captions.
            var totales = Textos(Vista<StackLayout>(pagina, "TotalAccesos"));
            Assert.Equal(new[] { "10", "3", "2" }, new[] { totales[2], totales[4], totales[6] });
            Assert.Equal("2", totales[8]);
            Assert.Equal("(20%)", Vista<Label>(pagina, "porcentaje1").Text);
            Assert.Equal("Ventas", totales[11]);
            Assert.Equal("(1)", Vista<Label>(pagina, "deptmasRetardos").Text);
            Assert.Contains("2", Textos(Vista<StackLayout>(pagina, "AsistenciasXCodigo")));
            Assert.Equal("4", Vista<Label>(pagina, "presenteempleado").Text);
            Assert.Equal("1", Vista<Label>(pagina, "statusDashboard").Text);

            foreach (var serie in new[] { "totaldeEmpleadosXfecha", "totalVisitantes", "totalContratista" })
            {
                // Each of the three series has a single point, dated today, with an employee count
                // of 10.
                var puntos = ((IEnumerable<Modelos.Puntosgrafica>)Vista<Syncfusion.SfChart.XForms.ColumnSeries>(pagina, serie).ItemsSource).ToList();
                Assert.Equal(Dia(0), Assert.Single(puntos).Fecha);
                Assert.Equal(10, puntos[0].NumAsistenciasEmpleados);
            }

            var checadores = Vista<ListView>(pagina, "ListCheca");
            var activos = ((IEnumerable<Modelos.Checadores>)checadores.ItemsSource).ToList();
            Assert.Equal(new[] { "Checador Matriz", "Checador Puerto" }, activos.Select(c => c.nombre));
            // The elapsed time uses the "hours, minutes" form that Transcurrido in
            // RetardosChecadoresTests also builds.
            Assert.Equal(new[] { "Checador Puerto", "1Hrs 30Min" }, Textos(Celda(checadores, activos[1])));
        }

        [Theory]
        [InlineData(400, 1, "(0.25%)")]
        [InlineData(100, 1, "(1%)")]
        [InlineData(40, 3, "(8%)")]
        public async Task ElPorcentajeDeRetardosEsEnteroDesdeUnoPorCientoYConDosDecimalesDebajo(int accesos, int tardes, string esperado)
        {
            // Builds the given number of accesses for employee 1, thirty days back. The first
            // `tardes` accesses are at 09:30 and the rest at 08:00. Example: 3 late of 40 is 7.5%,
            // shown as "(8%)", while 1 of 400 keeps two decimals as "(0.25%)".
            var nuevos = Enumerable.Range(0, accesos).Select(i => new Acceso(1, -30, i < tardes ? "09:30" : "08:00", "Entrada", 1, false, false, null));
            // The using block removes the added accesses even when an assertion fails, so later
            // tests see the usual data.
            using (ConAccesos(entorno, nuevos))
            {
                var pagina = await AbrirIndicadores(entorno, -30, -30);
                var porcentaje = Vista<Label>(pagina, "porcentaje1");
                // The label stays null until data arrives, as the empty-state test shows.
                await Esperar(() => porcentaje.Text != null, "el porcentaje");
                Assert.Equal(esperado, porcentaje.Text);
                Assert.Equal("0", Vista<Label>(pagina, "statusDashboard").Text);
            }
        }

        [Fact]
        public async Task UnRangoSinAccesosMuestraElEstadoVacio()
        {
            // Five days back has no accesses in the server's data.
            var pagina = await AbrirIndicadores(entorno, -5, -5);
            await Esperar(() => Vista<Label>(pagina, "NoAccesosLabel").IsVisible, "el estado vacio");
            Assert.True(Vista<Image>(pagina, "bgNoAccesos").IsVisible);
            Assert.True(Vista<StackLayout>(pagina, "SucuAndIconCal").IsVisible);
            Assert.False(Vista<ScrollView>(pagina, "scrollDatos").IsVisible);
            Assert.False(Vista<ActivityIndicator>(pagina, "activityIndicator").IsVisible);
            Assert.Equal("Sucursal : Todas", Vista<Label>(pagina, "sucursalActiva2").Text);
            // In the empty state the percentage is never filled in.
            Assert.Null(Vista<Label>(pagina, "porcentaje1").Text);
        }

        [Fact]
        public async Task ConElServidorParadoIndicadoresAbreServerNoActivo()
        {
            entorno.AbrirConSesion(0);
            // The tap happens inside ConServidorParado, so the page's first load meets a stopped
            // server.
            await ConServidorParado(async () =>
            {
                Tocar(Visible(), "Indicadores");
                await EsperarPagina<ServerNoActivo>();
            });
        }

        [Fact]
        public async Task LosToquesDeIndicadoresAbrenSusPaginas()
        {
            var pagina = await AbrirIndicadores(entorno, 0, 0);
            await Esperar(() => Vista<ScrollView>(pagina, "scrollDatos").IsVisible, "los datos del tablero");
            // The two "+ Ver más" buttons are told apart only by their order. Index 1 opens
            // Checadores and index 0 opens DepartamentosRetardos.
            var botones = Descendientes<Button>(pagina).Where(b => b.Text == "+ Ver más").ToList();
            var toques = new (Action accion, Type pagina)[]
            {
                (() => ((IButtonController)botones[1]).SendClicked(), typeof(DetalleChecadores)),
                (() => Tocar(pagina, "Retardos"), typeof(DetalleRetardoEmpleado)),
                (() => Tocar(pagina, "Accesos"), typeof(InformacionAccesos)),
                (() => Tocar(pagina, "calendarioFinal.png"), typeof(Fechas)),
                (() => Tocar(pagina, "Personal"), typeof(DetalleEmpleados)),
                (() => Tocar(pagina, "Por código"), typeof(DetallePersonalXCodigo)),
                (() => ((IButtonController)botones[0]).SendClicked(), typeof(DepartamentosRetardos)),
            };
            foreach (var toque in toques)
            {
                toque.accion();
                await Esperar(() => Visible() != pagina, toque.pagina.Name);
                Assert.IsType(toque.pagina, Visible());
                // Popping back after each tap makes the next tap start from Indicadores, which the
                // `Visible() != pagina` wait relies on.
                await pagina.Navigation.PopAsync();
            }
        }
    }
}

/*
 * Tests for the Retardos, Checadores and Personal pages, the pages shown when the server is
 * stopped or there is no connection, and the chart page. Each test signs in with a day range,
 * chooses a menu item through Elegir and waits for the page to load. It then reads items and
 * templated cells, types into search bars, refreshes, and selects items to open photos.
 * ConServidorParado runs a step with the server stopped, and the tests check that ServerNoActivo
 * opens and that its button brings the page back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SolreLio.Helpers;
using SolreLio.Modelos;
using SolreLio.View;
using SolreLio.vistasFotosGrandes;
using SolreLio.vistasNoconexion;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xunit;
using static SolreLio.Tests.Entorno;

namespace SolreLio.Tests
{
    [Collection("App")]
    public class RetardosChecadoresTests
    {
        readonly Entorno entorno;

        public RetardosChecadoresTests(Entorno entorno) => this.entorno = entorno;

        // The app signed in, with the range given as day offsets from today.
        void AbrirConRango(int desde, int hasta)
        {
            entorno.AbrirConSesion(0);
            Rango(desde, hasta);
        }

        // Chooses a menu item as the user does.
        internal static Task<T> Elegir<T>(string titulo) where T : Page
        {
            var menu = (Menu)((NavigationPage)Application.Current.MainPage).CurrentPage;
            var lista = Vista<ListView>(menu, "ListMenu");
            lista.SelectedItem = ((IEnumerable<Menu.Menus>)lista.ItemsSource).First(m => m.MenuTitle == titulo);
            return EsperarPagina<T>();
        }

        async Task<T> AbrirDelMenu<T>(string titulo, int desde = 0, int hasta = 0) where T : Page
        {
            AbrirConRango(desde, hasta);
            return await Elegir<T>(titulo);
        }

        /// <summary>
        /// For a grouped list, each item is a whole group.
        /// </summary>
        static List<T> Elementos<T>(ListView lista) => ((IEnumerable)lista.ItemsSource).Cast<T>().ToList();

        // The labels of the cell the list makes for its i-th item.
        static List<Label> Etiquetas(ListView lista, int i) =>
            Descendientes<Label>(((ViewCell)lista.TemplatedItems[i]).View).ToList();

        /// <summary>
        /// Reads LongName by reflection, since the group type is not known here.
        /// </summary>
        static string Nombre(object grupo) => (string)grupo.GetType().GetProperty("LongName").GetValue(grupo);

        [Fact]
        public async Task RetardosPorDiaConHorarioYEntradaRealBuscaYAbreLaFoto()
        {
            // The range runs from yesterday to today.
            var pagina = await AbrirDelMenu<DetalleRetardoEmpleado>("Retardos", -1, 0);
            var lista = Vista<ListView>(pagina, "ListRetardos");
            await Esperar(() => lista.IsVisible && lista.ItemsSource != null, "los retardos");

            var grupos = Elementos<IEnumerable<Asistencia>>(lista);
            // Groups come newest day first.
            Assert.Equal(new[] { Dia(0), Dia(-1) }, grupos.Select(Nombre));
            var hoy = grupos[0].ToList();
            Assert.Equal(new[] { "Diego Ramirez Cruz", "Bruno Martinez Gomez" }, hoy.Select(a => a.NombreCompleto));
            var diego = Descendientes<Label>(((ViewCell)((ITemplatedItemsList<Cell>)lista.TemplatedItems).GetGroup(0)[0]).View).ToList();
            Assert.Equal("10:00", diego[2].Text);
            // The real entry is 10.25 hours, that is 10:15, shown on a 12-hour clock against the
            // 10:00 schedule.
            Assert.Equal(DateTime.Today.AddHours(10.25).ToString("hh:mm:ss tt"), diego[4].Text);
            Assert.Equal(3, grupos[1].Count());

            // An upper-case search still finds "Bruno", so the match ignores case.
            Vista<SearchBar>(pagina, "buscador").Text = "BRUNO";
            await Esperar(() => Elementos<IEnumerable<Asistencia>>(lista).Count == 1, "la búsqueda");
            var bruno = Elementos<IEnumerable<Asistencia>>(lista).Single().Single();
            Assert.Equal("Bruno Martinez Gomez", bruno.NombreCompleto);

            lista.SelectedItem = bruno;
            var foto = await EsperarPagina<FotoGrande>();
            // The photo address is the server's image path followed by the item's IdImagen.
            Assert.Equal("http://server.example:8080/ALBEVO/asistencia/getImage/" + bruno.IdImagen, foto.imagenUrl);
        }

        [Fact]
        public async Task UnRangoSinRetardosMuestraElEstadoVacio()
        {
            var pagina = await AbrirDelMenu<DetalleRetardoEmpleado>("Retardos", -5, -5);
            await Esperar(() => Vista<Label>(pagina, "NoAccesosLabel").IsVisible, "el estado vacío");
            Assert.True(Vista<Image>(pagina, "bgNoAccesos").IsVisible);
            var lista = Vista<ListView>(pagina, "ListRetardos");
            Assert.False(lista.IsVisible);

            // Searching in the empty state still sets ItemsSource, to an empty list.
            Vista<SearchBar>(pagina, "buscador").Text = "bruno";
            await Esperar(() => lista.ItemsSource != null, "la búsqueda");
            Assert.Empty(Elementos<object>(lista));
        }

        [Fact]
        public async Task ChecadoresPorEstadoConColorYSincronizacionBuscaSinMayusculas()
        {
            var pagina = await AbrirDelMenu<DetalleChecadores>("Checadores");
            var lista = Vista<ListView>(pagina, "ListCheca");
            await Esperar(() => lista.IsVisible && lista.ItemsSource != null, "los checadores");

            // The active checkers come first, as in the dashboard. Centro, last seen three days
            // ago, is shown in days and in the other colour.
            Assert.Equal(new[] { "Checador Matriz", "Checador Puerto", "Checador Centro" }, Elementos<Checadores>(lista).Select(c => c.nombre));
            var matriz = Etiquetas(lista, 0);
            Assert.Equal("0Hrs 5Min", matriz[3].Text);
            Assert.Equal("Activo", matriz[4].Text);
            Assert.Equal(Color.FromRgb(0, 191, 192), matriz[4].BackgroundColor);
            Assert.Equal("1Hrs 30Min", Etiquetas(lista, 1)[3].Text);
            var centro = Etiquetas(lista, 2);
            Assert.Equal("3 Día(s)", centro[3].Text);
            Assert.Equal(Color.FromRgb(193, 23, 55), centro[4].BackgroundColor);

            // Mixed case again, to show that the match ignores case.
            Descendientes<SearchBar>(pagina).Single().Text = "pUERTO";
            await Esperar(() => Elementos<Checadores>(lista).Count == 1, "la búsqueda");
            Assert.Equal("Checador Puerto", Elementos<Checadores>(lista).Single().nombre);
        }

        [Fact]
        public async Task ConElServidorParadoAbreServerNoActivoYSuBotonVuelve()
        {
            AbrirConRango(0, 0);
            // These are filled inside the lambda and used after the server is running again.
            DetalleChecadores pagina = null;
            ServerNoActivo sinServidor = null;
            await ConServidorParado(async () =>
            {
                pagina = await Elegir<DetalleChecadores>("Checadores");
                sinServidor = await EsperarPagina<ServerNoActivo>();
            });

            ((IButtonController)Descendientes<Button>(sinServidor).Single()).SendClicked();
            // The button brings back the same Checadores instance, which then reloads its three
            // checkers.
            await Esperar(() => Visible() == pagina, "la vuelta a Checadores");
            var lista = Vista<ListView>(pagina, "ListCheca");
            await Esperar(() => lista.IsVisible && Elementos<Checadores>(lista).Count == 3, "los checadores");

            // A search while the server is stopped also opens ServerNoActivo.
            await ConServidorParado(async () =>
            {
                Descendientes<SearchBar>(pagina).Single().Text = "puerto";
                await EsperarPagina<ServerNoActivo>();
            });
        }

        [Fact]
        public async Task ConElServidorParadoPersonalAlBuscarOAlRefrescarAbreServerNoActivo()
        {
            var pagina = await AbrirDelMenu<DetalleEmpleados>("Personal");
            var presentes = Vista<ListView>(pagina, "listaStatus");
            await Esperar(() => presentes.IsVisible && presentes.ItemsSource != null, "el personal");
            await ConServidorParado(async () =>
            {
                // The last search bar belongs to the absent list.
                Descendientes<SearchBar>(pagina).Last().Text = "carla";
                await EsperarPagina<ServerNoActivo>();
            });
            // After popping back, the page reloads; the hidden indicator marks the end of that
            // load.
            await pagina.Navigation.PopAsync();
            await Esperar(() => !Vista<ActivityIndicator>(pagina, "activityIndicator").IsVisible, "la recarga");

            await ConServidorParado(async () =>
            {
                presentes.BeginRefresh();
                await EsperarPagina<ServerNoActivo>();
            });
            // IsRefreshing is reset even though the refresh failed.
            Assert.False(presentes.IsRefreshing);
        }

        [Fact]
        public async Task PersonalPresenteYAusenteConTiposLegiblesBuscaRefrescaYAbreLaFoto()
        {
            var pagina = await AbrirDelMenu<DetalleEmpleados>("Personal");
            var presentes = Vista<ListView>(pagina, "listaStatus");
            var ausentes = Vista<ListView>(pagina, "Xcodigo");
            await Esperar(() => presentes.IsVisible && presentes.ItemsSource != null, "el personal");

            Assert.Equal(new[] { "Ana Lopez Ruiz", "Bruno Martinez Gomez", "Diego Ramirez Cruz", "Elena Torres Vega" },
                Elementos<EstatusEmpleado>(presentes).Select(e => e.Empleado.nombreCompleto));
            // Access types are shown as readable text, such as "Entrada de comer".
            Assert.Equal(new[] { "Entrada de comer", "Entrada en turno", "Entrada", "Entrada" },
                Enumerable.Range(0, 4).Select(i => Etiquetas(presentes, i)[1].Text));
            Assert.Equal("Visita a cliente", Etiquetas(presentes, 1)[5].Text);
            Assert.Equal("Carla Hernandez Soto", Elementos<EstatusEmpleado>(ausentes).Single().Empleado.nombreCompleto);

            var buscadores = Descendientes<SearchBar>(pagina).ToList();
            buscadores[0].Text = "ANA";
            await Esperar(() => Elementos<EstatusEmpleado>(presentes).Count == 1, "la búsqueda de presentes");
            Assert.Equal("Ana Lopez Ruiz", Elementos<EstatusEmpleado>(presentes).Single().Empleado.nombreCompleto);
            var foto = Descendientes<Image>(((ViewCell)presentes.TemplatedItems[0]).View).Single().Source;
            // The thumbnail carries size arguments, spelt "heigth" as the page builds it.
            Assert.Equal("http://server.example:8080/ALBEVO/empleado/getImage/1?width=360&heigth=200", ((UriImageSource)foto).Uri.ToString());
            buscadores[1].Text = "bruno";
            // Bruno is present, so searching the absent list for him empties it.
            await Esperar(() => !Elementos<EstatusEmpleado>(ausentes).Any(), "la búsqueda de ausentes");

            // A refresh reloads both lists without the search filters: four present and one absent
            // again.
            presentes.BeginRefresh();
            await Esperar(() => Elementos<EstatusEmpleado>(presentes).Count == 4 && !presentes.IsRefreshing, "la recarga");
            Assert.Single(Elementos<EstatusEmpleado>(ausentes));

            presentes.SelectedItem = Elementos<EstatusEmpleado>(presentes)[2];
            var grande = await EsperarPagina<FotoGrande>();
            // The large photo has the same path without size arguments.
            Assert.Equal("http://server.example:8080/ALBEVO/empleado/getImage/4", grande.imagenUrl);
        }

        /// <summary>
        /// Builds the page's elapsed-time format. Over 24 hours gives whole days; otherwise hours
        /// and minutes. Example: 08:20 two days ago, seen at 09:00, is 48h40m, so "2 Día(s)".
        /// </summary>
        static string Transcurrido(DateTime desde)
        {
            var t = DateTime.Now - desde;
            return t.TotalHours > 24 ? t.Days + " Día(s)" : t.Hours + "Hrs " + t.Minutes + "Min";
        }

        // Elena entered today at 07:25 (hours and minutes); Fernando two days ago at 08:20 (days).
        [Theory]
        [InlineData(0, "Elena Torres Vega", "07:25")]
        [InlineData(-2, "Fernando Diaz Luna", "08:20")]
        public async Task ElTiempoDesdeElUltimoAccesoEsEnDiasPasadas24HorasSiNoEnHorasYMinutos(int dia, string nombre, string hora)
        {
            var fecha = DateTime.Today.AddDays(dia) + TimeSpan.Parse(hora);
            // Worked out before and after opening, so crossing a minute boundary during the test
            // still matches one of the two values.
            var antes = Transcurrido(fecha);
            var pagina = await AbrirDelMenu<DetalleEmpleados>("Personal", dia, dia);
            var presentes = Vista<ListView>(pagina, "listaStatus");
            await Esperar(() => presentes.ItemsSource != null, "el personal");

            var i = Elementos<EstatusEmpleado>(presentes).FindIndex(e => e.Empleado.nombreCompleto == nombre);
            Assert.Contains(Etiquetas(presentes, i)[3].Text, new[] { antes, Transcurrido(fecha) });
        }

        [Fact]
        public async Task NoInternetAbreElMenu()
        {
            entorno.AbrirConSesion(0);
            var navegacion = (NavigationPage)Application.Current.MainPage;
            var menu = navegacion.CurrentPage;
            // NoInternet is pushed by hand. Its button leads to a new Menu instance, not the old
            // one.
            var pagina = new NoInternet();
            await navegacion.PushAsync(pagina);

            ((IButtonController)Descendientes<Button>(pagina).Single()).SendClicked();
            await Esperar(() => navegacion.CurrentPage is Menu otro && otro != menu, "el menú");
        }

        [Fact]
        public async Task GraficaDescripcionLlevaSusDatosYListaLosChecadoresActivosYLosAccesos()
        {
            AbrirConRango(-1, 0);
            // graficadescripcion is pushed by hand over the range yesterday to today.
            var pagina = new graficadescripcion();
            await Application.Current.MainPage.Navigation.PushAsync(pagina);

            var graficas = Descendientes<SfChart>(pagina).ToList();
            Assert.Equal(3, graficas.Count);
            foreach (var grafica in new[] { graficas[0], graficas[2] })
                Assert.All(grafica.Series, s => Assert.Same(((ViewModel)grafica.BindingContext).Data, s.ItemsSource));
            var columnas = graficas[1].Series.Single();
            var puntos = await Esperar(() => columnas.ItemsSource as List<Puntosgrafica>, "los puntos de la gráfica");
            // The middle chart lists the days oldest first, unlike the newest-first Retardos
            // groups.
            Assert.Equal(new[] { Dia(-1), Dia(0) }, puntos.Select(p => p.Fecha));
            Assert.Equal(new[] { 10.0, 10.0 }, puntos.Select(p => p.NumAsistenciasEmpleados));
            Assert.Equal(new[] { 0.0, 3.0 }, puntos.Select(p => p.NumeroAsistenciasVisitantes));

            var accesos = Vista<ListView>(pagina, "ListView");
            await Esperar(() => accesos.ItemsSource != null, "los accesos");
            Assert.Equal(new[] { "Checador Matriz", "Checador Puerto" }, Elementos<Checadores>(Vista<ListView>(pagina, "ListCheca")).Select(c => c.nombre));
            var lista = Elementos<Asistencia>(accesos);
            // 20 accesses, matching the 10 employee accesses on each of the two days.
            Assert.Equal(20, lista.Count);
            Assert.Equal("Carla Hernandez Soto", Etiquetas(accesos, 0)[0].Text);
        }
    }
}

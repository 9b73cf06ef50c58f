/*
 * Drives the Accesos page through the app's own views. Each test opens it from the menu with a
 * session, then reads the three grouped lists (employees, visitors, contractors) in one of two
 * ways: as header-plus-row strings through Grupos, or as the labels a template draws through
 * Celda. The statically imported Entorno helpers find views by name and wait with Esperar until a
 * condition holds, so every check after a UI action is a wait rather than a direct read. Searches,
 * the toolbar filter, pull-to-refresh and taps are raised through the Forms controller interfaces,
 * and the filter's answers are fed in with Console.SetIn. Settings.FechaInicio picks the days the
 * page loads, so it is set before the page or a refresh reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SolreLio.Helpers;
using SolreLio.Modelos;
using SolreLio.View;
using SolreLio.vistasFotosGrandes;
using Xamarin.Forms;
using Xunit;
using static SolreLio.Tests.Entorno;

namespace SolreLio.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time and hands them the same collection
    /// fixture, which matters here because Application.Current and Settings are shared by every
    /// test.
    /// </summary>
    [Collection("App")]
    public class AccesosTests
    {
        readonly Entorno entorno;

        /// <summary>
        /// The Entorno instance is the collection fixture injected by xUnit, the same object for
        /// every test in the collection.
        /// </summary>
        public AccesosTests(Entorno entorno) => this.entorno = entorno;

        /// <summary>
        /// Today at h:m in 12-hour form with the current culture's AM/PM designator. Under an
        /// English culture, Hora(14, 0) gives "02:00:00 PM", the text the Fecha of a row is
        /// compared with.
        /// </summary>
        static string Hora(int h, int m) => DateTime.Today.AddHours(h).AddMinutes(m).ToString("hh:mm:ss tt");

        /// <summary>
        /// Reflection is used because visitor and contractor rows are of types the test does not
        /// name. A missing property makes GetProperty return null, so GetValue then throws
        /// NullReferenceException.
        /// </summary>
        static object Valor(object o, string propiedad) => o.GetType().GetProperty(propiedad).GetValue(o);

        // Each group's header and the values read from its items.
        static List<(string fecha, List<string> filas)> Grupos(ListView lista, string fecha, Func<object, string> fila) =>
            ((IEnumerable)lista.ItemsSource).Cast<IEnumerable>()
                .Select(g => ((string)Valor(g, fecha), g.Cast<object>().Select(fila).ToList())).ToList();

        /// <summary>
        /// One employee row as "name time type", e.g. "Ana Lopez Ruiz 02:00:00 PM Salida a comer",
        /// matching the strings the first test asserts.
        /// </summary>
        static string Empleado(object a) => $"{((Asistencia)a).NombreCompleto} {((Asistencia)a).Fecha} {((Asistencia)a).TipoAcceso.CadenaSeparada}";

        // The labels of a cell made by the list's template for this item.
        static string[] Celda(DataTemplate plantilla, object item)
        {
            // CreateContent builds a fresh cell that no list holds, and setting its BindingContext
            // is what makes the template's bindings fill the labels. The labels come back in the
            // order Descendientes walks them.
            var celda = (ViewCell)plantilla.CreateContent();
            celda.BindingContext = item;
            return Descendientes<Label>(celda.View).Select(l => l.Text).ToArray();
        }

        /// <summary>Opens Accesos from the menu for the range desde..today and waits for its three tabs.</summary>
        internal static async Task<InformacionAccesos> AbrirAccesos(Entorno entorno, int desde = 0)
        {
            entorno.AbrirConSesion(0);
            // The start date is set before the menu choice so the range is in place when Accesos
            // loads. With desde 0 only today is asked for, and with -2 the two days before as
            // well.
            Settings.FechaInicio = Dia(desde);
            // Both casts throw if the main page is not a NavigationPage showing the Menu, which is
            // how AbrirConSesion is expected to leave it.
            var menu = (Menu)((NavigationPage)Application.Current.MainPage).CurrentPage;
            var lista = Vista<ListView>(menu, "ListMenu");
            // Setting SelectedItem stands in for the user's tap. First throws if the menu has no
            // "Accesos" entry.
            lista.SelectedItem = ((IEnumerable<Menu.Menus>)lista.ItemsSource).First(m => m.MenuTitle == "Accesos");
            var pagina = await EsperarPagina<InformacionAccesos>();
            // The contractor list getting an ItemsSource is taken as the sign that all three tabs
            // are filled. With no accesses it stays null, which is why the empty-list test opens
            // the page another way.
            await Esperar(() => Vista<ListView>(pagina, "VerListaContratis").ItemsSource != null, "las tres pestañas");
            return pagina;
        }

        // Back on Accesos, which reloads its three tabs (the last one hides its spinner).
        static async Task Volver(InformacionAccesos pagina)
        {
            await pagina.Navigation.PopAsync();
            // Waiting for activityIndicator3 to hide makes sure the reload has finished before the
            // next step reads the lists.
            await Esperar(() => !Vista<ActivityIndicator>(pagina, "activityIndicator3").IsVisible, "la recarga");
        }

        [Fact]
        public async Task AccesosLlenaLasTresPestanasPorDiaConSusCeldas()
        {
            var pagina = await AbrirAccesos(entorno);
            var empleados = Vista<ListView>(pagina, "VerListaEmpleado");
            var grupos = Grupos(empleados, "LongName", Empleado);
            // Only today is loaded, so there is exactly one group, headed with Dia(0).
            Assert.Equal(Dia(0), Assert.Single(grupos).fecha);
            Assert.Equal(10, grupos[0].filas.Count);
            // Rows run latest first within a day: 16:00 is at index 0, 14:00 at index 2 and 12:10
            // at index 3.
            Assert.Equal("Carla Hernandez Soto " + Hora(16, 0) + " Salida", grupos[0].filas[0]);
            Assert.Equal("Ana Lopez Ruiz " + Hora(14, 0) + " Salida a comer", grupos[0].filas[2]);
            Assert.Equal("Bruno Martinez Gomez " + Hora(12, 10) + " Entrada en turno", grupos[0].filas[3]);

            // The list is walked again because Grupos only gives strings and the Asistencia object
            // itself is needed. Index 3 of the first group is Bruno, per the row asserted above.
            var bruno = ((IEnumerable)((IEnumerable)empleados.ItemsSource).Cast<object>().First()).Cast<Asistencia>().ElementAt(3);
            Assert.Equal("http://server.example:8080/ALBEVO/asistencia/getImage/" + bruno.Id + "?width=360&heigth=200", bruno.IdImageUrl);
            // The six labels of the item template in their drawn order, starting with the name,
            // time and type that also make up the row string.
            Assert.Equal(new[] { "Bruno Martinez Gomez", Hora(12, 10), "Entrada en turno", "Visita a cliente", "Checador", "Checador Matriz" },
                Celda(empleados.ItemTemplate, bruno));
            // The group header template is bound to the group object itself and shows "Fecha :"
            // followed by the group's date.
            Assert.Equal(new[] { "Fecha :", Dia(0) }, Celda(empleados.GroupHeaderTemplate, ((IEnumerable)empleados.ItemsSource).Cast<object>().First()));

            var visitantes = Vista<ListView>(pagina, "VerLista");
            var grupoVisitantes = Assert.Single((IEnumerable)visitantes.ItemsSource);
            // Visitor rows keep their order within the day, and Gabriel Ochoa appears twice.
            Assert.Equal(new[] { "Helena Prieto", "Gabriel Ochoa", "Gabriel Ochoa" }, ((IEnumerable)grupoVisitantes).Cast<object>().Select(v => (string)Valor(v, "nombre")));
            var gabriel = ((IEnumerable)grupoVisitantes).Cast<object>().ElementAt(1);
            // The visitor template shows the date as dd.MM.yyyy followed by the time, a different
            // form from the Dia header.
            Assert.Equal(new[] { "Gabriel Ochoa", "Salida", DateTime.Today.ToString("dd.MM.yyyy") + " 11:30:00", "Checador" }, Celda(visitantes.ItemTemplate, gabriel));
            Assert.Equal(new[] { "Fecha :", Dia(0) }, Celda(visitantes.GroupHeaderTemplate, grupoVisitantes));

            var contratistas = Vista<ListView>(pagina, "VerListaContratis");
            var grupoContratistas = Assert.Single((IEnumerable)contratistas.ItemsSource);
            var jorge = ((IEnumerable)grupoContratistas).Cast<object>().ToList();
            // Only the first two labels are compared. Salida comes before Entrada, latest first as
            // in the employee tab.
            Assert.Equal(new[] { "Jorge Salas", "Salida" }, Celda(contratistas.ItemTemplate, jorge[0]).Take(2));
            Assert.Equal(new[] { "Jorge Salas", "Entrada" }, Celda(contratistas.ItemTemplate, jorge[1]).Take(2));
            Assert.Equal(new[] { "Fecha :", Dia(0) }, Celda(contratistas.GroupHeaderTemplate, grupoContratistas));
        }

        [Fact]
        public async Task CadaBusquedaFiltraPorNombreSinMayusculasYQuitaLosDiasSinCoincidencia()
        {
            var pagina = await AbrirAccesos(entorno, -2);
            var buscadores = Descendientes<SearchBar>(pagina).ToList();
            var empleados = Vista<ListView>(pagina, "VerListaEmpleado");
            // The first ItemsSource is kept by reference so the search's new list can be told
            // apart from it, and so clearing the search can be checked to restore this very
            // object.
            var todos = empleados.ItemsSource;
            Assert.Equal(3, ((IEnumerable)todos).Cast<object>().Count());

            // Upper-case "DIEGO" still matches "Diego Ramirez Cruz". The day between, Dia(-1), has
            // no Diego and disappears.
            buscadores[0].Text = "DIEGO";
            // The lambda yields null until the list has changed, and Esperar gives back the
            // non-null groups once they appear.
            var diego = await Esperar(() => empleados.ItemsSource != todos ? Grupos(empleados, "LongName", a => ((Asistencia)a).NombreCompleto) : null, "la búsqueda de empleados");
            Assert.Equal(new[] { Dia(0), Dia(-2) }, diego.Select(g => g.fecha));
            Assert.All(diego.SelectMany(g => g.filas), n => Assert.Equal("Diego Ramirez Cruz", n));
            buscadores[0].Text = "";
            // Clearing the text must bring back the same object, not an equal copy, since the wait
            // compares references.
            await Esperar(() => empleados.ItemsSource == todos, "la lista entera");

            var visitantes = Vista<ListView>(pagina, "VerLista");
            buscadores[1].Text = "ivan";
            // The search is judged done once exactly one group remains, because no earlier
            // ItemsSource was saved for this tab.
            var ivan = await Esperar(() => Grupos(visitantes, "FechaVisitante", v => (string)Valor(v, "nombre")) is var g && g.Count == 1 ? g : null, "la búsqueda de visitantes");
            Assert.Equal(Dia(-2) + ": Ivan Rios", ivan[0].fecha + ": " + string.Join(", ", ivan[0].filas));

            var contratistas = Vista<ListView>(pagina, "VerListaContratis");
            buscadores[2].Text = "Karla";
            var karla = await Esperar(() => Grupos(contratistas, "FechaContratistas", v => (string)Valor(v, "nombre")) is var g && g.Count == 1 ? g : null, "la búsqueda de contratistas");
            // Karla Nunez appears only on Dia(-1), so the other two days drop out of the
            // contractor tab.
            Assert.Equal(Dia(-1) + ": Karla Nunez", karla[0].fecha + ": " + string.Join(", ", karla[0].filas));
        }

        [Theory]
        [InlineData("Todos\n")]
        [InlineData("")]
        public async Task ElFiltroDejaSoloElTipoElegidoYTodosOCancelarMuestranTodo(string despues)
        {
            var pagina = await AbrirAccesos(entorno);
            var empleados = Vista<ListView>(pagina, "VerListaEmpleado");
            var filtros = (IMenuItemController)pagina.ToolbarItems.Single(t => t.Text == "filtros");
            Console.SetIn(new StringReader("Salida a comer\n" + despues));

            filtros.Activate();
            // Of today's ten rows, only Ana's lunch exit has that type, so the filter is done when
            // the first group holds one row.
            var filtrado = await Esperar(() => Grupos(empleados, "LongName", Empleado) is var g && g[0].filas.Count == 1 ? g : null, "el filtro");
            Assert.Equal("Ana Lopez Ruiz " + Hora(14, 0) + " Salida a comer", Assert.Single(filtrado).filas[0]);
            filtros.Activate();
            // Back to all ten rows after the second answer, whichever of the two the theory
            // supplied.
            await Esperar(() => Grupos(empleados, "LongName", Empleado)[0].filas.Count == 10, "todos de nuevo");
        }

        [Fact]
        public async Task DeslizarRecargaLosEmpleados()
        {
            var pagina = await AbrirAccesos(entorno);
            var empleados = Vista<ListView>(pagina, "VerListaEmpleado");
            var antes = empleados.ItemsSource;
            // The range is widened after the page has loaded, so only the refresh can bring in
            // Dia(-1).
            Settings.FechaInicio = Dia(-1);
            ((IListViewController)empleados).SendRefreshing();

            // Both conditions are needed: a new ItemsSource shows that data arrived, and
            // IsRefreshing false shows the spinner was stopped.
            await Esperar(() => empleados.ItemsSource != antes && !empleados.IsRefreshing, "la recarga");
            Assert.Equal(new[] { Dia(0), Dia(-1) }, Grupos(empleados, "LongName", Empleado).Select(g => g.fecha));

            // With the server stopped, the refresh must lead to the ServerNoActivo page instead of
            // new data.
            await ConServidorParado(async () =>
            {
                ((IListViewController)empleados).SendRefreshing();
                await EsperarPagina<SolreLio.vistasNoconexion.ServerNoActivo>();
            });
            // The pull spinner must be turned off even though the refresh failed.
            Assert.False(empleados.IsRefreshing);
        }

        [Fact]
        public async Task SinAccesosElFiltroYLasBusquedasDejanLasListasVacias()
        {
            entorno.AbrirConSesion(0);
            // Rango(1, 1) is set before choosing Accesos, and the test then expects all three tabs
            // to come back empty.
            Rango(1, 1);
            // AbrirAccesos cannot be used here: its wait needs a non-null contractor ItemsSource,
            // which an empty result does not give.
            var pagina = await RetardosChecadoresTests.Elegir<InformacionAccesos>("Accesos");
            // NoAccesosLabel3 showing is taken as the sign that all three loads have ended with
            // nothing.
            await Esperar(() => Vista<Label>(pagina, "NoAccesosLabel3").IsVisible, "las tres pestañas vacías");
            var listas = new[] { "VerListaEmpleado", "VerLista", "VerListaContratis" }.Select(n => Vista<ListView>(pagina, n)).ToList();

            Console.SetIn(new StringReader("Entrada\n"));
            ((IMenuItemController)pagina.ToolbarItems.Single(t => t.Text == "filtros")).Activate();
            // The filter turns the employee ItemsSource from null into a list, empty here.
            await Esperar(() => listas[0].ItemsSource != null, "el filtro");
            var filtrado = listas[0].ItemsSource;
            var buscadores = Descendientes<SearchBar>(pagina).ToList();
            for (var i = 0; i < 3; i++)
                buscadores[i].Text = "ana";
            // The employee list is compared against the filtered one so that its search is known
            // to have run. The other two only had to leave null.
            await Esperar(() => listas[0].ItemsSource != filtrado && listas.All(l => l.ItemsSource != null), "las tres búsquedas");
            // Searching with nothing to search must give empty lists, not null.
            Assert.All(listas, l => Assert.Empty((IEnumerable)l.ItemsSource));
        }

        [Fact]
        public async Task ElCalendarioYCadaEleccionAbrenSuPagina()
        {
            var pagina = await AbrirAccesos(entorno);
            // The calendar is taken to be the first StackLayout carrying a tap recognizer.
            // SendTapped raises the tap as a finger would.
            var calendario = Descendientes<StackLayout>(pagina).First(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            calendario.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(calendario);
            await EsperarPagina<Fechas>();
            await Volver(pagina);

            var contratistas = Vista<ListView>(pagina, "VerListaContratis");
            // The first row of the first group, Jorge Salas's latest access per the first test.
            var jorge = ((IEnumerable)((IEnumerable)contratistas.ItemsSource).Cast<object>().First()).Cast<object>().First();
            contratistas.SelectedItem = jorge;
            var foto = await EsperarPagina<FotoGrande>();
            // Contractor rows expose their key as "id" while visitor rows use "Id", so each photo
            // URL is built from its own property name.
            Assert.Equal("http://server.example:8080/ALBEVO/fotografia/getImage/" + Valor(jorge, "id"), foto.imagenUrl);
            await Volver(pagina);

            var visitantes = Vista<ListView>(pagina, "VerLista");
            var helena = ((IEnumerable)((IEnumerable)visitantes.ItemsSource).Cast<object>().First()).Cast<object>().First();
            visitantes.SelectedItem = helena;
            Assert.Equal("http://server.example:8080/ALBEVO/fotografia/getImage/" + Valor(helena, "Id"), (await EsperarPagina<FotoGrande>()).imagenUrl);
            await Volver(pagina);

            var empleados = Vista<ListView>(pagina, "VerListaEmpleado");
            // Ana is searched for across all groups by name rather than by position.
            var ana = ((IEnumerable)empleados.ItemsSource).Cast<IEnumerable>().SelectMany(g => g.Cast<Asistencia>()).First(a => a.NombreCompleto == "Ana Lopez Ruiz");
            empleados.SelectedItem = ana;
            await EsperarPagina<InformacionDetallada_Empleado>();
            // Opening Ana's detail stores her employee id, "1", in Settings.
            Assert.Equal("1", Settings.IdEmpleado);
        }
    }
}

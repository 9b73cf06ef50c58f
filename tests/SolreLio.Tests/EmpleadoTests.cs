/*
 * Drives the employee detail page and the pages it opens in the running app, through xUnit tests
 * that share one Entorno. AbrirDetalle reaches the detail by selecting an employee in the Accesos
 * list. Abrir<T> then applies one tap, waits for the next page and drains the captured output, so
 * later checks see only what that page writes. Results are read from label texts, list ItemsSource
 * contents, captured console output and the records the in-process server keeps in Almacen. Every
 * wait goes through Esperar, which polls until a value is neither default nor false.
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
    /// Tests in this collection share the single Entorno. Parallelization is disabled for the
    /// assembly, so they run one at a time against the same server and Almacen, and record counts
    /// are read just before each action.
    /// </summary>
    [Collection("App")]
    public class EmpleadoTests
    {
        readonly Entorno entorno;

        /// <summary>
        /// xUnit passes in the collection's shared Entorno instance.
        /// </summary>
        public EmpleadoTests(Entorno entorno) => this.entorno = entorno;

        // The tappable card of the page whose title is this text.
        static Xamarin.Forms.View Tarjeta(Page pagina, string titulo) =>
            Descendientes<StackLayout>(pagina).First(s => s.GestureRecognizers.Any() && Textos(s).Contains(titulo));

        /// <summary>From the start: Accesos (range desde..today), then the first access of this employee.</summary>
        async Task<InformacionDetallada_Empleado> AbrirDetalle(string nombre, int desde = 0)
        {
            var accesos = await AccesosTests.AbrirAccesos(entorno, desde);
            var lista = Vista<ListView>(accesos, "VerListaEmpleado");
            // ItemsSource is grouped, and each group is itself an IEnumerable of Asistencia, so
            // the groups are flattened before the first row with this full name is taken. Setting
            // SelectedItem is what opens the detail page. First throws when the name is not in the
            // range.
            lista.SelectedItem = ((IEnumerable)lista.ItemsSource).Cast<IEnumerable>().SelectMany(g => g.Cast<Asistencia>()).First(a => a.NombreCompleto == nombre);
            var detalle = await EsperarPagina<InformacionDetallada_Empleado>();
            // The page can appear before its data do. Waiting until the InforEmpleado layout is
            // bound to DatosPersonalEmpleado keeps callers from reading empty labels.
            await Esperar(() => Vista<StackLayout>(detalle, "InforEmpleado").BindingContext is DatosPersonalEmpleado, "los datos del empleado");
            return detalle;
        }

        async Task<T> Abrir<T>(Action<Page> toque, string nombre = "Ana Lopez Ruiz") where T : Page
        {
            // The tap receives the loaded detail page, so it can look up cards and buttons on it.
            toque(await AbrirDetalle(nombre));
            var pagina = await EsperarPagina<T>();
            // Draining the output here discards what was written while navigating, so a test's
            // next Salida call holds only what its own actions produced.
            entorno.Salida();
            return pagina;
        }

        [Fact]
        public async Task ElDetalleMuestraLosDatosYLaJornadaDeHoy()
        {
            var detalle = await AbrirDetalle("Ana Lopez Ruiz");
            // Every expected text must appear among the detail's label texts. Esperar retries
            // until all of them do or 20 seconds pass.
            var esperados = new[] { "Ana Lopez Ruiz", "Matriz", "Ventas", "09:00", "2", "3", "4", "1990-04-12" };
            await Esperar(() => esperados.All(Textos(detalle).Contains), string.Join(", ", esperados));
            Assert.Equal("http://api.example:8080/ALBEVO/empleado/getImage/1?width=360&heigth=200",
                ((UriImageSource)Descendientes<Image>(detalle).First().Source).Uri.ToString());
            // For this employee the last-workday label holds today's date in yyyy-MM-dd form, and
            // the next two labels hold the entry time and the text of the last record.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), Vista<Label>(detalle, "ultimaJor").Text);
            Assert.Equal("08:55:00", Vista<Label>(detalle, "entradaAsistencia").Text);
            Assert.Equal("Entrada de comer", Vista<Label>(detalle, "ut").Text);
        }

        [Fact]
        public async Task SinJornadaHoyElDetalleLoDice()
        {
            // The range starts yesterday, and for this employee the three day labels must show
            // their placeholder texts.
            var detalle = await AbrirDetalle("Fernando Diaz Luna", -1);
            // The schedule text appearing shows that the data have loaded, so the placeholders are
            // checked only after that.
            await Esperar(() => Textos(detalle).Contains("08:00"), "el horario");
            Assert.Equal("sin jornada", Vista<Label>(detalle, "ultimaJor").Text);
            Assert.Equal("sin entrada", Vista<Label>(detalle, "entradaAsistencia").Text);
            Assert.Equal("sin registro", Vista<Label>(detalle, "ut").Text);
        }

        [Fact]
        public async Task CadaToqueDelDetalleAbreSuPagina()
        {
            var detalle = await AbrirDetalle("Ana Lopez Ruiz");
            // Each pair is a tap on the detail and the page type it must open. Cards are tapped
            // through their gesture, Permisos and Avisos are pressed as buttons, and the first
            // image opens the large photo.
            var toques = new (Action toque, Type pagina)[]
            {
                (() => Tocar(Tarjeta(detalle, "Jornada")), typeof(JornadaLineaTiempo)),
                (() => Tocar(Tarjeta(detalle, "Retardos")), typeof(RetardosPorEmpleado)),
                (() => Tocar(Tarjeta(detalle, "Información personal")), typeof(InformacionPersonal)),
                (() => PulsarTexto(detalle, "Permisos"), typeof(Permisos)),
                (() => PulsarTexto(detalle, "Avisos"), typeof(Avisos)),
                (() => Tocar(Descendientes<Image>(detalle).First()), typeof(FotoGrande)),
            };
            foreach (var (toque, pagina) in toques)
            {
                toque();
                // Esperar accepts only true, so the loop waits until the visible page has the
                // expected type, or it fails naming that type.
                await Esperar(() => pagina.IsInstanceOfType(Visible()), pagina.Name);
                if (Visible() is FotoGrande foto)
                    Assert.Equal("http://api.example:8080/ALBEVO/empleado/getImage/1", foto.imagenUrl);
                // Popping returns to the detail, so every following tap starts from the same page.
                await detalle.Navigation.PopAsync();
            }
        }

        [Fact]
        public async Task InformacionPersonalLlamaYEscribeAlEmpleado()
        {
            var pagina = await Abrir<InformacionPersonal>(d => Tocar(Tarjeta(d, "Información personal")));
            var esperados = new[] { "Ana Lopez Ruiz", "1990-04-12", "Femenino", "Calle Uno 10", "5551000001", "ana.lopez@solrelio.example" };
            await Esperar(() => esperados.All(Textos(pagina).Contains), string.Join(", ", esperados));

            // Both actions write tagged lines to standard output, which Entorno captures. The mail
            // line joins the address, subject and body with " | ", in that order.
            PulsarTexto(pagina, "Llamar");
            Vista<Entry>(pagina, "Subject").Text = "Horario";
            Vista<Editor>(pagina, "Body").Text = "Favor de pasar a oficina";
            PulsarTexto(pagina, "Enviar correo");
            var salida = entorno.Salida();
            Assert.Contains("[llamada] 5551000001", salida);
            Assert.Contains("[correo] ana.lopez@solrelio.example | Horario | Favor de pasar a oficina", salida);
        }

        [Fact]
        public async Task SinTelefonoLlamarAvisaSinNumero()
        {
            // This employee has an email but no phone number. Waiting for the email makes sure the
            // data are loaded before Llamar is pressed.
            var pagina = await Abrir<InformacionPersonal>(d => Tocar(Tarjeta(d, "Información personal")), "Carla Hernandez Soto");
            await Esperar(() => Textos(pagina).Contains("carla.hernandez@solrelio.example"), "los datos");
            PulsarTexto(pagina, "Llamar");
            // Each poll drains the output. The first drained text that contains an alert is
            // returned, and null keeps Esperar polling.
            var salida = await Esperar(() => entorno.Salida() is var s && s.Contains("[alerta]") ? s : null, "la alerta");
            Assert.Contains("[alerta] Alerta | Sin Numero | OK", salida);
            Assert.DoesNotContain("[llamada]", salida);
        }

        /// <summary>
        /// Each row becomes fecha, access type and motive joined by spaces and trimmed, so
        /// "10:15:00 AM", "Entrada" and an empty motive give "10:15:00 AM Entrada". It returns null
        /// while ItemsSource is null, which keeps Esperar waiting.
        /// </summary>
        static List<string> Registros(ListView lista) =>
            ((IEnumerable<lineatiempo>)lista.ItemsSource)?.Select(r => $"{r.fecha} {r.tipoacceso} {r.motivo}".Trim()).ToList();

        [Fact]
        public async Task LaJornadaMuestraLosRegistrosDelDiaElegidoEnOrden()
        {
            var pagina = await Abrir<JornadaLineaTiempo>(d => Tocar(Tarjeta(d, "Jornada")), "Diego Ramirez Cruz");
            var lista = Vista<ListView>(pagina, "timeline");
            // This employee's timeline for today holds a single entry.
            Assert.Equal(new[] { "10:15:00 AM Entrada" }, await Esperar(() => Registros(lista), "los registros de hoy"));

            // Changing the date reloads the timeline for that day. The wait asks for more than one
            // row so that today's one-row list is not mistaken for the new one.
            Vista<DatePicker>(pagina, "datepicker").Date = DateTime.Today.AddDays(-2);
            var registros = await Esperar(() => Registros(lista) is var r && r.Count > 1 ? r : null, "los registros de antier");
            // The rows must come in this order, with the motive after the access type where a row
            // has one.
            Assert.Equal(new[] { "09:55:00 AM Entrada", "12:00:00 PM Salida en turno Banco", "12:40:00 PM Entrada en turno Banco", "19:00:00 PM Salida" }, registros);

            ((IListViewController)lista).NotifyRowTapped(1, null);
            var foto = await EsperarPagina<FotoGrande>();
            // The id is the last path segment of the row's photo address with any query cut off:
            // an address ending in getImage/42?width=360 gives 42. The large photo must use that
            // id under a fixed base address.
            var id = ((IEnumerable<lineatiempo>)lista.ItemsSource).ElementAt(1).foto.Split('/').Last().Split('?')[0];
            Assert.Equal("http://api.example:8080/ALBEVO/asistencia/getImage/" + id, foto.imagenUrl);
        }

        /// <summary>
        /// Groups are read by reflection through their LongName property. The result is null while
        /// ItemsSource is null, which keeps Esperar polling.
        /// </summary>
        static List<string> Dias(ListView lista) =>
            ((IEnumerable)lista.ItemsSource)?.Cast<object>().Select(g => (string)g.GetType().GetProperty("LongName").GetValue(g)).ToList();

        [Fact]
        public async Task LosRetardosDelEmpleadoSeBuscanPorFechaYSeRecarganConElCalendario()
        {
            var pagina = await Abrir<RetardosPorEmpleado>(d => Tocar(Tarjeta(d, "Retardos")));
            var lista = Vista<ListView>(pagina, "ListRetardos");
            // Four groups, newest first, each named by its day in dd-MM-yyyy form.
            Assert.Equal(new[] { Dia(-1), Dia(-6), Dia(-10), Dia(-20) }, await Esperar(() => Dias(lista), "los retardos"));
            var retardo = ((IEnumerable)((IEnumerable)lista.ItemsSource).Cast<object>().First()).Cast<Asistencia>().Single();
            // The hh:mm:ss tt format drops the date, so today plus 09:10 gives the same text as
            // the late record from the day before. The schedule hour is 09:00.
            Assert.Equal((DateTime.Today.AddHours(9).AddMinutes(10).ToString("hh:mm:ss tt"), "09:00"), (retardo.Fecha, retardo.Retardo.horaDeHorario));

            // The current source is kept so the wait below can tell when the search has replaced
            // it.
            var todos = lista.ItemsSource;
            // The first five characters of a dd-MM-yyyy day are its day and month, which here
            // match only the group from ten days ago.
            Vista<SearchBar>(pagina, "buscador").Text = Dia(-10).Substring(0, 5);
            Assert.Equal(new[] { Dia(-10) }, await Esperar(() => lista.ItemsSource != todos ? Dias(lista) : null, "la búsqueda"));

            // The first tappable layout on the page opens the date range page for late arrivals.
            Tocar(Descendientes<StackLayout>(pagina).First(s => s.GestureRecognizers.Any()));
            var fechas = await EsperarPagina<FechasRetardosEmpleado>();
            Vista<DatePicker>(fechas, "startDatePicker").Date = DateTime.Today.AddDays(-7);
            PulsarTexto(fechas, "Aceptar");
            // With the start a week back, the two older groups drop out. The wait also requires
            // this page to be visible again, which means the date page has closed.
            Assert.Equal(new[] { Dia(-1), Dia(-6) }, await Esperar(() => Visible() == pagina && Dias(lista).Count == 2 ? Dias(lista) : null, "el rango nuevo"));
            // Aceptar stores the range in settings, and the end stays at today.
            Assert.Equal((Dia(-7), Dia(0)), (Settings.FechaInicioRetardo, Settings.FechaFinRetardo));

            var primero = ((IEnumerable)((IEnumerable)lista.ItemsSource).Cast<object>().First()).Cast<Asistencia>().Single();
            lista.SelectedItem = primero;
            // Selecting a late record opens its photo, whose address only has to start with the
            // attendance image path.
            Assert.StartsWith("http://server.asistencia.example:8080/ALBEVO/asistencia/getImage/", (await EsperarPagina<FotoGrande>()).imagenUrl);
        }

        [Theory]
        [InlineData("Tomar foto", "jpg")]
        [InlineData("Galería", "jpg")]
        [InlineData("Archivo", "pdf")]
        public async Task UnPermisoConSuArchivoLlegaAlServidor(string origen, string extension)
        {
            var pagina = await Abrir<Permisos>(d => PulsarTexto(d, "Permisos"));
            // The authorizing label shows the signed-in address.
            Assert.Equal(Entorno.Correo, Vista<Label>(pagina, "Autoriza").Text);
            // A uniquely named temporary file serves as the picked file. Its path, ended by a
            // newline, becomes the console input read by the pick that the pressed source starts.
            var archivo = Path.Combine(Path.GetTempPath(), "permiso-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(archivo, new byte[] { 0x25, 0x50, 0x44, 0x46, 1, 2, 3 });
            Console.SetIn(new StringReader(archivo + "\n"));
            PulsarTexto(pagina, origen);
            var nombre = await Esperar(() => Vista<Label>(pagina, "miArchivo").Text, "el nombre del archivo");
            // Camera and gallery must yield a jpg name, while the file source keeps pdf.
            Assert.EndsWith("." + extension, nombre);

            Vista<Picker>(pagina, "picker").SelectedIndex = 1;
            Vista<Editor>(pagina, "textoEscrito").Text = "Cita medica";
            // The count before sending is the index the new record takes in the shared store.
            var antes = entorno.Almacen.Permisos.Count;
            PulsarTexto(pagina, "Enviar");
            // Success shows as an alert, and each poll drains the output until that alert appears.
            await Esperar(() => entorno.Salida().Contains("[alerta] alerta | Datos enviado correctamente"), "la alerta de éxito");

            var permiso = entorno.Almacen.Permisos[antes];
            // Picker index 1 is stored as Incapacidad, and the start and end dates are both today
            // in dd-MM-yyyy form.
            Assert.Equal(("Incapacidad", "Cita medica", "1", Entorno.Correo, Dia(0), Dia(0)),
                ((string)permiso["tipo"], (string)permiso["motivo"], (string)permiso["empleadoId"], (string)permiso["correo"], (string)permiso["fechaInicio"], (string)permiso["fechaFin"]));
            Assert.Equal((nombre, extension), ((string)permiso["nombreArchivo"], (string)permiso["extension"]));
            // The file travels as Base64. A picked file must arrive unchanged, while a camera or
            // gallery image is checked only on its two leading bytes.
            var bytes = Convert.FromBase64String((string)permiso["archivoBytes"]);
            if (origen == "Archivo")
                Assert.Equal(File.ReadAllBytes(archivo), bytes);
            else
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
        }

        /// <summary>
        /// Index -1 leaves the picker with no choice, and index 0 picks a type but leaves the
        /// motive empty. Both cases must be refused.
        /// </summary>
        [Theory]
        [InlineData(-1, "Cita medica")]
        [InlineData(0, "")]
        public async Task UnPermisoSinTipoOSinMotivoAvisaCamposVacios(int tipo, string motivo)
        {
            var pagina = await Abrir<Permisos>(d => PulsarTexto(d, "Permisos"));
            Vista<Picker>(pagina, "picker").SelectedIndex = tipo;
            Vista<Editor>(pagina, "textoEscrito").Text = motivo;
            var antes = entorno.Almacen.Permisos.Count;
            PulsarTexto(pagina, "Enviar");
            await Esperar(() => entorno.Salida().Contains("| Campos vacios | cerrar"), "Campos vacios");
            // The store count is unchanged, so nothing reached the server.
            Assert.Equal(antes, entorno.Almacen.Permisos.Count);
        }

        [Fact]
        public async Task ConElServidorParadoUnPermisoAvisaQueNoSeEnvio()
        {
            var pagina = await Abrir<Permisos>(d => PulsarTexto(d, "Permisos"));
            Vista<Picker>(pagina, "picker").SelectedIndex = 1;
            Vista<Editor>(pagina, "textoEscrito").Text = "Cita medica";
            var antes = entorno.Almacen.Permisos.Count;
            // While the proxy points at a closed port, the send fails and the not-sent alert
            // appears. The proxy is restored afterwards, even if the wait times out.
            await ConServidorParado(async () =>
            {
                PulsarTexto(pagina, "Enviar");
                await Esperar(() => entorno.Salida().Contains("[alerta] Alerta | Datos no enviados"), "la alerta de no enviado");
            });
            Assert.Equal(antes, entorno.Almacen.Permisos.Count);
        }

        /// <summary>
        /// The end date is diasHasta days from today, and the start date keeps whatever the page
        /// already holds. The send button must be enabled before the fields are filled and it is
        /// clicked.
        /// </summary>
        static async Task Aviso(Avisos pagina, int diasHasta, TimeSpan desde, TimeSpan hasta, string texto)
        {
            await Esperar(() => Vista<Button>(pagina, "boton").IsEnabled, "el botón encendido");
            Vista<DatePicker>(pagina, "hastadatepicker").Date = DateTime.Today.AddDays(diasHasta);
            Vista<TimePicker>(pagina, "desdetimepiker").Time = desde;
            Vista<TimePicker>(pagina, "hastatimepicker").Time = hasta;
            Vista<Editor>(pagina, "aviso").Text = texto;
            ((IButtonController)Vista<Button>(pagina, "boton")).SendClicked();
        }

        [Fact]
        public async Task UnAvisoLlegaAlServidorConSusFechasYHoras()
        {
            var pagina = await Abrir<Avisos>(d => PulsarTexto(d, "Avisos"));
            var antes = entorno.Almacen.Avisos.Count;
            await Aviso(pagina, 0, new TimeSpan(9, 0, 0), new TimeSpan(17, 30, 0), "Junta a las 9");
            await Esperar(() => entorno.Salida().Contains("[alerta] alerta | Datos enviado correctamente"), "la alerta de éxito");

            var aviso = entorno.Almacen.Avisos[antes];
            // Start and end are the date text followed directly by the time: today in dd-MM-yyyy,
            // then 09:00:00.
            Assert.Equal((Entorno.Correo, Dia(0) + "09:00:00", Dia(0) + "17:30:00", "Junta a las 9", "1"),
                ((string)aviso["correo"], (string)aviso["fechaInicio"], (string)aviso["fechaFin"], (string)aviso["texto"], (string)aviso["empleadoId"]));
            // The button is enabled again after a successful send, and the same is checked below
            // after a failed one.
            Assert.True(Vista<Button>(pagina, "boton").IsEnabled);

            await ConServidorParado(async () =>
            {
                await Aviso(pagina, 0, new TimeSpan(9, 0, 0), new TimeSpan(17, 30, 0), "Junta a las 10");
                await Esperar(() => entorno.Salida().Contains("[alerta] Alerta | Datos no enviados"), "la alerta de no enviado");
            });
            Assert.True(Vista<Button>(pagina, "boton").IsEnabled);
            // Only the first notice was stored.
            Assert.Equal(antes + 1, entorno.Almacen.Avisos.Count);
        }

        [Fact]
        public async Task UnAvisoSinTextoOConHorasAlRevesEnUnDiaSeRechazaYEntreDiasNo()
        {
            var pagina = await Abrir<Avisos>(d => PulsarTexto(d, "Avisos"));
            var antes = entorno.Almacen.Avisos.Count;
            // Empty text is refused with its own alert.
            await Aviso(pagina, 0, new TimeSpan(9, 0, 0), new TimeSpan(17, 0, 0), "");
            await Esperar(() => entorno.Salida().Contains("| Campo vacios | OK"), "Campo vacios");
            // On a single day, an end hour before the start hour is refused. With the end date a
            // day later, the same hours are accepted and the end takes tomorrow's date.
            await Aviso(pagina, 0, new TimeSpan(18, 0, 0), new TimeSpan(17, 0, 0), "Turno");
            await Esperar(() => entorno.Salida().Contains("| Verifica las horas | OK"), "Verifica las horas");
            Assert.Equal(antes, entorno.Almacen.Avisos.Count);

            await Aviso(pagina, 1, new TimeSpan(18, 0, 0), new TimeSpan(17, 0, 0), "Turno");
            // An accepted notice is awaited through the store count, since no alert text is
            // checked here.
            await Esperar(() => entorno.Almacen.Avisos.Count == antes + 1, "el aviso entre dos días");
            Assert.Equal(Dia(1) + "17:00:00", (string)entorno.Almacen.Avisos[antes]["fechaFin"]);
        }
    }
}

/*
 * Covers the configuration page and push notifications. The configuration page is checked against
 * the server's stored settings and its saves. The tests call PushNotificationManager to deliver,
 * open and renew, then read Settings and the pages that result. Notifications with several entries
 * open DetallesNotificacion, and that page's button leads back to the menu. A notification with
 * only a title leaves the page as it is. One with "color" pushes a page of that colour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.PushNotification;
using SolreLio.Helpers;
using SolreLio.View;
using Xamarin.Forms;
using Xunit;
using static SolreLio.Tests.Entorno;

namespace SolreLio.Tests
{
    [Collection("App")]
    public class NotificacionesTests
    {
        readonly Entorno entorno;

        public NotificacionesTests(Entorno entorno) => this.entorno = entorno;

        /// <summary>
        /// Pairs alternating arguments into keys and values: Datos("titulo", "Aviso") gives one
        /// entry. An odd count throws when reading the missing value.
        /// </summary>
        static Dictionary<string, object> Datos(params string[] claveValor)
        {
            var datos = new Dictionary<string, object>();
            for (var i = 0; i < claveValor.Length; i += 2)
                datos[claveValor[i]] = claveValor[i + 1];
            return datos;
        }

        [Fact]
        public async Task ConfiguracionMuestraLaDelServidorGuardaCadaCambioYLaVersion()
        {
            // The menu builds the page, which loads the configuration before the user opens it.
            var menu = (Menu)((NavigationPage)entorno.AbrirConSesion(0).MainPage).CurrentPage;
            var items = (IEnumerable<Menu.Menus>)Vista<ListView>(menu, "ListMenu").ItemsSource;
            // The version label is taken from the page held by the menu item, which is the page
            // instance the menu builds.
            var version = Vista<Label>(items.First(m => m.MenuTitle == "Configuracion").Page, "noVersion");
            // This overload waits until the label has text and returns that text.
            await Esperar(() => version.Text, "la versión");
            var pagina = await RetardosChecadoresTests.Elegir<TiposNotificaciones>("Configuracion");
            Assert.Equal("4.8.352", version.Text);
            Assert.False(Vista<Switch>(pagina, "Switchfaltas").IsToggled);
            Assert.True(Vista<Switch>(pagina, "switchRetardos").IsToggled);
            Assert.True(Vista<Switch>(pagina, "switchxcodigo").IsToggled);
            Assert.True(Vista<Switch>(pagina, "switchMNpersonal").IsToggled);

            try
            {
                Vista<Switch>(pagina, "Switchfaltas").IsToggled = true;
                // The server keeps configurations by e-mail. All four flags come back true, so the
                // page sends the whole configuration, not just the switch that changed.
                var guardada = await Esperar(() => entorno.Almacen.Configuraciones[Correo], "la configuración guardada");
                Assert.True((bool)guardada["faltas"]);
                Assert.True((bool)guardada["retardos"]);
                Assert.True((bool)guardada["porCodigo"]);
                Assert.True((bool)guardada["monitoreoPersonal"]);
            }
            finally
            {
                // Removed under a lock on Almacen, so the next test starts from the server's
                // default configuration again.
                lock (entorno.Almacen) entorno.Almacen.Configuraciones.Remove(Correo);
            }

            await ConServidorParado(async () =>
            {
                // Earlier output is read off first, so the wait looks only at what this change
                // writes.
                entorno.Salida();
                Vista<Switch>(pagina, "switchRetardos").IsToggled = false;
                await Esperar(() => entorno.Salida().Contains("HttpRequestException"), "el cambio sin servidor");
            });
        }

        [Fact]
        public void FirebaseServiceIniciaLasNotificacionesYElCanalPorDefecto()
        {
            var anterior = CrossPushNotification.Current.Token;
            // The channel values are cleared first, so the checks below show that opening the app
            // sets them.
            PushNotificationManager.DefaultNotificationChannelId = null;
            PushNotificationManager.DefaultNotificationChannelName = null;
            entorno.Abrir();
            // Opening the app gets a new push token.
            Assert.NotEqual(anterior, CrossPushNotification.Current.Token);
            Assert.Equal("DefaultChannel", PushNotificationManager.DefaultNotificationChannelId);
            Assert.Equal("General", PushNotificationManager.DefaultNotificationChannelName);
        }

        [Fact]
        public void ElTokenSeGuardaAlIniciarYAlRenovarse()
        {
            entorno.AbrirConSesion(0);
            var inicial = CrossPushNotification.Current.Token;
            Assert.Equal(inicial, Settings.TokenDispositivo);
            // After a renewal, Settings follows the new token rather than keeping the first one.
            PushNotificationManager.RenovarToken();
            Assert.NotEqual(inicial, Settings.TokenDispositivo);
            Assert.Equal(CrossPushNotification.Current.Token, Settings.TokenDispositivo);
        }

        [Fact]
        public async Task UnaNotificacionAbiertaConVariasEntradasSeMuestraYSuBotonAbreElMenu()
        {
            entorno.AbrirConSesion(0);
            // A delivered notification stores its title and message in Settings.
            PushNotificationManager.EntregarNotificacion(Datos("titulo", "Retardo", "mensaje", "Bruno llegó tarde"));
            Assert.Equal("Retardo", Settings.TitleMensaje);
            Assert.Equal("Bruno llegó tarde", Settings.MensajeTexto);

            // Opening a notification with several entries pushes DetallesNotificacion with that
            // title and message.
            PushNotificationManager.AbrirNotificacion(Datos("titulo", "Falta", "mensaje", "Fernando no llegó"));
            var detalles = await EsperarPagina<DetallesNotificacion>();
            Assert.Equal("Falta", Vista<Label>(detalles, "titulo").Text);
            Assert.Equal("Fernando no llegó", Vista<Label>(detalles, "mensaje").Text);

            ((IButtonController)Descendientes<Button>(detalles).Single()).SendClicked();
            await Esperar(() => ((NavigationPage)Application.Current.MainPage).CurrentPage is Menu, "el menú");
        }

        // Without a session, the menu that the notification's button opens sends Indicadores to sign-in.
        [Fact]
        public async Task SinSesionIndicadoresDesdeElMenuDeUnaNotificacionPideIniciarSesion()
        {
            entorno.AbrirSinSesion();
            PushNotificationManager.AbrirNotificacion(Datos("titulo", "Falta", "mensaje", "Fernando no llegó"));
            var detalles = await EsperarPagina<DetallesNotificacion>();
            ((IButtonController)Descendientes<Button>(detalles).Single()).SendClicked();
            await Esperar(() => ((NavigationPage)Application.Current.MainPage).CurrentPage is Menu, "el menú");

            var indicadores = await RetardosChecadoresTests.Elegir<PaginaInicio>("Indicadores");
            // With no session, Indicadores pushes IniciarSesion on top. The branch label is still
            // filled from Settings.
            await Esperar(() => Application.Current.MainPage.Navigation.NavigationStack.Last() is Views.IniciarSesion, "el inicio de sesión");
            Assert.Equal("Sucursal : " + Settings.Nombresucursal, Vista<Label>(indicadores, "sucursalActiva2").Text);
        }

        // With one entry the page stays; with "color" a page of that colour is pushed on it.
        [Fact]
        public async Task UnaNotificacionAbiertaConUnaEntradaNoCambiaLaPaginaYConColorEmpujaUnaDeEseColor()
        {
            var principal = entorno.AbrirConSesion(0).MainPage;
            var menu = ((NavigationPage)principal).CurrentPage;
            // A notification with a single entry changes neither MainPage nor the current page,
            // but still stores its title.
            PushNotificationManager.AbrirNotificacion(Datos("titulo", "Aviso"));
            Assert.Same(principal, Application.Current.MainPage);
            Assert.Same(menu, ((NavigationPage)principal).CurrentPage);
            Assert.Equal("Aviso", Settings.TitleMensaje);

            // The "color" entry is read as a hex colour for the pushed page's background.
            PushNotificationManager.AbrirNotificacion(Datos("color", "#FF8800"));
            var pagina = await Esperar(() => ((NavigationPage)principal).CurrentPage as ContentPage, "la página de color");
            Assert.Equal(Color.FromHex("#FF8800"), pagina.BackgroundColor);
        }
    }
}

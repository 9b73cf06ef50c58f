/*
 * Drives the app's sign-in and sign-out through its Xamarin.Forms pages and checks both the page
 * that ends up showing and the values kept in `Settings`. Each test first resets the app through
 * the shared `Entorno`, either signed out or signed in, then fills fields, clicks or selects items
 * in code. Anything the app does asynchronously is awaited with `Esperar`. Those checks include
 * the device records in `Entorno.Almacen` and the text in `Salida()`.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SolreLio.Helpers;
using Xamarin.Forms;
using Xunit;
using static SolreLio.Tests.Entorno;

namespace SolreLio.Tests
{
    /// <summary>
    /// Putting the class in the "App" xUnit collection runs these tests one after another. They all
    /// share `Application.Current` and the static `Settings`, so running them at once would let one
    /// test overwrite another's state.
    /// </summary>
    [Collection("App")]
    public class SesionTests
    {
        readonly Entorno entorno;

        /// <summary>
        /// xUnit supplies the same `Entorno` instance through this constructor.
        /// </summary>
        public SesionTests(Entorno entorno) => this.entorno = entorno;

        /// <summary>
        /// Finds the first `Entry` on the page whose placeholder matches `campo` and sets its text.
        /// `First` throws if no field has that placeholder.
        /// </summary>
        static void Escribir(Page pagina, string campo, string texto) =>
            Descendientes<Entry>(pagina).First(e => e.Placeholder == campo).Text = texto;

        /// <summary>
        /// The login button is found by its caption, so renaming that caption breaks every test
        /// that uses this helper.
        /// </summary>
        static Button Login(Page pagina) => Descendientes<Button>(pagina).First(b => b.Text == "Login");

        [Fact]
        public void SinSesionAbreIniciarSesionConElRangoDeHoy()
        {
            entorno.AbrirSinSesion();
            Assert.IsType<Views.IniciarSesion>(Visible());
            // Both ends of the date range are expected to be today, written with a two-digit day,
            // then month, then a four-digit year, joined by dashes.
            var hoy = DateTime.Today.ToString("dd-MM-yyyy");
            Assert.Equal(hoy, Settings.FechaInicio);
            Assert.Equal(hoy, Settings.FechaFin);
        }

        [Fact]
        public void ConSesionAbreMenuOCorporativoSegunLaEmpresa()
        {
            // With company index 0, the app shows a `Menu` inside a `NavigationPage`.
            entorno.AbrirConSesion(0);
            Assert.IsType<Menu>(((NavigationPage)Application.Current.MainPage).CurrentPage);
            // With index 1, the app shows `Corporativo`.
            entorno.AbrirConSesion(1);
            Assert.IsType<Corporativo>(Visible());
        }

        [Fact]
        public async Task IniciarSesionGuardaLaSesionYMuestraLasEmpresas()
        {
            var pagina = Visible(entorno.AbrirSinSesion().MainPage);
            Escribir(pagina, "Email", Entorno.Correo);
            Escribir(pagina, "Password", Entorno.Contrasena);
            ((IButtonController)Login(pagina)).SendClicked();

            var corporativo = await EsperarPagina<Corporativo>();
            var empresas = Vista<Picker>(corporativo, "empresas");
            // The picker is filled only after the page appears, so the test waits for at least one
            // item before comparing.
            await Esperar(() => empresas.Items.Count > 0, "las empresas");
            Assert.Equal(new[] { "Solrelio Norte", "Solrelio Sur" }, empresas.Items);
            Assert.NotEqual("", Settings.Tokenusuario);
            Assert.Equal(Entorno.Correo, Settings.CorreoIniciado);
            Assert.Equal("Todas", Settings.Nombresucursal);
            Assert.Equal("Todos", Settings.NombreDepartamento);
            // Registering the device is a separate asynchronous step, so the test waits for the
            // most recent stored record.
            var dispositivo = await Esperar(() => entorno.Almacen.Dispositivos.LastOrDefault(), "el dispositivo");
            Assert.True((bool)dispositivo["status"]);
            Assert.Equal(Entorno.Correo, (string)dispositivo["correo"]);
        }

        /// <summary>
        /// The two cases expect slightly different alert text, "incorrecta" for a wrong password
        /// and "incorrecto" for an unknown email. The test matches each string exactly.
        /// </summary>
        [Theory]
        [InlineData(Entorno.Correo, "otraClave1", "Correo o contraseña incorrecta")]
        [InlineData("nadie@solrelio.example", Entorno.Contrasena, "Correo o contraseña incorrecto")]
        public async Task UnaCuentaRechazadaTerminaEnLaAlertaDeLaApp(string correo, string clave, string alerta)
        {
            var pagina = Visible(entorno.AbrirSinSesion().MainPage);
            entorno.Salida();
            Escribir(pagina, "Email", correo);
            Escribir(pagina, "Password", clave);
            ((IButtonController)Login(pagina)).SendClicked();

            await Esperar(() => entorno.Salida().Contains(alerta), alerta);
            // After a rejected login, the login page stays on screen and no token is saved.
            Assert.Same(pagina, Visible());
            Assert.Equal("", Settings.Tokenusuario);
        }

        [Fact]
        public void UnCorreoVacioOMalFormadoDejaElBotonApagadoYMuestraLaRegla()
        {
            var pagina = Visible(entorno.AbrirSinSesion().MainPage);
            // The validation label is found by its text before any typing, and that text must
            // match the app's text exactly.
            var regla = Descendientes<Label>(pagina).First(l => l.Text == "Please enter a valid email.");
            Escribir(pagina, "Password", Entorno.Contrasena);
            Assert.False(Login(pagina).IsEnabled);
            Assert.True(regla.IsVisible);
            // An address with no dot after the "@" still counts as invalid here.
            Escribir(pagina, "Email", "administrador@solrelio");
            Assert.False(Login(pagina).IsEnabled);
            Assert.True(regla.IsVisible);
            Escribir(pagina, "Email", Entorno.Correo);
            Assert.True(Login(pagina).IsEnabled);
            Assert.False(regla.IsVisible);
        }

        // The device's POSTs fail with the server down; signing in and out go on as with an error answer.
        [Fact]
        public async Task SinServidorIniciarYCerrarSesionSiguen()
        {
            var pagina = Visible(entorno.AbrirSinSesion().MainPage);
            // The block runs while the server is stopped, so every request the device makes fails.
            await ConServidorParado(async () =>
            {
                entorno.Salida();
                Escribir(pagina, "Email", Entorno.Correo);
                Escribir(pagina, "Password", Entorno.Contrasena);
                ((IButtonController)Login(pagina)).SendClicked();
                // Even though the device registration fails, the login still goes through to the
                // menu.
                var menu = await Esperar(() => ((NavigationPage)Application.Current.MainPage).CurrentPage as Menu, "el menú");
                await Esperar(() => entorno.Salida().Contains("HttpRequestException"), "el alta del dispositivo fallida");

                var lista = Vista<ListView>(menu, "ListMenu");
                // Choosing the last menu entry is the way the test triggers sign-out.
                lista.SelectedItem = ((System.Collections.Generic.IEnumerable<Menu.Menus>)lista.ItemsSource).Last();
                await EsperarPagina<Views.IniciarSesion>();
                await Esperar(() => entorno.Salida().Contains("HttpRequestException"), "la baja del dispositivo fallida");
            });
            Assert.Equal("", Settings.Tokenusuario);
        }

        [Fact]
        public async Task CerrarSesionBorraLaSesionYApagaElDispositivo()
        {
            entorno.AbrirConSesion(0);
            // These ids are set to non-empty values first, so the test can see that signing out
            // clears them.
            Settings.IdCorporativo = 1;
            Settings.Idsucursal = "1";
            Settings.IdDepartamento = "1";
            var menu = (Menu)((NavigationPage)Application.Current.MainPage).CurrentPage;
            var lista = Vista<ListView>(menu, "ListMenu");
            lista.SelectedItem = ((System.Collections.Generic.IEnumerable<Menu.Menus>)lista.ItemsSource).Last();

            await EsperarPagina<Views.IniciarSesion>();
            Assert.Equal("", Settings.Tokenusuario);
            Assert.Equal(0, Settings.IdCorporativo);
            Assert.Equal("", Settings.Idsucursal);
            Assert.Equal("", Settings.IdDepartamento);
            // Signing out is expected to add a device record whose status is false.
            var dispositivo = await Esperar(() => entorno.Almacen.Dispositivos.LastOrDefault(d => !(bool)d["status"]), "el dispositivo apagado");
            Assert.Equal(Entorno.Correo, (string)dispositivo["correo"]);
        }
    }
}

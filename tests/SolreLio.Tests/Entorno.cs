using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Albevo;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SolreLio.Arranque;
using SolreLio.Helpers;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolreLio.Tests
{
    [CollectionDefinition("App")]
    public class ColeccionApp : ICollectionFixture<Entorno> { }

    /// <summary>
    /// The ALBEVO stand-in in this process on a free loopback port, reached through
    /// HttpClient.DefaultProxy; Properties in a temporary folder; the app created as Arranque does.
    /// </summary>
    public class Entorno : IDisposable
    {
        public const string Correo = "administrador@solrelio.example";
        public const string Contrasena = "Albevo2026";

        readonly WebApplication servidor;
        readonly string carpeta = Path.Combine(Path.GetTempPath(), "solrelio-pruebas-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter salida = new StringWriter();

        public Almacen Almacen { get; }
        public string Url { get; }

        public Entorno()
        {
            servidor = ServidorAlbevo.Crear("http://127.0.0.1:0");
            servidor.StartAsync().GetAwaiter().GetResult();
            Url = servidor.Urls.First();
            Almacen = servidor.Services.GetRequiredService<Almacen>();
            HttpClient.DefaultProxy = new WebProxy(Url);
            Console.SetOut(TextWriter.Synchronized(salida));
        }

        /// <summary>Standard output of the app and the stand-ins since the last call.</summary>
        public string Salida()
        {
            lock (salida)
            {
                var texto = salida.ToString();
                salida.GetStringBuilder().Clear();
                return texto;
            }
        }

        /// <summary>Starts the app with this input for action sheets and the file picker.</summary>
        public App Abrir(string entrada = "")
        {
            Console.SetIn(new StringReader(entrada));
            return Programa.Iniciar(Path.Combine(carpeta, "propiedades.json"));
        }

        /// <summary>Starts the app as after a sign-out: no saved token.</summary>
        public App AbrirSinSesion()
        {
            Abrir();
            Settings.Tokenusuario = "";
            return Abrir();
        }

        /// <summary>Starts the app signed in (as a saved session would) with today as the range.</summary>
        public App AbrirConSesion(int corporativo = 0)
        {
            Abrir();
            Settings.Tokenusuario = "token-de-prueba";
            Settings.CorreoIniciado = Correo;
            Settings.IdCorporativo = corporativo;
            Settings.Idsucursal = "";
            Settings.IdDepartamento = "";
            Settings.Nombresucursal = "Todas";
            Settings.NombreDepartamento = "Todos";
            return Abrir();
        }

        /// <summary>The page the user sees: through navigation stacks, tabs and the menu's detail.</summary>
        public static Page Visible(Page pagina)
        {
            while (true)
            {
                if (pagina is NavigationPage navegacion) pagina = navegacion.CurrentPage;
                else if (pagina is MasterDetailPage menu) pagina = menu.Detail;
                else return pagina;
            }
        }

        public static Page Visible() => Visible(Application.Current.MainPage);

        public static async Task<T> Esperar<T>(Func<T> valor, string que, int segundos = 20)
        {
            var limite = DateTime.Now.AddSeconds(segundos);
            while (true)
            {
                T resultado = default(T);
                try { resultado = valor(); } catch (Exception) { }
                if (!Equals(resultado, default(T)) && !(resultado is bool b && !b))
                    return resultado;
                if (DateTime.Now > limite)
                    throw new TimeoutException("No se llegó a: " + que);
                await Task.Delay(50);
            }
        }

        public static Task<TPagina> EsperarPagina<TPagina>() where TPagina : Page =>
            Esperar(() => Visible() as TPagina, typeof(TPagina).Name);

        public static T Vista<T>(Element pagina, string nombre) where T : Element => pagina.FindByName<T>(nombre);

        public static System.Collections.Generic.IEnumerable<T> Descendientes<T>(Element elemento) where T : Element
        {
            foreach (var hijo in ((IElementController)elemento).LogicalChildren)
            {
                if (hijo is T encontrado) yield return encontrado;
                foreach (var nieto in Descendientes<T>(hijo)) yield return nieto;
            }
        }

        public static string Dia(int dias) => DateTime.Today.AddDays(dias).ToString("dd-MM-yyyy");

        /// <summary>The range as day offsets from today.</summary>
        public static void Rango(int desde, int hasta)
        {
            Settings.FechaInicio = Dia(desde);
            Settings.FechaFin = Dia(hasta);
        }

        public static System.Collections.Generic.List<string> Textos(Element elemento) => Descendientes<Label>(elemento).Select(l => l.Text).ToList();

        public static void Tocar(Xamarin.Forms.View vista)
        {
            foreach (var gesto in vista.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                gesto.SendTapped(vista);
        }

        /// <summary>Taps the first view with a tap gesture that holds a label of this text or an image of this file.</summary>
        public static void Tocar(Element pagina, string texto) =>
            Tocar(Descendientes<Xamarin.Forms.View>(pagina).First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                && Descendientes<Element>(v).Any(d => (d as Label)?.Text == texto || ((d as Image)?.Source as FileImageSource)?.File == texto)));

        public static void PulsarTexto(Element pagina, string texto) =>
            ((IButtonController)Descendientes<Button>(pagina).First(b => b.Text == texto)).SendClicked();

        /// <summary>Points the app's proxy at a closed port while the action runs: the server is down.</summary>
        public static async Task ConServidorParado(Func<Task> accion)
        {
            var proxy = (WebProxy)HttpClient.DefaultProxy;
            var url = proxy.Address;
            var libre = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            var puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            proxy.Address = new Uri("http://127.0.0.1:" + puerto);
            try { await accion(); }
            finally { proxy.Address = url; }
        }

        public static void Pulsar(Element pagina, string nombre) =>
            ((IButtonController)Vista<Button>(pagina, nombre)).SendClicked();

        public void Dispose()
        {
            servidor.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(carpeta, true); } catch (IOException) { }
        }
    }
}

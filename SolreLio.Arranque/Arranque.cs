using System;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using Plataforma;
using Xamarin.Forms;

namespace SolreLio.Arranque
{
    /// <summary>
    /// Registers what the platform hands the app: the Firebase sign-in.
    /// </summary>
    public class ModuloArranque : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<AutenticadorFirebase>().As<IFirebaseAuthenticator>();
        }
    }

    public class AutenticadorFirebase : IFirebaseAuthenticator
    {
        public Task<string> LoginWithEmailPassword(string email, string password)
        {
            return Firebase.Auth.FirebaseAuth.Instance.SignInWithEmailAndPasswordAsync(email, password);
        }
    }

    /// <summary>
    /// What Android and the app's MainActivity do: the Application's OnCreate, then the Forms
    /// platform and the app.
    /// </summary>
    public static class Programa
    {
        public static App Iniciar(string archivoPropiedades)
        {
            // Runs the Application's OnCreate before anything else, as Android would, so the push
            // plugin is set up before the App constructor attaches its notification handlers.
            new Droid.FirebaseService(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer).OnCreate();
            PlataformaForms.Iniciar(archivoPropiedades);
            var app = new App(new ModuloArranque());
            PlataformaForms.Cargar(app);
            return app;
        }

        static void Main()
        {
            var archivo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolreLio", "propiedades.json");
            var app = Iniciar(archivo);
            // Every MainPage that App sets is wrapped in a NavigationPage, so the visible page is
            // its CurrentPage.
            var pagina = app.MainPage is NavigationPage navegacion ? navegacion.CurrentPage : app.MainPage;
            Console.WriteLine("Pagina abierta: " + pagina.GetType().FullName);
            PlataformaForms.Cerrar();
        }
    }
}

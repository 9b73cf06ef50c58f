// Stand-in for the services of Xamarin.Forms' Android platform (not served): the phone's
// IPlatformServices, its screen, its system resources and the file that keeps Application.Properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Plataforma
{
    class ServiciosForms : IPlatformServices
    {
        static readonly HttpClient cliente = new HttpClient();

        /// <summary>
        /// Always false here, so Forms never marshals to another thread. On Android, Xamarin.Forms
        /// gives true when called off the main looper thread.
        /// </summary>
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Fixed to Light, whereas on Android Forms reports the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Runs the action at once on the calling thread. Xamarin.Forms on Android posts it to the
        /// main looper to run later.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new Reloj();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        // Android's sizes in sp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var respuesta = await cliente.GetAsync(uri, cancellationToken);
            return respuesta.IsSuccessStatusCode ? await respuesta.Content.ReadAsStreamAsync() : null;
        }

        // The app's own storage (Forms keeps its image cache there): a folder beside the Properties file.
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            new Almacen(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PlataformaForms.ArchivoPropiedades)), "almacen"));

        /// <summary>
        /// Only prints the URI, where Forms on Android starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[abrir] " + uri);

        /// <summary>
        /// The callback runs on thread-pool threads here. Forms on Android runs it on the main
        /// thread through a handler.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Run(async () => { do await Task.Delay(interval); while (callback()); });

        public void QuitApplication() => PlataformaForms.Cerrar();

        // Nothing is drawn: views have no size of their own.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    class Almacen : IIsolatedStorageFile
    {
        readonly string raiz;
        public Almacen(string raiz) => this.raiz = raiz;
        string Ruta(string ruta) => Path.Combine(raiz, ruta);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Ruta(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Ruta(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Ruta(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Ruta(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Ruta(path), mode, access, share));
    }

    // Animation clock: about 60 ticks a second while something animates.
    class Reloj : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 0, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    // A 1080x1920 phone screen.
    class Pantalla : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override double ScalingFactor => 2.625;
        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
    }

    class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Application.Properties as a JSON object in PlataformaForms' file.
    class Propiedades : IDeserializer
    {
        static readonly object cerrojo = new object();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (cerrojo)
            {
                var archivo = PlataformaForms.ArchivoPropiedades;
                IDictionary<string, object> propiedades = File.Exists(archivo)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(archivo)) : null;
                return Task.FromResult(propiedades ?? new Dictionary<string, object>());
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (cerrojo)
            {
                var archivo = Path.GetFullPath(PlataformaForms.ArchivoPropiedades);
                Directory.CreateDirectory(Path.GetDirectoryName(archivo));
                File.WriteAllText(archivo, JsonConvert.SerializeObject(properties, Formatting.Indented));
            }
            return Task.CompletedTask;
        }
    }
}

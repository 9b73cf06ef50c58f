// Stand-in for Xamarin.Forms' Android platform (not served): starts Forms on this machine, runs a
// loaded Application as a phone would (Start, Appearing/Disappearing of the pages shown or
// covered, Sleep) and shows alerts and action sheets on standard output / standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Plataforma
{
    public static class PlataformaForms
    {
        // Properties whose change replaces a container's shown page.
        static readonly string[] cambiantes = { "CurrentPage", "Detail", "Flyout" };
        static readonly object suscriptor = new object();
        static readonly List<Page> modales = new List<Page>();
        static bool suscrito;
        static Application app;

        internal static string ArchivoPropiedades { get; private set; }

        public static void Iniciar(string archivoPropiedades)
        {
            ArchivoPropiedades = archivoPropiedades;
            Device.PlatformServices = new ServiciosForms();
            Device.Info = new Pantalla();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            DependencyService.Register<IDeserializer, Propiedades>();
            if (suscrito)
                return;
            suscrito = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(suscriptor, Page.AlertSignalName, (pagina, a) =>
            {
                Console.WriteLine("[alerta] " + string.Join(" | ", new[] { a.Title, a.Message, a.Accept, a.Cancel }.Where(b => b != null)));
                // Every alert is answered as cancel (false), and no input is read.
                a.SetResult(false);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(suscriptor, Page.ActionSheetSignalName, (pagina, a) =>
            {
                var botones = new[] { a.Title }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Destruction, a.Cancel });
                Console.WriteLine("[opciones] " + string.Join(" | ", botones.Where(b => b != null)));
                var entrada = Console.In;
                // The typed line is returned as typed, even if it names no button; end of input
                // gives Cancel.
                Task.Run(() => a.SetResult(entrada.ReadLine() ?? a.Cancel));
            });
        }

        public static void Cargar(Application aplicacion)
        {
            if (app == aplicacion)
                return;
            app = aplicacion;
            modales.Clear();
            aplicacion.DescendantAdded += (s, e) => Habilitar(e.Element as Page);
            aplicacion.PropertyChanging += (s, e) => { if (e.PropertyName == "MainPage" && Arriba() == aplicacion.MainPage) Ocultar(aplicacion.MainPage); };
            aplicacion.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage" && Arriba() == aplicacion.MainPage) Mostrar(aplicacion.MainPage); };
            aplicacion.ModalPushed += (s, e) => { Ocultar(Arriba()); modales.Add(e.Modal); Mostrar(e.Modal); };
            aplicacion.ModalPopped += (s, e) => { modales.Remove(e.Modal); Ocultar(e.Modal); Mostrar(Arriba()); };
            Habilitar(aplicacion.MainPage);
            aplicacion.SendStart();
            Mostrar(aplicacion.MainPage);
        }

        public static void Cerrar() => app?.SendSleepAsync().GetAwaiter().GetResult();

        static Page Arriba() => modales.Count > 0 ? modales[modales.Count - 1] : app?.MainPage;

        // The pages a container shows with it.
        static IEnumerable<Page> Hojas(Page p)
        {
            if (p is IPageContainer<Page> contenedor)
                return new[] { contenedor.CurrentPage }.Where(h => h != null);
            if (p is FlyoutPage flyout)
                return new[] { flyout.Flyout, flyout.Detail }.Where(h => h != null);
            return Enumerable.Empty<Page>();
        }

        static bool Visible(Page p) => p.Parent is Page padre ? Hojas(padre).Contains(p) && Visible(padre) : p.Parent == app && p == Arriba();

        static void Mostrar(Page p)
        {
            if (p == null)
                return;
            Habilitar(p);
            ((IPageController)p).SendAppearing();
            foreach (var h in Hojas(p).ToList())
                Mostrar(h);
        }

        static void Ocultar(Page p)
        {
            if (p == null)
                return;
            ((IPageController)p).SendDisappearing();
            foreach (var h in Hojas(p).ToList())
                Ocultar(h);
        }

        static Page Valor(Page p, string propiedad) => p.GetType().GetProperty(propiedad)?.GetValue(p) as Page;

        // Makes the page and the pages it holds platform-enabled, and follows their changes of shown page.
        static void Habilitar(Page p)
        {
            if (p == null)
                return;
            if (!p.IsPlatformEnabled)
            {
                // Only the flag is set; no renderer is made for the page.
                p.IsPlatformEnabled = true;
                p.PropertyChanging += (s, e) => { if (cambiantes.Contains(e.PropertyName) && Visible(p)) Ocultar(Valor(p, e.PropertyName)); };
                p.PropertyChanged += (s, e) => { if (cambiantes.Contains(e.PropertyName) && Visible(p)) Mostrar(Valor(p, e.PropertyName)); };
            }
            foreach (var h in ((IElementController)p).LogicalChildren.OfType<Page>().ToList())
                Habilitar(h);
        }
    }
}

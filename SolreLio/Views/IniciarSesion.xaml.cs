/*
 * Prepares the login screen: it saves the device's current push-notification token to Settings,
 * takes its LoginViewModel from the app's Autofac container and hides the navigation bar. A static
 * helper stores a default date range in Settings.
 */
using System;
using Autofac;
using Plugin.PushNotification;
using SolreLio.Helpers;
using SolreLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IniciarSesion : ContentPage
    {
        public IniciarSesion()
        {
            InitializeComponent();
            // Runs before the view model is resolved, so Settings.TokenDispositivo is already set
            // when LoginViewModel is created.
            generartoken();
            BindingContext = (Application.Current as App).Container.Resolve<LoginViewModel>();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button cannot leave the login
            // page.
            return true;
        }

        public static void fechasInicio()
        {
            // The range is the 15 days before today up to today, saved as day-month-year text with
            // invariant culture so device locale does not change the format.
            DateTime inicio = DateTime.Today.AddDays(-15d);
            Settings.FechaInicio = inicio.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Console.WriteLine(inicio.ToString());
            DateTime fin = DateTime.Today;
            Settings.FechaFin = fin.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Console.WriteLine(fin.ToString());
        }

        public void generartoken()
        {
            CrossPushNotification.Current.OnTokenRefresh += (s, p) =>
            {
            };
            Settings.TokenDispositivo = CrossPushNotification.Current.Token;
        }
    }
}

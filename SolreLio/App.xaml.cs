/*
 * Sets up the application: it puts today's date into settings as both ends of a date range, builds
 * an Autofac container, and picks the first page from stored settings. Push notification handlers
 * copy the "titulo" and "mensaje" fields of a notification's data into settings. OnStart stores
 * the device token and adds more handlers. OnNotificationOpened is subscribed both in the
 * constructor and in OnStart, so an opened notification runs both handlers once OnStart has run.
 */
using System;
using Autofac;
using SolreLio.Services;
using SolreLio.View;
using SolreLio.ViewModels;
using Xamarin.Forms;
using Plugin.PushNotification;

namespace SolreLio
{
    public partial class App : Application
    {
        public static double ScreenWidth;
        public static double ScreenHeight;
        /// <summary>
        /// Shared details page, created at the end of the constructor; the opened handler in
        /// OnStart passes it the notification data through ManageNotif.
        /// </summary>
        public static DetallesNotificacion DetallesNotificacion;

        public IContainer Container { get; }

        public string AuthToken { get; set; }

        public App(Module module)
        {
            InitializeComponent();

            iniciarfechas();

            Container = BuildContainer(module);

			// An empty user token shows the sign-in page. Otherwise an IdCorporativo of 0 selects
			// Menu, and any other value selects Corporativo.
			if (Helpers.Settings.Tokenusuario == "")
				MainPage = new NavigationPage(new Views.IniciarSesion());
			else if (Helpers.Settings.IdCorporativo == 0)
				MainPage = new NavigationPage(new Menu());
			else
				MainPage = new NavigationPage(new Corporativo());
            CrossPushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                // Only data with more than one entry changes the page; a payload holding just
                // "titulo" leaves the current page in place.
                if (p.Data.Count > 1)
                {
                    try
                    {
                        if (p.Data.ContainsKey("titulo"))
                        {
                            // string.Format with "{0}" turns the data value into text, and a null
                            // value becomes an empty string.
                            Helpers.Settings.TitleMensaje = string.Format("{0}", p.Data["titulo"]);
						} 
						if (p.Data.ContainsKey("mensaje"))
						{
                            Helpers.Settings.MensajeTexto = string.Format("{0}", p.Data["mensaje"]);
						}
                    }
                    catch (Exception e) { }

					// Replaces the whole navigation stack with a new details page, so going back
					// does not return to the earlier page.
					MainPage = new NavigationPage(new DetallesNotificacion());
				}
            };

            DetallesNotificacion = new DetallesNotificacion();
        }

        /// <summary>
        /// Both dates are today, written as zero-padded day-month-year with the invariant culture,
        /// so the format does not depend on the device locale.
        /// </summary>
        public static void iniciarfechas() {
            DateTime inicio = DateTime.Today;
            Helpers.Settings.FechaInicio = inicio.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Console.WriteLine(inicio.ToString());

            DateTime fin = DateTime.Today;
            Helpers.Settings.FechaFin = fin.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Console.WriteLine(fin.ToString());
        }
        protected override void OnStart()
        {
            // Keeps TokenDispositivo current when the platform issues a new token; the next line
            // stores the token that is available right now.
            CrossPushNotification.Current.OnTokenRefresh += (s, p) =>
            {
				Helpers.Settings.TokenDispositivo = CrossPushNotification.Current.Token;
			};
            Helpers.Settings.TokenDispositivo = CrossPushNotification.Current.Token;
            CrossPushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                try{

                    if (p.Data.ContainsKey("titulo"))
                    {
                        // The settings write is queued to the UI thread instead of running inside
                        // the notification callback.
                        Device.BeginInvokeOnMainThread(() =>
                        {
							Helpers.Settings.TitleMensaje = string.Format("{0}", p.Data["titulo"]);
						});
					} 
					if (p.Data.ContainsKey("mensaje"))
					{
						Device.BeginInvokeOnMainThread(() =>
						{
							Helpers.Settings.MensajeTexto = string.Format("{0}", p.Data["mensaje"]);
						});
					}


                }
                catch(Exception e){ }
                
            };
            CrossPushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                try
                {
                    if (p.Data.ContainsKey("titulo"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Helpers.Settings.TitleMensaje = string.Format("{0}", p.Data["titulo"]);
                        });
                    }
                    if (p.Data.ContainsKey("mensaje"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Helpers.Settings.MensajeTexto = string.Format("{0}", p.Data["mensaje"]);
                        });
                    }


                }
                catch (Exception e) { }
                // The settings writes above are only queued, so they may not have run yet when
                // ManageNotif gets the raw data.
                DetallesNotificacion.ManageNotif(p.Data);

                // An Identifier, as set when a notification action is chosen, is only logged.
                // Without one, a "color" value pushes a blank page with that hex background, and
                // failing that, the "aps.alert.title" value is logged.
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        System.Console.WriteLine(p.Identifier);
                    });
                }
                else
                {
                    if (p.Data.ContainsKey("color"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.MainPage.Navigation.PushAsync(new ContentPage
                            {
                                BackgroundColor = Xamarin.Forms.Color.FromHex(string.Format("{0}", p.Data["color"]))
                            });
                        });
                    }
                    else
                    {
                        if (p.Data.ContainsKey("aps.alert.title"))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                System.Console.WriteLine(string.Format("{0}", p.Data["aps.alert.title"]));
                            });
                        }
                    }
                }

            };
            CrossPushNotification.Current.OnNotificationDeleted += (s, p) =>
            {
            };
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// The view models get a new instance on each resolve, and NavigationService shares one
        /// instance. The platform module is registered last, so any service it also registers
        /// replaces the ones above, because Autofac's last registration wins by default.
        /// </summary>
        private IContainer BuildContainer(Module module)
        {
            var builder = new ContainerBuilder();

            builder.RegisterType<LoginViewModel>().AsSelf();
            builder.RegisterType<HomeViewModel>().AsSelf();

            builder.RegisterType<NavigationService>().AsSelf().SingleInstance();

            builder.RegisterModule(module);

            return builder.Build();
        }
    }
}

/*
 * Lets the user set four notification options. The constructor starts valores, which loads the
 * saved options into the four switches and shows the app version. On the first appearance each
 * switch gets a Toggled handler that posts all four current values, with the signed-in email, as
 * JSON to the server. The switches are the only shared state and are read at the moment of
 * sending.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Plugin.DeviceInfo;
using SolreLio.Helpers;
using SolreLio.Modelos;
using SolreLio.Servicios;
using Xamarin.Forms;

namespace SolreLio.View
{
    public partial class TiposNotificaciones : ContentPage
    {


        NotificacionServicioDatos _servicio = new NotificacionServicioDatos();
        public TiposNotificaciones()
        {
            InitializeComponent();
            valores();
        }
        /// <summary>
        /// If the service returns null, the switches keep their XAML defaults and the version label
        /// stays unset.
        /// </summary>
        async void valores(){
           Notificacion notificacion = await _servicio.InformacionDatosNotificacion();
            if(notificacion!=null){
            Switchfaltas.IsToggled = notificacion.faltas;
            switchRetardos.IsToggled = notificacion.retardos;
            switchxcodigo.IsToggled = notificacion.porCodigo;
            switchMNpersonal.IsToggled = notificacion.monitoreoPersonal;
            noVersion.Text = CrossDeviceInfo.Current.AppVersion;
            }
        }
        // The page is built once with the menu and appears each time it is chosen, so the
        // handlers are added on the first appearance only.
        bool conEventos;
        protected override void OnAppearing()
        {
            if (!conEventos)
            {
                conEventos = true;
                // Toggled also fires when code changes IsToggled, so if valores finishes after
                // this point, its assignments post the loaded values back.
                switchRetardos.Toggled += (sender, args) =>
                {
                    enviarValoresbool();
                    Console.WriteLine("");
                };
    
                Switchfaltas.Toggled+= (sender, args) =>
                {
                    enviarValoresbool();
                    Console.WriteLine("");
                };
                switchxcodigo.Toggled += (sender, args) =>
                {
                    enviarValoresbool();
                    Console.WriteLine("");
                };
                switchMNpersonal.Toggled += (sender, args) =>
                {
                    enviarValoresbool();
                    Console.WriteLine("");
                };
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Every call sends the whole configuration taken from the switches at that moment, not
        /// only the changed one; the HttpClient is disposed after the request.
        /// </summary>
        public async void enviarValoresbool()
        {   
            using (var client = new HttpClient())
            {
                Notificacion notificacion = new Notificacion
                {
                    correo = Settings.CorreoIniciado,
                    faltas = Switchfaltas.IsToggled,
                    retardos = switchRetardos.IsToggled,
                    porCodigo = switchxcodigo.IsToggled,
                    monitoreoPersonal = switchMNpersonal.IsToggled
                    
                };

                try
                {
                    var response = await client.PostAsync("http://api.example:8080/ALBEVO/administrador/actualizarConfiguracionFromMovil", new StringContent(JsonConvert.SerializeObject(notificacion), Encoding.UTF8, "application/json"));
                    Console.WriteLine("si paso");
  

                    // A non-success status is only noted in the console; the switches are not
                    // reverted.
                    if (response.IsSuccessStatusCode)
                    {
                        Console.WriteLine("Stoy aki");

                    }
                }
                catch (Exception ex)
                {
                    // Offline or server down: only written out, as a failed answer is.
                    Console.WriteLine(ex);
                }
            }



        }

    }
}

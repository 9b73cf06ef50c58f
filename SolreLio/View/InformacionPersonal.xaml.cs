/*
 * Shows the signed-in employee's personal data and offers call and email actions. On every
 * appearance it fetches the record from InformacionPersonalServicio, keeps only the date part of
 * the birth date, and binds the record to the informacion view. The two button handlers read the
 * phone and email fields on the page and hand them to the messaging plugin.
 */
using System;
using SolreLio.Helpers;
using SolreLio.Modelos;
using SolreLio.Servicios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Messaging;

namespace SolreLio.View
{
    public partial class InformacionPersonal : ContentPage
    {

        InformacionPersonalServicio _servicio = new InformacionPersonalServicio();
        public InformacionPersonal()
        {
            InitializeComponent();

        }

        protected override async void OnAppearing()
        {
            var miInforme = await _servicio.Informacionempleado();

            // Keeps the text before the first 'T', so a timestamp such as "yyyy-MM-ddT08:00:00"
            // becomes just its date part. Text with no 'T' passes through unchanged.
            miInforme.FechaNacimiento = miInforme.FechaNacimiento.Split('T')[0];

            informacion.BindingContext = miInforme;

            base.OnAppearing();
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            // A missing or empty number shows an alert. If the device can't place calls, nothing
            // happens and no message is shown.
            if(PhoneNumber.Text != null && PhoneNumber.Text != "")
            {
                if (phoneDialer.CanMakePhoneCall)
                {
                    phoneDialer.MakePhoneCall(PhoneNumber.Text);
                }
            }else
            {
                DisplayAlert("Alerta", "Sin Numero", "OK");
            }
        }

        void Handle_Clicked_1(object sender, EventArgs e)
        {
            var EmailBuilder = CrossMessaging.Current.EmailMessenger;
            if(EmailBuilder.CanSendEmail)
            {
                EmailBuilder.SendEmail(Email.Text, Subject.Text, Body.Text);
            }
        }
    }
}

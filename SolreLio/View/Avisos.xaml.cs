/*
 * A form page that turns a notice text and a start and end date and time into a JSON post to a
 * server, then reports the outcome in an alert. The constructor fills the pickers from the current
 * time. The click handler disables the button, checks the input, builds an AvisoDatos and sends
 * it. The button is enabled again on every return path.
 */
using System;
using SolreLio.Helpers;
using Xamarin.Forms;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace SolreLio.View
{
    public partial class Avisos : ContentPage
    {

        public Avisos()
        {
            InitializeComponent();
            DateTime tiempoActual = DateTime.Now;
            datepicker.MinimumDate = tiempoActual;
            datepicker.Date = tiempoActual;
            desdetimepiker.Time = DateTime.Now.TimeOfDay;
           
          
            // The end time is taken modulo one day, so at 20:00 it shows 04:00 with the same end
            // date, and the same-day check then asks the user to fix the hours.
            hastadatepicker.Date = tiempoActual;
            hastatimepicker.Time = DateTime.Now.AddHours(8).TimeOfDay;

        }


        async void Handle_Clicked(object sender, System.EventArgs e)
        {
            boton.IsEnabled = false;
            // This keeps the culture-formatted date text before the first space. It is used only
            // to test whether both dates fall on the same day.
            string inicio = datepicker.Date.ToString().Split(' ')[0];
            string fin = hastadatepicker.Date.ToString().Split(' ')[0];


            if (inicio == fin)
            {
                // Times are compared only when the two dates match. On different days any pair of
                // times passes.
                if (desdetimepiker.Time > hastatimepicker.Time)
                {
                    await DisplayAlert("", "Verifica las horas", "OK");
                    boton.IsEnabled = true;
                    return;
                }
            }

            // A null or empty text shows "Campo vacios". Whitespace-only text is still sent.
            if (aviso.Text != null && aviso.Text != "")
            {
                using (var client = new HttpClient())
                {
                    // The time span's default text follows the "dd-MM-yyyy" date with no separator
                    // between them.
                    var avisoDatos = new AvisoDatos
                    {
                        correo = Settings.CorreoIniciado,
                        fechaInicio = datepicker.Date.ToString("dd-MM-yyyy") + desdetimepiker.Time.ToString(),
                        fechaFin = hastadatepicker.Date.ToString("dd-MM-yyyy") + hastatimepicker.Time.ToString(),
                        texto = aviso.Text,
                        empleadoId = Settings.IdEmpleado
                    };


                    try
                    {
                        var response = await client.PostAsync(
          "http://192.168.1.129:8080/ALBEVO/aviso/avisoFromMovil",
          new StringContent(JsonConvert.SerializeObject(avisoDatos), Encoding.UTF8, "application/json"));
                        if (response.IsSuccessStatusCode)
                        {

                            Console.WriteLine("Stoy aki");
                            await DisplayAlert("alerta", "Datos enviado correctamente", "OK");
                            boton.IsEnabled = true;
                        }
                        else
                        {
                            await DisplayAlert("Alerta", "Datos no enviados", "OK");
                            boton.IsEnabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Offline or server down: told as a refused notice is.
                        Console.WriteLine(ex);
                        await DisplayAlert("Alerta", "Datos no enviados", "OK");
                        boton.IsEnabled = true;
                    }


                }
            }
            else
            {
                await DisplayAlert("", "Campo vacios", "OK");
                boton.IsEnabled = true;

            }
        }



        /// <summary>
        /// Newtonsoft serializes these property names unchanged, so they become the JSON keys the
        /// server receives.
        /// </summary>
        public class AvisoDatos
        {
            public string correo { get; set; }
            public string fechaInicio { get; set; }
            public string fechaFin { get; set; }
            public string texto { get; set; }
            public string empleadoId { get; set; }
        }



    }
}

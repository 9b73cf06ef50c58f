/*
 * Collects and submits a permission request. The camera, gallery and file-picker handlers each
 * read the chosen file, store its Base64 content and its extension in Settings, and show its name
 * in miArchivo. Boton_Clicked then posts those values together with the form fields as JSON.
 * Because Settings is the shared state, the last file chosen is the one sent. The constructor
 * clears it so an attachment from an earlier visit isn't posted.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using LeoJHarris.FilePicker;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SolreLio.Helpers;
using SolreLio.Modelos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    public partial class Permisos : ContentPage
    {
        public Permisos()
        {
            InitializeComponent();
            DateTime dateToday = DateTime.Now;
            // Start dates earlier than today can't be picked. Both pickers begin on today.
            startDatePicker.MinimumDate = dateToday;
            startDatePicker.Date = dateToday;
            endDatePicker.Date = dateToday;

            // Shows the signed-in user's email, which is also the correo value sent with the
            // request.
            Autoriza.Text = Settings.CorreoIniciado;

            // Empty strings here mean "no attachment". Boton_Clicked sends them as they are when
            // no file was chosen.
            Settings.ArchivoEnviar = string.Empty;
            Settings.ExtencionAEnviar = string.Empty;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void TomarFoto(object sender, EventArgs e)
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", ":( Camara no disponible.", "OK");
                return;
            }

            // Uses the rear camera, saves a copy to the album, and scales the photo so its longer
            // side is at most 2000 pixels, at compression quality 75.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "Test",
                SaveToAlbum = true,
                CompressionQuality = 75,
                CustomPhotoSize = 50,
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxWidthHeight = 2000,
                DefaultCamera = CameraDevice.Rear
            });

            // A cancelled capture returns null and leaves any earlier attachment in place.
            if (file == null)
                return;

            Settings.ArchivoEnviar = string.Empty;
            // Reads the whole file into memory. Base64 turns every 3 bytes into 4 characters, so a
            // 1.5 MB photo becomes about 2 MB of text in Settings.
            Settings.ArchivoEnviar = Convert.ToBase64String(File.ReadAllBytes(file.Path));

            var path = file.Path;
            // The Android and iOS branches do the same thing. On any other platform the displayed
            // name and the extension keep their previous values.
            if (Device.RuntimePlatform == "Android") {
                string nombreArchivo = Path.GetFileName(path);
                miArchivo.Text = nombreArchivo;
                // Drops the leading dot, so "IMG_1.jpg" gives "jpg". A name without an extension
                // gives an empty string.
                Settings.ExtencionAEnviar = Path.GetExtension(nombreArchivo).TrimStart('.');
            }
            if (Device.RuntimePlatform == "iOS") {
                string nombreArchivo = Path.GetFileName(path);
                miArchivo.Text = nombreArchivo;
                Settings.ExtencionAEnviar = Path.GetExtension(nombreArchivo).TrimStart('.');
            }

            await DisplayAlert("File Location", file.Path, "OK");
            // The stream factory runs when the image loads and disposes the media file there. The
            // bytes were already read above, so the stored attachment doesn't depend on it.
            image.Source = ImageSource.FromStream(() =>
            {
                var stream = file.GetStream();
                file.Dispose();
                return stream;
            });
        }

        async void EscogerFoto(object sender, EventArgs e)
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                return;
            }
            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Small
            });

            if (file == null)
                return;

            Settings.ArchivoEnviar = string.Empty;
            // Cleared first so that, on platforms outside both branches below, no stale name stays
            // next to the new attachment.
            miArchivo.Text = string.Empty;
            Settings.ArchivoEnviar = Convert.ToBase64String(File.ReadAllBytes(file.Path));


            var path = file.Path;
            if (Device.RuntimePlatform == "Android") {
                string nombreArchivo = Path.GetFileName(path);
                miArchivo.Text = nombreArchivo;
                Settings.ExtencionAEnviar = Path.GetExtension(nombreArchivo).TrimStart('.');
            }
            if (Device.RuntimePlatform == "iOS") {
                string nombreArchivo = Path.GetFileName(path);
                miArchivo.Text = nombreArchivo;
                Settings.ExtencionAEnviar = Path.GetExtension(nombreArchivo).TrimStart('.');
            }

            image.Source = ImageSource.FromStream(() =>
            {
                var stream = file.GetStream();
                file.Dispose();
                return stream;
            });
        }

        async void Handle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Returns null when the user cancels. In that case the current attachment is kept.
                var file = await CrossFilePicker.Current.PickFileAsync();
                if (file == null)
                    return;

                Settings.ArchivoEnviar = string.Empty;
                // Clears the photo preview, since the picked file need not be an image.
                image.Source = string.Empty;

                // The picker already holds the file's bytes, so no path is read, unlike in the
                // photo handlers.
                Settings.ArchivoEnviar = Convert.ToBase64String(file.DataArray);
                miArchivo.Text = file.FileName;
                Settings.ExtencionAEnviar = Path.GetExtension(file.FileName).TrimStart('.');
            }
            catch (Exception ex)
            {
                // Failures are only logged. If one happens after the clearing above, the
                // attachment stays empty.
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }



        async void Boton_Clicked(object sender, EventArgs e)
        {
            // Only a selected type and non-empty reason text are required. Dates come from the
            // pickers and the attachment may be empty.
            if (picker.SelectedItem != null && textoEscrito.Text != null && textoEscrito.Text != "")
            {

                using (HttpClient client = new HttpClient())
                {
                    // Serialized to JSON with Newtonsoft, so the key names come from
                    // DatosPermiso's members.
                    var data = new DatosPermiso
                    {
                        correo = Settings.CorreoIniciado,
                        empleadoId = Settings.IdEmpleado,
                        fechaInicio = startDatePicker.Date.ToString("dd-MM-yyyy"),
                        fechaFin = endDatePicker.Date.ToString("dd-MM-yyyy"),
                        tipo = picker.SelectedItem.ToString(),
                        archivoBytes = Settings.ArchivoEnviar,
                        motivo = textoEscrito.Text,
                        nombreArchivo = miArchivo.Text,
                        extension = Settings.ExtencionAEnviar
                    };
                    try
                    {
                        // Any thrown exception, such as no connection, goes to the catch below and
                        // shows the same message as a refused request.
                        var result = await client.PostAsync("http://albevo-server.example:8080/ALBEVO/permiso/guardarPermisoFromApp", new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"));
                        Console.WriteLine("si paso");
                        // Only a 2xx status counts as success. Only then is the attachment
                        // cleared; the type, reason and dates stay on the form.
                        if (result.IsSuccessStatusCode)
                        {
                            Console.WriteLine("Stoy aki");
                            await DisplayAlert("alerta", "Datos enviado correctamente", "OK");
                            Settings.ArchivoEnviar = string.Empty;
                            miArchivo.Text = string.Empty;
                            Settings.ExtencionAEnviar = string.Empty;
                        }
                        else
                        {
                            // On a refused request the attachment is kept, so pressing the button
                            // again resends it.
                            await DisplayAlert("Alerta", "Datos no enviados", "OK");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Offline or server down: told as a refused request is.
                        Console.WriteLine(ex);
                        await DisplayAlert("Alerta", "Datos no enviados", "OK");
                    }
                }
            }
            else
            {
                await DisplayAlert("", "Campos vacios", "cerrar");
            }
        }

        void Handle_DateSelected(object sender, DateChangedEventArgs e)
        {
            
        }
    }
}

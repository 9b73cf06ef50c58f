/*
 * Drives the login screen. Two validated fields gate a command, and Login signs in with Firebase,
 * stores the token and email in Settings, resets the branch and department selection, registers
 * the device and then opens either the company chooser or the menu. After each change to IsBusy,
 * propChangedCallBack is called so CanExecute is checked again, which keeps the button disabled
 * while a login runs.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Firebase.Auth;
using HttpClient = System.Net.Http.HttpClient;
using Java.Lang;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using SolreLio;
using SolreLio.Helpers;
using SolreLio.Modelos;
using SolreLio.Servicios;
using SolreLio.Services;
using SolreLio.Validations;
using Xamarin.Forms;
using Console = System.Console;
using Debug = System.Diagnostics.Debug;

namespace SolreLio.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        CorporativosServicio _servicioCorpo = new CorporativosServicio();
        
        private readonly IFirebaseAuthenticator firebaseAuthenticator;
        private readonly NavigationService navigationService;

        public ValidatableObject<string> Email { get; }
        public ValidatableObject<string> Password { get; }

        public ICommand LoginCmd { get; }

        public LoginViewModel(
            IFirebaseAuthenticator firebaseAuthenticator,
            NavigationService navigationService)
        {
            this.firebaseAuthenticator = firebaseAuthenticator;
            this.navigationService = navigationService;

            // The command is created before Email and Password because both receive
            // propChangedCallBack, which binds to this Command instance. In the reverse order,
            // LoginCmd would still be null and building that delegate would fail.
            LoginCmd = new Command(async () => await Login(), () => Email.IsValid && Password.IsValid && !IsBusy);
            Email = new ValidatableObject<string>(propChangedCallBack, new EmailValidator())
            {
                Value = "",
            };
            Password = new ValidatableObject<string>(propChangedCallBack, new PasswordValidator())
            {
                Value = "",
            };


        }
        
        

        /// <summary>
        /// Each read yields a delegate to the command's ChangeCanExecute; calling it makes bound
        /// controls query CanExecute again.
        /// </summary>
        private Action propChangedCallBack => (LoginCmd as Command).ChangeCanExecute;

        private async Task Login()
        {
            // These repeat the CanExecute rule for callers that execute the command without
            // checking CanExecute, and show the same message as a rejected sign-in.
            if (Email.IsValid == false)
            {
                await Application.Current.MainPage.DisplayAlert("Login", "Correo o contraseña incorrecto", "OK");
                return;
            }

            if (Password.IsValid == false)
            {
                await Application.Current.MainPage.DisplayAlert("Login", "Correo o contraseña incorrecto", "OK");
                return;
            }

            // Set before the first await so CanExecute turns false at once and a second tap cannot
            // start a parallel login.
            IsBusy = true;
            propChangedCallBack();

            try
            {
                var app = Application.Current as App;
                var authtoken = await firebaseAuthenticator.LoginWithEmailPassword(Email.Value, Password.Value);
                app.AuthToken = authtoken;
                
                
                
                Settings.CorreoIniciado =  Email.Value;
                Settings.Idsucursal = string.Empty;
                Settings.Nombresucursal = string.Empty;
                Settings.Nombresucursal = "Todas";
                Settings.NombreDepartamento = string.Empty;
                Settings.NombreDepartamento = "Todos";
                
                Settings.Tokenusuario =app.AuthToken;

                
                // Not awaited: as async void it runs alongside the company request below, and its
                // failures are handled inside it rather than by the catches here.
                DataMovil();
                
                var empresas = await _servicioCorpo.Empresas();
                // A null result goes straight to Menu; any other result opens Corporativo.
                if (empresas == null)
                {
                    await navigationService.PushAsync(new Menu());

                }
                else
                {
                    await navigationService.PushAsync(new Corporativo());
                }

                
            }
            catch (FirebaseAuthInvalidUserException exceptionUser)
            {
                // The Firebase and argument exceptions are caught before the general Exception,
                // which C# requires to come last. Every path shows an alert and then falls through
                // to the IsBusy reset, so Login can be pressed again.
                await Application.Current.MainPage.DisplayAlert("Login", "Correo o contraseña incorrecto", "OK");
                Console.WriteLine(exceptionUser);
            }
            catch (FirebaseAuthInvalidCredentialsException exception)
            {
                Console.WriteLine(exception);
                await Application.Current.MainPage.DisplayAlert("Login", "Correo o contraseña incorrecta", "OK");
            }
            catch (IllegalArgumentException illegalArgumentException)
            {
                await Application.Current.MainPage.DisplayAlert("Login", "Correo o contrasena incorrecto", "OK");
                Console.WriteLine(illegalArgumentException);
            }
            catch (Exception exception)
            {
                // Any other failure (no network, server down) ends the attempt, so Login can be
                // pressed again.
                Console.WriteLine(exception);
                await Application.Current.MainPage.DisplayAlert("Login", "No se pudo iniciar sesión", "OK");
            }

            IsBusy = false;
            propChangedCallBack();
        }

        /// <summary>
        /// Registers this device with the server. The email from Settings, the device id and name
        /// from CrossDeviceInfo, the stored device token and status true are sent as JSON. The
        /// reply's status is only logged, and the HttpClient is disposed when the call ends.
        /// </summary>
        public async void DataMovil()
        {
            using (var client = new HttpClient())
            {
                DatosMovil datosMovil = new DatosMovil()
                {
                    correo = Settings.CorreoIniciado,
                    direccionMac = CrossDeviceInfo.Current.Id,
                    token = Settings.TokenDispositivo,
                    nombre = CrossDeviceInfo.Current.DeviceName,
                    status = true,
                };

                var url = new Uri("http://server.example:8080/ALBEVO/dispositivo/receive");
               
                try
                {
                    var response = await client.PostAsync(url,
                        new StringContent(JsonConvert.SerializeObject(datosMovil), Encoding.UTF8, "application/json"));
                

                    Console.WriteLine("si paso");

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

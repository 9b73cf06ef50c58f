/*
 * Builds the side menu of a master-detail page: the detail area starts on Inicio, and a list of
 * entries is bound, each pairing a title and icon with a page. Picking an entry closes the drawer
 * and clears the selection. It then pushes a fresh Menu for "Inicio", signs out for "Cerrar
 * sesion", or pushes the entry's stored page. Signing out clears the saved session values, pushes
 * the login page and posts the device record as JSON with status false.
 */
using SolreLio.Views;
using SolreLio.View;
using SolreLio.Helpers;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using SolreLio.Modelos;
using Plugin.DeviceInfo;
using System.Net.NetworkInformation;
using Newtonsoft.Json;

namespace SolreLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu : MasterDetailPage
    {
        /// <summary>
        /// One menu entry; Page stays null for the Inicio and sign-out entries, which the handler
        /// routes by title.
        /// </summary>
        public class Menus
        {
            public string MenuTitle { get; set; } 
            public string MenuDetail { get; set; }
            public ImageSource icon { get; set; }
            public Page Page { get; set; }
        }
        
        /// <summary>
        /// Detail is set here and set again by MyMenu.
        /// </summary>
        public Menu()
        {
            InitializeComponent();
            Detail = new NavigationPage(new Inicio());
            MyMenu();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public void MyMenu()
        {
            Detail = new NavigationPage(new Inicio());

            // Each page is built here, when the menu is built, so picking an entry pushes that
            // same instance.
            List<Menus> MenuItems = new List<Menus>
            {
                new Menus{MenuTitle="Inicio", MenuDetail="Mi perfil",icon="house"},
                new Menus{Page= new PaginaInicio() ,MenuTitle="Indicadores", MenuDetail="Mi perfil",icon="indicador"},
                new Menus{Page=new InformacionAccesos() ,MenuTitle="Accesos", MenuDetail="Mi perfil",icon="accesos"},
                new Menus{Page= new DetalleRetardoEmpleado()  ,MenuTitle="Retardos", MenuDetail="Mensajes", icon="relojretardo"},
                new Menus{Page= new DetalleChecadores() ,MenuTitle="Checadores", MenuDetail="Contactos",icon="checador"},
                 new Menus{Page= new DetalleEmpleados() ,MenuTitle="Personal", MenuDetail="Contactos",icon="AusePresent"},
                new Menus{Page= new TiposNotificaciones() ,MenuTitle="Configuracion", MenuDetail="Configuracion",icon="configuracion"}
            };

            // Added after the list, so the sign-out entry shows last.
            MenuItems.Add(new Menus
            {
                MenuTitle = "Cerrar sesion",
                icon="iconCerrarsesion"
            });

            ListMenu.ItemsSource = MenuItems;
        }

        void ListMenu_ItemSelected(object sender,SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as Menus;
            // Clearing SelectedItem below raises this event again with null, which this return
            // ends.
            if (item == null)
                return;
            
                IsPresented = false;
                // Clearing the selection lets the same entry be picked again.
                ListMenu.SelectedItem = null;
            // Titles are matched as exact strings, so a title renamed in MyMenu must be renamed
            // here too.
            if (item.MenuTitle == "Cerrar sesion")
            {
                // The email and device token are left as they are, so statusDevice can still send
                // them.
                Helpers.Settings.Tokenusuario = string.Empty;
                Helpers.Settings.IdCorporativo = 0;
                Helpers.Settings.Idsucursal = string.Empty;
                Helpers.Settings.IdDepartamento = string.Empty;
                Navigation.PushAsync(new Views.IniciarSesion());
                // Not awaited, so the post runs after the login page has been pushed.
                statusDevice();
            }
            else if(item.MenuTitle == "Inicio")
            {
                Navigation.PushAsync(new Menu());
            }
            else { 
            Navigation.PushAsync(item.Page);
            }
        }

        public async void statusDevice()
        {
            using (var client = new HttpClient())
            {
                var obj = new DatosMovil
                {
                    correo = Helpers.Settings.CorreoIniciado,
                    direccionMac = CrossDeviceInfo.Current.Id,
                    token = Helpers.Settings.TokenDispositivo,
                    nombre = CrossDeviceInfo.Current.DeviceName,
                    status = false
                };

                try
                {
                    var response = await client.PostAsync("http://server.example:8080/ALBEVO/dispositivo/receive",
                       new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json"));

                    // A failed status is not written out.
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

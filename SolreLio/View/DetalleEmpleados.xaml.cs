/*
 * Code-behind for a tabbed page that fetches employee attendance statuses from
 * EstatusEmpleadoServicio and splits them into two lists: present employees in listaStatus and
 * absent ones in Xcodigo. OnAppearing, the pull-to-refresh handler and both search handlers each
 * refetch the whole list and apply the same preparation: build an image address from the employee
 * id, format the elapsed time with Fecha, and turn the access type into display text with
 * FormatCadena. A null result from the service opens the no-server page instead. Selecting a
 * present employee opens a full-size photo page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolreLio.Modelos;
using SolreLio.Servicios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleEmpleados : TabbedPage
    {
        /// <summary>
        /// Every load, refresh and search goes through this one service instance, and each of them
        /// starts a new fetch.
        /// </summary>
        EstatusEmpleadoServicio _servicio = new EstatusEmpleadoServicio();
        /// <summary>
        /// Static, so all instances of the page share it; Fecha overwrites it on every call, and it
        /// only holds the span computed last.
        /// </summary>
        static TimeSpan fechaTranscurrido;
        /// <summary>
        /// Prefix placed in front of each employee id to form that employee's image address.
        /// </summary>
        private string rootImage = "http://server.example:8080/ALBEVO/empleado/getImage/";

        public DetalleEmpleados()
        {
            // The page itself is the binding source, so XAML bindings resolve against this class's
            // members.
            BindingContext = this;
            InitializeComponent();

        }

        protected async override void OnAppearing()
        {
          // The indicator is hidden only on the success branch; when the fetch returns null it
          // stays visible behind the pushed page.
          activityIndicator.IsVisible = true;
          List<EstatusEmpleado>Estatus;          
          Estatus = await _servicio.ObtenerEstatusEmpleado();
            if (Estatus != null)
            {
                //MOSTRAR EMPLEADOS SE ASISTENCIA
                Estatus.ForEach(estatus => estatus.Empleado.id = rootImage + estatus.Empleado.id + "?width=360&heigth=200");

                // OrderBy is stable and FindAll keeps order, so after the split each list still
                // holds its items in the server's original order.
                Estatus = Estatus.OrderBy(o => o.Presente).ToList();
                Estatus.ForEach(e => e.fechaTranscurrido = Fecha(e.Fecha));
                Estatus.ForEach(e => e.TipoAcceso.CadenaSeparada = FormatCadena(e.TipoAcceso.name));
                activityIndicator.IsVisible = false;
                listaStatus.IsVisible = true;
                Xcodigo.IsVisible = true;

                // Items with Presente true go to listaStatus and those with false go to Xcodigo,
                // so each status appears in exactly one list.
                listaStatus.ItemsSource = Estatus.FindAll(item => item.Presente == true);
                Xcodigo.ItemsSource = Estatus.FindAll(item => item.Presente == false);



            }
            else
            {
                // base.OnAppearing still runs after this push completes.
                await Navigation.PushAsync(new vistasNoconexion.ServerNoActivo());
            }

          
            

            base.OnAppearing();
        }


        private string Fecha(string fecha)
        {
            // The text must match this exact pattern in the es-ES culture; otherwise ParseExact
            // throws FormatException, which leaves the calling ForEach and the handler that called
            // it.
            DateTime registro = DateTime.ParseExact(fecha, "dd/MM/yyyy H:mm:sss", new CultureInfo("es-ES"));

            // Uses local DateTime.Now, so a registration time in the future gives a negative span.
            fechaTranscurrido = DateTime.Now.Subtract(registro);
            Console.WriteLine(fechaTranscurrido.Days);
            Console.WriteLine(fechaTranscurrido.Hours);
            Console.WriteLine(fechaTranscurrido.TotalDays);
            Console.WriteLine(fechaTranscurrido.TotalHours);
            Console.WriteLine(fechaTranscurrido.Minutes);
            Console.WriteLine(fechaTranscurrido.Seconds);

            String result = "";
            // Example: 30.5 elapsed hours is more than 24, so Days is 1 and the result is "1
            // Día(s)"; 3 h 15 min gives "3Hrs 15Min", with no space before the units.
            if (fechaTranscurrido.TotalHours > 24)
            {
                Console.WriteLine(fechaTranscurrido.Days);
                result = fechaTranscurrido.Days + " Día(s)";
            }
            else
            {
                Console.WriteLine(fechaTranscurrido.Hours);
                result = fechaTranscurrido.Hours + "Hrs " + fechaTranscurrido.Minutes + "Min";
            }
            return result;
        }

        /// <summary>
        /// Pull-to-refresh handler shared by both lists; it repeats OnAppearing's preparation and
        /// resets each list's refreshing flag.
        /// </summary>
        private async void Handle_Refreshing(object sender, EventArgs e)
        {
            List<EstatusEmpleado> Estatus = await _servicio.ObtenerEstatusEmpleado();
            // A null list means the server could not be reached, as in OnAppearing.
            if (Estatus == null)
            {
                // Both spinners are stopped before navigating away so they do not keep spinning on
                // return.
                listaStatus.IsRefreshing = false;
                Xcodigo.IsRefreshing = false;
                await Navigation.PushAsync(new vistasNoconexion.ServerNoActivo());
                return;
            }
            //MOSTRAR EMPLEADOS SE ASISTENCIA
            Estatus.ForEach(estatus => estatus.Empleado.id = rootImage + estatus.Empleado.id + "?width=360&heigth=200");
            Estatus = Estatus.OrderBy(o => o.Presente).ToList();
            Estatus.ForEach(e => e.fechaTranscurrido = Fecha(e.Fecha));
            Estatus.ForEach(e => e.TipoAcceso.CadenaSeparada = FormatCadena(e.TipoAcceso.name));

            
            listaStatus.ItemsSource = Estatus.FindAll(item => item.Presente == true);            
            listaStatus.IsRefreshing = false;

            Xcodigo.ItemsSource = Estatus.FindAll(item => item.Presente == false);
            Xcodigo.IsRefreshing = false;

        }
        /// <summary>
        /// Maps known access-type names to readable Spanish text; any other name, null included,
        /// falls to default and is returned unchanged.
        /// </summary>
        private string FormatCadena(string name)
        {
            String cadena = "";
            switch (name)
            {
                case "SalidaComer":
                    cadena = "Salida a comer";
                    Console.WriteLine("Case 1" + cadena);
                    break;
                case "EntradaComer":
                    cadena = "Entrada de comer";
                    Console.WriteLine("Case 1");
                    break;
                case "EntradaEnTurno":
                    cadena = "Entrada en turno";
                    break;
                case "SalidaEnTurno":
                    cadena = "Salida en turno";
                    break;

                default:
                    cadena = name;
                    break;
            }


            return cadena;
        }

        /// <summary>
        /// Searches the present list only; unlike OnAppearing it does not sort, and the filter
        /// compares names as lowercase substrings.
        /// </summary>
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke refetches from the server.
            List<EstatusEmpleado> Estatus = await _servicio.ObtenerEstatusEmpleado();
            // A null list means the server could not be reached, as in OnAppearing.
            if (Estatus == null)
            {
                await Navigation.PushAsync(new vistasNoconexion.ServerNoActivo());
                return;
            }
            Estatus.ForEach(estatus => estatus.Empleado.id = rootImage + estatus.Empleado.id + "?width=360&heigth=200");
            Estatus.ForEach(t => t.fechaTranscurrido = Fecha(t.Fecha));
            Estatus.ForEach(e => e.TipoAcceso.CadenaSeparada = FormatCadena(e.TipoAcceso.name));
            //MOSTRAR EMPLEADOS SE ASISTENCIA
            List<EstatusEmpleado> presentes = Estatus.FindAll(item => item.Presente == true);

            // Empty or cleared search text restores the full present list.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                listaStatus.ItemsSource = Estatus.FindAll(item => item.Presente == true);
            }



            else
                listaStatus.ItemsSource =
                from x in presentes where x.Empleado.nombreCompleto.ToLower().Contains(e.NewTextValue.ToLower())
                select x;
        }

        /// <summary>
        /// Mirror of the present-list search, applied to the absent employees shown in Xcodigo.
        /// </summary>
        private async void SearchBar_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            //MOSTRAR EMPLEADOS NO ASISTENCIA
            List<EstatusEmpleado> Estatus = await _servicio.ObtenerEstatusEmpleado();
            // A null list means the server could not be reached, as in OnAppearing.
            if (Estatus == null)
            {
                await Navigation.PushAsync(new vistasNoconexion.ServerNoActivo());
                return;
            }
            Estatus.ForEach(estatus => estatus.Empleado.id = rootImage + estatus.Empleado.id + "?width=360&heigth=200");
            Estatus.ForEach(t => t.fechaTranscurrido = Fecha(t.Fecha));
            Estatus.ForEach(e => e.TipoAcceso.CadenaSeparada = FormatCadena(e.TipoAcceso.name));
            List<EstatusEmpleado> ausentes = Estatus.FindAll(item => item.Presente == false);
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                Xcodigo.ItemsSource = Estatus.FindAll(item => item.Presente == false);
            }

            else
                Xcodigo.ItemsSource =
                from x in ausentes where x.Empleado.nombreCompleto.ToLower().Contains(e.NewTextValue.ToLower())
                select x;
        }

        /// <summary>
        /// Opens the Fechas page; the push is not awaited.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Fechas());
        }

        private void listaStatus_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, so the handler returns early.
            var item = e.SelectedItem as EstatusEmpleado;
            if (item == null)
                return;

            //CONECCION A LA IMAGEN GRANDE
            // The URL is written back onto the item, so choosing the same entry again prefixes the
            // root a second time.
            item.ImagenUrl = rootImage + item.ImagenUrl;
            // The full-size photo page receives the combined address built on the line above.
            Navigation.PushAsync(new vistasFotosGrandes.FotoGrande(item.ImagenUrl));
        }
    }
}

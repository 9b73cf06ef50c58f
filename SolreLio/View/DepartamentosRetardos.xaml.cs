/*
 * Shows a list of department delay records and filters it by department name as the user types in
 * the search bar. The records come from the service when the page appears and again on every
 * search-text change. The button opens the date page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DepartamentosRetardos : ContentPage
    {

        Servicios.DepMasRetardosServicio _servicio = new Servicios.DepMasRetardosServicio();

        public DepartamentosRetardos()
        {
            BindingContext = this;
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            // Runs on every appearance, so returning from the date page reloads the list.
            var DatosDepartamento = await _servicio.DatosDepRetardos();
            totaldepaconretardos.ItemsSource = DatosDepartamento;

            base.OnAppearing();
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Fechas());
        }

        async void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Every keystroke fetches the full data again rather than reusing the loaded list.
            var datosDepartamentoRetardos = await _servicio.DatosDepRetardos();

            // Clearing the search restores the unfiltered list.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                totaldepaconretardos.ItemsSource = datosDepartamentoRetardos;

            }
            else
            {
                // Both sides are lowercased, so the match ignores case: "ven" matches "Ventas".
                totaldepaconretardos.ItemsSource = datosDepartamentoRetardos.Where(x => x.Departamento.Nombre.ToLower().Contains(e.NewTextValue.ToLower()));

            }
        }
    }
}

/*
 * Shows a list of checkers from InformacionChecadorServicio, sorted by estado, with a name search
 * and a button that opens Fechas. Both OnAppearing and every search text change fetch the list
 * again, and a null result pushes ServerNoActivo instead. ListCheca stays hidden behind the
 * activity indicator until a load succeeds.
 */
namespace SolreLio.View
{
    using Newtonsoft.Json;
    using SolreLio.Modelos;
    using SolreLio.Servicios;
    using SolreLio.vistasNoconexion;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleChecadores : ContentPage
    {
        InformacionChecadorServicio _servicio = new InformacionChecadorServicio();

        public DetalleChecadores()
        {
            // XAML bindings resolve against this page's own members.
            BindingContext = this;
            InitializeComponent();
        }

        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Each keystroke fetches the full list again instead of filtering a stored copy.
            List<Checadores> lista = await _servicio.TipoChecador();
            // A null list means the server could not be reached, as in OnAppearing.
            if (lista == null)
            {
                await Navigation.PushAsync(new ServerNoActivo());
                return;
            }
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Clearing the search restores the same estado order used in OnAppearing.
                lista = lista.OrderBy(o => o.estado).ToList();
                ListCheca.ItemsSource = lista;
            }
            else
            {
                // Case-insensitive substring match, so "ana" finds "Mariana"; the results are not
                // re-sorted.
                ListCheca.ItemsSource = lista.Where(x => x.nombre.ToLower().Contains(e.NewTextValue.ToLower()));
            }
        }

        protected override async void OnAppearing()
        {
            activityIndicator.IsVisible = true;
            List<Checadores> listado = await _servicio.TipoChecador();

            if (listado != null)
            {
                listado = listado.OrderBy(o => o.estado).ToList();
                activityIndicator.IsVisible = false;
                ListCheca.IsVisible = true;
                ListCheca.ItemsSource = listado;
            }
            else
            {
                // The indicator stays visible and the list stays hidden.
                await Navigation.PushAsync(new ServerNoActivo());
            }
            base.OnAppearing();
        }

        private void FechasChecadores(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new Fechas());
        }
    }
}

/*
 * Page with one button handler that pushes a new Menu page onto the navigation stack, keeping this
 * page underneath it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.vistasNoconexion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternet : ContentPage
    {
        public NoInternet()
        {
            InitializeComponent();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // PushAsync keeps this page on the stack, so navigating back returns here.
            await Navigation.PushAsync(new Menu());
        }
    }
}

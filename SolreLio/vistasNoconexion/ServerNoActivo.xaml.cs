using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.vistasNoconexion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerNoActivo : ContentPage
    {
        public ServerNoActivo()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Closes only when the device reports a connection; otherwise the tap does nothing and
            // this page stays shown.
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                // Esta es la forma de realizar la validación para destruir la página actual
                Navigation.PopAsync();
            }
        }
    }
}

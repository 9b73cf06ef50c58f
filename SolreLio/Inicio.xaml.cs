/*
 * A Xamarin.Forms start page that acts as a menu: each tap handler pushes a new instance of a
 * different page onto the navigation stack, and the hardware back button is consumed here.
 */
namespace SolreLio
{
    using System;
    using System.Reflection;
    using System.Diagnostics;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml.Diagnostics;
    using Xamarin.Forms.Xaml;


    
    public partial class Inicio : ContentPage
    {
        /// <summary>
        /// InitializeComponent builds the page from its XAML markup.
        /// </summary>
        public Inicio()
        => InitializeComponent();
        protected override void OnAppearing()
        {
            base.OnAppearing();     
        }
        void Handle_Tapped(object sender, System.EventArgs e)
        {
            // Each tap creates a fresh page, so repeated taps stack separate instances.
            Navigation.PushAsync(new View.InformacionAccesos());
        }

        void Handle_Tapped_1(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new PaginaInicio());
        }

        void Handle_Tapped_2(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new View.DetalleRetardoEmpleado());
        }

        /// <summary>
        /// Returning true marks the press as handled, so Android's default back action does not run
        /// for this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //Return false if you don't wish to use the Hardware back button
            return true;
        }

        void Handle_Tapped_3(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new View.DetalleChecadores());
        }

        void Handle_Tapped_4(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new View.DetalleEmpleados());
        }
    }
}

/*
 * Lets the user change the date range for the late-arrivals list, opened from the toolbar of
 * RetardosPorEmpleado. The constructor reads the start and end dates stored in Settings as
 * "dd-MM-yyyy" text into two pickers. The button writes the picked dates back in the same format
 * and returns to the previous page.
 */
using System;
using System.Globalization;
using SolreLio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    public partial class FechasRetardosEmpleado : ContentPage
    {
        public FechasRetardosEmpleado()
        {
            InitializeComponent();

            // ParseExact accepts only a two-digit day, a two-digit month and a four-digit year
            // with dashes, and throws otherwise. RetardosPorEmpleado stores both values in exactly
            // that pattern before this page can be opened.
            DateTime startDate = DateTime.ParseExact(Settings.FechaInicioRetardo, "dd-MM-yyyy", CultureInfo.InvariantCulture);
            DateTime endDate = DateTime.ParseExact(Settings.FechaFinRetardo, "dd-MM-yyyy", CultureInfo.InvariantCulture);

            startDatePicker.Date = startDate;
            endDatePicker.Date = endDate;

            // Keeps the end date from going past the current moment. The start picker gets no
            // limit here.
            endDatePicker.MaximumDate = DateTime.Now;
        }

        void OnDateSelected(object sender, DateChangedEventArgs e)
        {
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            Settings.FechaInicioRetardo = startDatePicker.Date.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            Settings.FechaFinRetardo = endDatePicker.Date.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);

            Navigation.PopAsync();
        }
    }
}

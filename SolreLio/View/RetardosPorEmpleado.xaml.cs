/*
 * Lists the employee's late arrivals, grouped by each record's Fecha text. The constructor stores
 * a 30-day window ending now in Settings. OnAppearing fetches the records from
 * RetardoporEmpleadoServicio, rewrites each entry's time, builds the grouped field, and switches
 * between the list and the empty-state views, or opens ServerNoActivo when the result is null. The
 * search bar filters grouped, the toolbar opens FechasRetardosEmpleado to edit the window, and
 * selecting an entry opens FotoGrande with its Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using SolreLio.Helpers;
using SolreLio.Modelos;
using SolreLio.Servicios;
using SolreLio.vistasFotosGrandes;
using SolreLio.vistasNoconexion;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    public partial class RetardosPorEmpleado : ContentPage
    {
        RetardoporEmpleadoServicio _servicioRetardosEmpleado = new RetardoporEmpleadoServicio();
        ObservableCollection<ListViewGroup> grouped = new ObservableCollection<ListViewGroup>();
        
        public RetardosPorEmpleado()
        {
            InitializeComponent();
            // Runs once per page instance, so a window edited on the date page survives returning
            // here. The invariant "dd-MM-yyyy" text is exactly what that page parses.
            DateTime inicio = DateTime.Now.AddDays(-30);
            Settings.FechaInicioRetardo = inicio.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            Settings.FechaFinRetardo = DateTime.Now.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs on every appearance, including after returning from the date or photo pages, so the
        /// data is fetched again each time.
        /// </summary>
        protected override async void OnAppearing()
        {
            activityIndicator.IsVisible = true;

            var AsistenciasRetardos = await _servicioRetardosEmpleado.AsistenciasTardesEmpleado();
            if (AsistenciasRetardos != null)
            {
                if (AsistenciasRetardos.Any())
                {
                    // Rewrites each entry's Fecha in place before grouping. Text that
                    // DateTime.Parse can't read throws here, and the list isn't built.
                    AsistenciasRetardos.ForEach(e => e.Asistencias.ForEach(r => r.Fecha = FechaBien(r.Fecha)));
                    // A fresh collection replaces the old one, so repeated appearances don't
                    // duplicate groups.
                    grouped = new ObservableCollection<ListViewGroup>();
                    foreach (var asistencia in AsistenciasRetardos)
                    {
                        var groupitem = new ListViewGroup
                        {
                            LongName = asistencia.Fecha,
                            ShortName = asistencia.Fecha,
                        };
                        foreach (var entrada in asistencia.Asistencias)
                        {
                            groupitem.Add(entrada);
                        }
                        grouped.Add(groupitem);
                    }

                    activityIndicator.IsVisible = false;
                    ListRetardos.IsVisible = true;
                    buscador.IsVisible = true;
                    bgNoAccesos.IsVisible = false;
                    NoAccesosLabel.IsVisible = false;

                    ListRetardos.ItemsSource = grouped;
                }
                else
                {
                    // An empty result hides the list and shows the empty-state background and
                    // label. The search bar's visibility isn't changed.
                    ListRetardos.IsVisible = false;
                    activityIndicator.IsVisible = false;
                    bgNoAccesos.IsVisible = true;
                    NoAccesosLabel.IsVisible = true;
                }
            }
            else
            {
                // A null result is treated as the server being unreachable.
                await Navigation.PushAsync(new ServerNoActivo());
            }
            base.OnAppearing();
        }

        string FechaBien(string fecha)
        {
            // German culture reads numeric dates day first, then month.
            var provider = new CultureInfo("de-DE");
            DateTime fechaFormato = DateTime.Parse(fecha, provider);
            Console.WriteLine(fechaFormato.ToString());
            // "hh" is a 12-hour clock and "tt" takes the AM/PM designator from the current
            // culture. A time of 20:15:00 gives "08:15:00 PM" where that designator is "PM".
            return fechaFormato.ToString("hh:mm:ss tt");
        }

        async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            await _servicioRetardosEmpleado.AsistenciasTardesEmpleado();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // An empty search restores the full grouped list from the last load.
                ListRetardos.ItemsSource = grouped;
            }
            else
            {
                var filtrados = new ObservableCollection<ListViewGroup>();
                foreach (var group in grouped)
                {
                    var grupoFiltrado = new ListViewGroup
                    {
                        LongName = group.LongName,
                        ShortName = group.ShortName
                    };
                    foreach (var asistencia in group)
                    {
                        // The test is on the group's name, not on the entry. A group therefore
                        // keeps all of its entries or none of them. ToLower on both sides makes
                        // the match case-insensitive.
                        if (group.LongName.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            grupoFiltrado.Add(asistencia);
                        }
                    }
                    // Groups with no match are left out entirely.
                    if (grupoFiltrado.Count != 0)
                    {
                        filtrados.Add(grupoFiltrado);
                    }
                }
                ListRetardos.ItemsSource = filtrados;
            }
        }

        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Settings already holds valid dates from this page's constructor, so the date page
            // can parse them.
            Navigation.PushAsync(new FechasRetardosEmpleado());
        }

        void ListRetardos_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Asistencia asistencia = (Asistencia)e.SelectedItem;
            // A cleared selection is reported as null; nothing to open then.
            if (asistencia == null)
                return;
            Navigation.PushAsync(new FotoGrande(asistencia.Id));
        }
    }
}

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
            DateTime yesterdayDate = DateTime.Now.AddDays(-30);
            DateTime now = DateTime.Now;
            Settings.FechaInicioRetardo = yesterdayDate.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            Settings.FechaFinRetardo = now.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
        }

        protected override async void OnAppearing()
        {
            activityIndicator.IsVisible = true;

            var AsistenciasRetardos = await _servicioRetardosEmpleado.AsistenciasTardesEmpleado();
            if (AsistenciasRetardos != null)
            {
                if (AsistenciasRetardos.Any())
                {
                    AsistenciasRetardos.ForEach(e => e.Asistencias.ForEach(r => r.Fecha = FechaBien(r.Fecha)));
                    var asistencias = new List<AsistenciaRetardo>(AsistenciasRetardos);
                    grouped = new ObservableCollection<ListViewGroup>();
                    foreach (var asistencia in asistencias)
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
                    ListRetardos.IsVisible = false;
                    activityIndicator.IsVisible = false;
                    bgNoAccesos.IsVisible = true;
                    NoAccesosLabel.IsVisible = true;
                }
            }
            else
            {
                await Navigation.PushAsync(new ServerNoActivo());
            }
            base.OnAppearing();
        }

        string FechaBien(string fecha)
        {
            var provider = new CultureInfo("de-DE");
            DateTime Fecha = DateTime.Parse(fecha, provider);
            Console.WriteLine(Fecha.ToString());
            return Fecha.ToString("hh:mm:ss tt");
        }

        async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            await _servicioRetardosEmpleado.AsistenciasTardesEmpleado();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                ListRetardos.ItemsSource = grouped;
            }
            else
            {
                var groupedCopy = new ObservableCollection<ListViewGroup>();
                foreach (var group in grouped)
                {
                    var groupC = new ListViewGroup
                    {
                        LongName = group.LongName,
                        ShortName = group.ShortName
                    };
                    foreach (var data in group)
                    {
                        if (@group.LongName.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            groupC.Add(data);
                        }
                    }
                    if (groupC.Count != 0)
                    {
                        groupedCopy.Add(groupC);
                    }
                }
                ListRetardos.ItemsSource = groupedCopy;
            }
        }

        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FechasRetardosEmpleado());
        }

        void ListRetardos_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Asistencia Info = (Asistencia)e.SelectedItem;
            // A cleared selection is reported as null; nothing to open then.
            if (Info == null)
                return;
            Navigation.PushAsync(new FotoGrande(Info.Id));
        }
    }
}

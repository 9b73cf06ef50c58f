using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using SolreLio.Modelos;
using SolreLio.Servicios;
using SolreLio.vistasFotosGrandes;
using SolreLio.vistasNoconexion;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleRetardoEmpleado : ContentPage
    {
        AsistenciaTardiasServicio _servicioTardia = new AsistenciaTardiasServicio();
        private ObservableCollection<ListViewGroup> grouped = new ObservableCollection<ListViewGroup>();

        public DetalleRetardoEmpleado()
        {
            BindingContext = this;

            InitializeComponent();
        }

        //Esto es para ordenar la fecha y hora de manera más entendible
        private String FechaBien(String fecha)
        {
            // The service sends dates in German day.month.year, 24-hour form. Parsing must use
            // that culture, not the device one.
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime dt = DateTime.Parse(fecha, provider);
            Console.WriteLine(dt.ToString());
            // Only the time is kept, in 12-hour form with the current culture's AM/PM marker. For
            // example, "05.03.2019 14:07:09" becomes "02:07:09 PM". The date is dropped because
            // the group header already shows it.
            return dt.ToString("hh:mm:ss tt");
        }

        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            await _servicioTardia.AsistenciasTardes();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Clearing the text restores the full grouped list without reloading.
                ListRetardos.ItemsSource = grouped;
            }
            else
            {
                var filtrados = new ObservableCollection<ListViewGroup>();
                foreach (ListViewGroup group in grouped)
                {
                    // The date names are copied so that the filtered groups keep their date
                    // headers.
                    var grupoFiltrado = new ListViewGroup { LongName = group.LongName, ShortName = group.ShortName };
                    foreach (var item in group)
                    {
                        // Lowercasing both sides makes the name match a case-insensitive substring
                        // search.
                        if (item.NombreCompleto.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            grupoFiltrado.Add(item);
                        }
                    }
                    // Dates with no matching employee are left out, so no empty headers appear.
                    if (grupoFiltrado.Count != 0)
                    {
                        filtrados.Add(grupoFiltrado);
                    }
                }
                ListRetardos.ItemsSource = filtrados;

            }
        }

        protected async override void OnAppearing()
        {

            activityIndicator.IsVisible = true;  //Aparece la vista de actividad de carga
            List<AsistenciaRetardo> AsistenciasTardes = await _servicioTardia.AsistenciasTardes(); //llama al servicio de retardos


            if (AsistenciasTardes != null)
            {
                // An empty answer means no late arrivals that day, so the empty-state image and
                // message are shown instead of the list.
                if (AsistenciasTardes.Any())
                {
                    AsistenciasTardes.ForEach((e) =>
                    {
                        e.Asistencias.ForEach((r) =>
                        {
                            // This overwrites Fecha on each record, so the "Entrada real" cell
                            // shows only the formatted time.
                            r.Fecha = FechaBien(r.Fecha);
                        });
                    });
                    
                    //Prepara el ObservableCollection para el ListView a detalle de la empleada
                    grouped = new ObservableCollection<ListViewGroup>();

                    //Crea una variable para manejar cada item necesario dentro de las CellView de la ListView
                    foreach (var item in AsistenciasTardes)
                    {
                        // Each date becomes one group. The header template binds LongName, so both
                        // names carry the date.
                        var group = new ListViewGroup { LongName = item.Fecha, ShortName = item.Fecha };
                        foreach (var asistencia in item.Asistencias)
                        {
                            group.Add(asistencia);
                        }
                        grouped.Add(group);
                    }

                   
                    activityIndicator.IsVisible = false; // Quita la vista de carga
                    ListRetardos.IsVisible = true; // Visibidad del ListView
                    buscador.IsVisible = true;     // Visibidad del SearchBar
                    bgNoAccesos.IsVisible = false; // Visibidad de la imagen No accesos
                    NoAccesosLabel.IsVisible = false; // Visibidad del texto No hay accesos
                    ListRetardos.ItemsSource = grouped; //Asigna en el ListView el ObsevanbleCollection con datos nuevos
                }
                else
                {
                    ListRetardos.IsVisible = false; // Visibidad del ListView
                    activityIndicator.IsVisible = false; // Visibidad de la vista de carga
                    bgNoAccesos.IsVisible = true; // Visibidad de la imagen No accesos
                    NoAccesosLabel.IsVisible = true; // Visibidad del mensaje No accesos
                }


            }
            else
            {
                // A null answer is taken as the server being unreachable, so the no-connection
                // page opens.
                await Navigation.PushAsync(new ServerNoActivo());
            }

            base.OnAppearing();
        }


        //Llama al calendario de la ListView
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Fechas());
        }

        private void ListRetardos_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as Asistencia;
            // The same Id that the cell binds as its image source selects the large photo.
            Navigation.PushAsync(new FotoGrande(item.Id));
        }
    }
}

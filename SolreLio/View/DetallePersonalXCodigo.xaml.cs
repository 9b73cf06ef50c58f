/*
 * Shows manual attendance check records fetched from AsistenciaChecadaManualServicio, grouped by
 * date in the Xcodigo list with a name search. OnAppearing does the loading: it turns each
 * record's Id and EmpleadoId into image URLs, replaces TipoAcceso names with display text and
 * Fecha with a time string, then builds the groups. A null result opens ServerNoActivo, and an
 * empty list shows the no-access message instead. The grouped field keeps the full data, and the
 * search handler builds filtered copies from it without changing it.
 */
using SolreLio.Modelos;
using SolreLio.Servicios;
using SolreLio.vistasNoconexion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DetallePersonalXCodigo : ContentPage
    {
        /// <summary>
        /// Full, unfiltered groups, which the search handler shows again when the text is cleared.
        /// They stay empty until OnAppearing gets a non-empty list.
        /// </summary>
        private ObservableCollection<ListViewGroup> grouped = new ObservableCollection<ListViewGroup>();
        private AsistenciaChecadaManualServicio _servicioChecadaManual = new AsistenciaChecadaManualServicio();
        private string rootImageEmpleado = "http://media-server.example:8080/ALBEVO/empleado/getImage/";
        private string rootImage = "http://media-server.example:8080/ALBEVO/asistencia/getImage/";
        public DetallePersonalXCodigo ()
		{
            // Set before InitializeComponent so the XAML bindings resolve against this page.
            this.BindingContext = this;
			InitializeComponent ();
        }

        /// <summary>
        /// Only "SalidaComer" and "EntradaComer" get new labels. Any other name comes back
        /// unchanged.
        /// </summary>
        private string FormatCadena(string name)
        {
            string cadena = "";
            switch (name)
            {
                case "SalidaComer":
                    cadena = "Salida a Comer";
                    Console.WriteLine("Case 1" + cadena);
                    break;
                case "EntradaComer":
                    cadena = "Entrada de Comer";
                    Console.WriteLine("Case 1");
                    break;
                default:
                    cadena = name;
                    break;
            }
            return cadena;
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty text shows the full grouped collection again.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                Xcodigo.ItemsSource = grouped;
            }
            else
            {
                ObservableCollection<ListViewGroup> filtrados = new ObservableCollection<ListViewGroup>();
                foreach (ListViewGroup group in grouped)
                {
                    ListViewGroup grupoFiltrado = new ListViewGroup();
                    grupoFiltrado.LongName = group.LongName;
                    grupoFiltrado.ShortName = group.ShortName;
                    foreach (Asistencia asistencia in group)
                    {
                        // Case-insensitive substring match on the full name, so "ana" matches
                        // "Mariana".
                        if (asistencia.NombreCompleto.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            grupoFiltrado.Add(asistencia);
                        }
                    }
                    // Groups with no matching records are left out, so no empty date headers
                    // appear.
                    if(grupoFiltrado.Count != 0)
                    {
                        filtrados.Add(grupoFiltrado);
                    }
                }
                Xcodigo.ItemsSource = filtrados;
            }
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Fechas());
        }

        private string EnviarHora(string fecha)
        {
            // Parses with German culture rules, so day comes before month: "05.03.2021 14:30:00"
            // is read as 5 March. Text that does not parse makes DateTime.Parse throw a
            // FormatException.
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime dateTime = DateTime.Parse(fecha, provider);
            System.Console.WriteLine(dateTime.ToString());
            // Keeps only a 12-hour time with the current culture's AM/PM designator, so 14:30:00
            // becomes "02:30:00" plus the PM designator.
            return dateTime.ToString("hh:mm:ss tt");
        }

        protected override async void OnAppearing()
        {
            activityIndicator.IsVisible = true;
            // A null result from the service is treated differently from an empty list.
            List<DatosAccesos> list = await _servicioChecadaManual.ChecadaManual();
            if (list != null)
            {
                if (list.Any())
                {
                    list.ForEach(delegate (DatosAccesos grupo)
                    {
                        grupo.Asistencias.ForEach(delegate (Asistencia asistencia)
                        {
                            // Id is replaced in place with a URL. For Id 42 it becomes rootImage +
                            // "42?width=360&heigth=200".
                            asistencia.Id = rootImage + asistencia.Id + "?width=360&heigth=200";
                        });
                    });
                    list.ForEach(delegate (DatosAccesos grupo)
                    {
                        grupo.Asistencias.ForEach(delegate (Asistencia asistencia)
                        {
                            asistencia.EmpleadoId = rootImageEmpleado + asistencia.EmpleadoId + "?width=360&heigth=200";
                        });
                    });
                    //Formats
                    list.ForEach(delegate (DatosAccesos e)
                    {
                        e.Asistencias.ForEach(delegate (Asistencia r)
                        {
                            r.TipoAcceso.CadenaSeparada = FormatCadena(r.TipoAcceso.name);
                        });
                    });
                    list.ForEach(delegate (DatosAccesos e)
                    {
                        e.Asistencias.ForEach(delegate (Asistencia r)
                        {
                            // After this, each record's Fecha holds only a time, so the date
                            // header for a group comes from the DatosAccesos Fecha.
                            r.Fecha = EnviarHora(r.Fecha);
                        });
                    });

                    //LISTVIEW
                    grouped = new ObservableCollection<ListViewGroup>();
                    // grouped was rebuilt just above, so showing the page again does not add
                    // duplicate groups. Each DatosAccesos becomes one group that uses its Fecha
                    // for both names.
                    foreach (DatosAccesos accesos in list){
                        ListViewGroup grupo = new ListViewGroup { LongName = accesos.Fecha, ShortName = accesos.Fecha };
                        foreach (Asistencia asistencia in accesos.Asistencias){
                            grupo.Add(asistencia);
                        }
                        grouped.Add(grupo);
                    }
                    activityIndicator.IsVisible = false;
                    busca.IsVisible = true;
                    Xcodigo.IsVisible = true;
                    Xcodigo.ItemsSource = grouped;
                    bgNoAccesos2.IsVisible = false;
                    NoAccesosLabel2.IsVisible = false;
                }
                else
                {
                    activityIndicator.IsVisible = false;
                    Xcodigo.IsVisible = false;
                    bgNoAccesos2.IsVisible = true;
                    NoAccesosLabel2.IsVisible = true;
                }
            }
            else
            {
                // A null list opens ServerNoActivo, and the list controls stay as they were.
                await Navigation.PushAsync(new ServerNoActivo());
            }
            base.OnAppearing();
        }

        void Xcodigo_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // The cast expects every list item to be an Asistencia, as built in OnAppearing. The
            // photo and image URL values are passed to VistaImagen.
            Asistencia item = (Asistencia)e.SelectedItem;
            Navigation.PushAsync(new VistaImagen(item.fotoregistro, item.IdImageUrl));
        }
	}
}

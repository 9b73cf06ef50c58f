/*
 * Code-behind for a three-tab page that lists access records for employees, visitors and
 * contractors, each grouped under a date header. OnAppearing loads the three lists one after
 * another from their services: employee records get their time, access-type label and image
 * address rewritten first, while visitor and contractor groups are shown as they arrive. The built
 * collections (grouped, groupedVisitantes, groupedContratistas) stay in fields, and the search
 * bars and the access-type filter work only on those in-memory copies. Tapping or selecting a row
 * opens a detail or large-photo page through the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SolreLio.Helpers;
using SolreLio.Interfaces;
using SolreLio.Modelos;
using SolreLio.Servicios;
using SolreLio.vistasFotosGrandes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    public partial class InformacionAcceso : TabbedPage
    {
        /// <summary>
        /// One service per tab: employees here, then visitors and contractors below, each fetched
        /// on its own in OnAppearing.
        /// </summary>
        private DatosEmpleadoServicio _servicio = new DatosEmpleadoServicio();
        private DatosVisitantesServicio _servicioVisi = new DatosVisitantesServicio();
        private DatosContratistasServicio _servicioContratis = new DatosContratistasServicio();
        // Empty until a load gives records, so searching or filtering an empty tab finds nothing.
        ObservableCollection<ListViewGroup> grouped = new ObservableCollection<ListViewGroup>();
        /// <summary>
        /// Visitor groups last loaded by OnAppearing; SearchBar_Visitantes filters from this and
        /// restores it when the text is cleared.
        /// </summary>
        ObservableCollection<ListViweAsitencia> groupedVisitantes = new ObservableCollection<ListViweAsitencia>();
        /// <summary>
        /// Contractor groups last loaded by OnAppearing; SearchBar_Contratista filters from this in
        /// the same way.
        /// </summary>
        ObservableCollection<ListViweContratistas> groupedContratistas = new ObservableCollection<ListViweContratistas>();
        /// <summary>
        /// Both of these are reassigned to fresh empty lists each time Handle_Activated runs.
        /// </summary>
        List<ListViewGroup> accesos;
        List<Asistencia> acce;
        /// <summary>
        /// Base address for employee photos; each record's image id is appended to it, followed by
        /// a size query string.
        /// </summary>
        string rootImage = "http://server.example:8080/ALBEVO/asistencia/getImage/";




        public InformacionAcceso()
        {

            // Set before InitializeComponent so the XAML bindings resolve against this page's own
            // members.
            BindingContext = this;
            InitializeComponent();
        }

        /// <summary>
        /// Pull-to-refresh for the employee tab: it repeats OnAppearing's employee steps and
        /// replaces grouped, leaving the visitor and contractor tabs untouched.
        /// </summary>
        async void Handle_Refreshing(object sender, System.EventArgs e)
        {
            VerListaEmpleado.IsRefreshing = true;
            List<DatosAccesos> ds = await _servicio.ObtenerDatosEmpleado();
            // A null list means the server could not be reached, as in OnAppearing.
            if (ds == null)
            {
                // The spinner must be stopped here as well, or it keeps running on the list after
                // the push.
                VerListaEmpleado.IsRefreshing = false;
                await Navigation.PushAsync(new SolreLio.vistasNoconexion.ServerNoActivo());
                return;
            }
            // The rewrites run on freshly fetched objects, so the image prefix below is added
            // exactly once per record.
            ds.ForEach(s => s.Asistencias.ForEach(r => r.Fecha = FechaBien(r.Fecha))); //Recorrido para cambiar formato de fecha
            ds.ForEach(s => s.Asistencias.ForEach(r => r.TipoAcceso.CadenaSeparada = FormatoCadena(r.TipoAcceso.name)));//Recorrido para cambiar nombre de tipo de acceso

            ds.ForEach(imagen => imagen.Asistencias.ForEach(asistencia =>
            {
                asistencia.IdImageUrl = rootImage + asistencia.IdImageUrl + "?width=360&heigth=200";
            }));
          
            List<DatosAccesos> details = new List<DatosAccesos>(ds);

            // A new collection rather than a cleared one, so searches and filters pick up the
            // refreshed data from the field.
            grouped = new ObservableCollection<ListViewGroup>();

            foreach (var detail in details)
            {
                
                // Both header names use the same date string from the service.
                ListViewGroup lvg = new ListViewGroup
                {
                    LongName = detail.Fecha,
                    ShortName = detail.Fecha
                };
        
                foreach (var as1 in detail.Asistencias)
                {
                    lvg.Add(as1);
                }
              
                grouped.Add(lvg);
            }

            VerListaEmpleado.ItemsSource = grouped;
            // Unlike OnAppearing, this leaves the empty-state image and label as they were, even
            // when the refreshed list has no groups.
            VerListaEmpleado.IsRefreshing = false;

        }

        /// <summary>
        /// Parses a date-time string with German rules (day.month.year) and keeps only the 12-hour
        /// time; with an English current culture, "13.05.2020 14:30:00" becomes "02:30:00 PM". A
        /// string that cannot be parsed makes DateTime.Parse throw.
        /// </summary>
        private string FechaBien(string fecha)
        {
            System.Globalization.CultureInfo yourCultureInfo = new System.Globalization.CultureInfo("de-DE");
            var date = DateTime.Parse(fecha, yourCultureInfo);
            Console.WriteLine(date.ToString());

            // The date part is dropped because the group header already shows it.
            return date.ToString("hh:mm:ss tt");
        }

        /// <summary>
        /// Loads employees first; only if that call returns a list does it go on to visitors and
        /// then contractors. Each tab hides its own activity indicator once its data is known, so a
        /// tab whose load never runs keeps its indicator visible.
        /// </summary>
        protected override async void OnAppearing()
        {
            activityIndicator.IsVisible = true;
            activityIndicator2.IsVisible = true;
            activityIndicator3.IsVisible = true;
            List<DatosAccesos> datosAccesos = await _servicio.ObtenerDatosEmpleado();
            if (datosAccesos != null)
            {
                // An empty but non-null list shows the "no accesses" image and label instead of
                // the list.
                if (datosAccesos.Any())
                {
                    // Same employee rewrites as Handle_Refreshing: time only, readable access-type
                    // label, full photo address.
                    datosAccesos.ForEach(e => e.Asistencias.ForEach(r => r.Fecha = FechaBien(r.Fecha))); //Recorrido para cambiar formato de fecha
                    datosAccesos.ForEach(e => e.Asistencias.ForEach(r => r.TipoAcceso.CadenaSeparada = FormatoCadena(r.TipoAcceso.name)));//Recorrido para cambiar nombre de tipo de acceso
                    datosAccesos.ForEach(imagen => imagen.Asistencias.ForEach(asistencia =>
                    {
                        asistencia.IdImageUrl = rootImage + asistencia.IdImageUrl + "?width=360&heigth=200";
                    }));

                    List<DatosAccesos> details = new List<DatosAccesos>(datosAccesos);
                    grouped = new ObservableCollection<ListViewGroup>();
                    foreach (var detail in details)
                    {

                        ListViewGroup lvg = new ListViewGroup
                        {
                            LongName = detail.Fecha,
                            ShortName = detail.Fecha
                        };

                        foreach (var as1 in detail.Asistencias)
                        {
                            lvg.Add(as1);

                        }
                        grouped.Add(lvg);
                    }
                    activityIndicator.IsVisible = false;
                    VerListaEmpleado.ItemsSource = grouped;
                    VerListaEmpleado.IsVisible = true;
                    // The groups already hold the Asistencia objects, so clearing the fetched list
                    // does not empty what is displayed.
                    datosAccesos.Clear();
                    bgNoAccesos.IsVisible = false;
                    NoAccesosLabel.IsVisible = false;
                   
                }
                else
                {
                    activityIndicator.IsVisible = false;
                    bgNoAccesos.IsVisible = true;
                    NoAccesosLabel.IsVisible = true;
                    VerListaEmpleado.IsVisible = false;

                }

                // Visitor records are grouped without reformatting; the date and image fields are
                // shown as the service returns them.
                List<DatosVisitantesGrupo> datosVisitantes = await _servicioVisi.ObtenerDatosVisitantes();
                if (datosVisitantes != null)
                {
                    if (datosVisitantes.Any())
                    {
                        List<DatosVisitantesGrupo> detailsVisi = new List<DatosVisitantesGrupo>(datosVisitantes);
                        groupedVisitantes = new ObservableCollection<ListViweAsitencia>();
                        foreach (var detail in detailsVisi)
                        {

                            ListViweAsitencia lvg = new ListViweAsitencia
                            {
                                FechaVisitante = detail.Fecha,
                                FechaShortVisi = detail.Fecha
                            };

                            foreach (var dv in detail.Asistencias)
                            {
                                lvg.Add(dv);

                            }
                            groupedVisitantes.Add(lvg);
                        }
                        activityIndicator2.IsVisible = false;
                        VerLista.IsVisible = true;
                        VerLista.ItemsSource = groupedVisitantes;
                        bgNoAccesos2.IsVisible = false;
                        NoAccesosLabel2.IsVisible = false;
                    }
                    else
                    {
                        activityIndicator2.IsVisible = false;
                        VerLista.IsVisible = false;
                        bgNoAccesos2.IsVisible = true;
                        NoAccesosLabel2.IsVisible = true;
                    }

                }
                else
                {
                    // A null visitor list sends the user to the start page, but the contractor
                    // load below still runs.
                    await Navigation.PushAsync(new PaginaInicio());
                }

                // Contractor records follow the same pattern as visitors, with their own
                // indicator, list and empty-state views.
                List<DatosContratistaGrupo> datosContratista = await _servicioContratis.DatosContratistasFinal();
                if (datosContratista != null)
                {
                    if (datosContratista.Any())
                    {
                        List<DatosContratistaGrupo> detailsContratisa = new List<DatosContratistaGrupo>(datosContratista);
                        groupedContratistas = new ObservableCollection<ListViweContratistas>();
                        foreach (var detail in detailsContratisa)
                        {
                            ListViweContratistas lvg = new ListViweContratistas
                            {
                                FechaContratistas = detail.Fecha,
                                FechaShorContra = detail.Fecha
                            };

                            foreach (var dv in detail.Asistencias)
                            {
                                lvg.Add(dv);

                            }
                            groupedContratistas.Add(lvg);
                        }
                        activityIndicator3.IsVisible = false;
                        VerListaContratis.IsVisible = true;
                        VerListaContratis.ItemsSource = groupedContratistas;
                        bgNoAccesos3.IsVisible = false;
                        NoAccesosLabel3.IsVisible = false;
                    }
                    else
                    {

                        activityIndicator3.IsVisible = false;
                        VerListaContratis.IsVisible = false;
                        bgNoAccesos3.IsVisible = true;
                        NoAccesosLabel3.IsVisible = true;
                    }

                }
                else if (datosVisitantes != null)
                {
                    // Only when the visitor branch above has not pushed the start page already.
                    await Navigation.PushAsync(new PaginaInicio());
                }
            }
            else
            {
                // A null employee list means no connection; the visitor and contractor loads are
                // skipped entirely.
                await Navigation.PushAsync(new SolreLio.vistasNoconexion.ServerNoActivo());
            }
            // Called only after every awaited load has finished or been skipped.
            base.OnAppearing();
        }

        /// <summary>
        /// Turns the four meal and in-shift access names into readable Spanish text, e.g.
        /// "SalidaComer" becomes "Salida a comer". Any other name, and null, is returned unchanged.
        /// Handle_Activated compares its choices against this result, so an option matches only a
        /// mapped label or an exact raw name.
        /// </summary>
        private string FormatoCadena(string tipoAcceso)
        {
            string aux = "";
            switch (tipoAcceso)
            {
               
                case "SalidaComer":
                    aux = "Salida a comer";
                    Console.WriteLine("Case 1" + aux);
                    break;
                case "EntradaComer":
                    aux = "Entrada de comer";
                    break;
                case "SalidaEnTurno":
                    aux = "Salida en turno";
                    break;
                case "EntradaEnTurno":
                    aux = "Entrada en turno";
                    break;
                default:
                    aux = tipoAcceso;
                    break;
            }
            return aux;
        }

        /// <summary>
        /// Filters the employee tab by name, case-insensitively and by substring, over the
        /// in-memory grouped collection. The awaited fetch above does not change what is shown.
        /// </summary>
        private async void SearchBar_Empleados(object sender, TextChangedEventArgs e)
        {
            var fullCatego = await _servicio.ObtenerDatosEmpleado();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Empty text restores the full collection itself, not a copy.
                VerListaEmpleado.ItemsSource = grouped;
            }
            else
            {
                
                var copiaFiltrada = new ObservableCollection<ListViewGroup>();
         
                foreach (var group in grouped)
                {
                    // Groups are rebuilt rather than edited, so grouped keeps every record for the
                    // next keystroke.
                    var groupDetail = new ListViewGroup
                    {
                        LongName = group.LongName,
                        ShortName = group.ShortName,

                    };
                
                    foreach (var item in group)
                    {
       
                        // Searching "ana" keeps "Ana López" and "Mariana Ruiz"; any record whose
                        // NombreCompleto is null would throw here.
                        if (item.NombreCompleto.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            groupDetail.Add(item);
                        }
                        
                    }
                    
                    // Dates with no matching employee are dropped, so no empty headers are shown.
                    if (groupDetail.Count != 0)
                    {

                        copiaFiltrada.Add(groupDetail);
                    }
                }

                VerListaEmpleado.ItemsSource = copiaFiltrada;
            }

        }


        /// <summary>
        /// Same name filter as SearchBar_Empleados, applied to the visitor groups and their nombre
        /// field.
        /// </summary>
        private async void SearchBar_Visitantes(object sender, TextChangedEventArgs e)
        {
            var fullCatego = await _servicioVisi.ObtenerDatosVisitantes();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                VerLista.ItemsSource = groupedVisitantes;
            }
            else
            {

                var copiaFiltrada = new ObservableCollection<ListViweAsitencia>();

                foreach (var group in groupedVisitantes)
                {
                    var groupDetail = new ListViweAsitencia
                    {
                        FechaVisitante = group.FechaVisitante,
                        FechaShortVisi = group.FechaShortVisi,

                    };

                    foreach (var item in group)
                    {

                        if (item.nombre.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            groupDetail.Add(item);
                        }

                    }
                    
                    if (groupDetail.Count != 0)
                    {

                        copiaFiltrada.Add(groupDetail);
                    }
                }

                VerLista.ItemsSource = copiaFiltrada;
            }

        }


        /// <summary>
        /// Same name filter again, applied to the contractor groups.
        /// </summary>
        private async void SearchBar_Contratista(object sender, TextChangedEventArgs e)
        {
            var fullCatego = await _servicioContratis.DatosContratistasFinal();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                VerListaContratis.ItemsSource = groupedContratistas;
            }
            else
            {

                var copiaFiltrada = new ObservableCollection<ListViweContratistas>();

                foreach (var group in groupedContratistas)
                {
                    var groupDetail = new ListViweContratistas
                    {
                        FechaContratistas = group.FechaContratistas,
                        FechaShorContra = group.FechaShorContra,

                    };

                    foreach (var item in group)
                    {

                        if (item.nombre.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            groupDetail.Add(item);
                        }

                    }
                   
                    if (groupDetail.Count != 0)
                    {

                        copiaFiltrada.Add(groupDetail);
                    }
                }

                VerListaContratis.ItemsSource = copiaFiltrada;
            }

        }

       

        /// <summary>
        /// Empties grouped before opening the date page; when grouped is the list's current source,
        /// the employee list empties with it, and searches find nothing until the next load.
        /// </summary>
        void ToolbarItem_Clicked(object sender, System.EventArgs e)
        {
            if (grouped == null)
            {
                Navigation.PushAsync(new Fechas());
            }
            else
            {
                grouped.Clear();
                Navigation.PushAsync(new Fechas());
            }
        }
        void Verfoto_Empleado(object sender, SelectedItemChangedEventArgs e)
        {
            // The selected employee's id is stored in Settings before the detail page opens, so
            // later code can read it from there.
            Settings.IdEmpleado = string.Empty;
            Asistencia i = (Asistencia)e.SelectedItem;
            Settings.IdEmpleado = i.EmpleadoId;
            
                Navigation.PushAsync(new InformacionDetallada_Empleado(i.NombreCompleto, i.EmpleadoId));
        }
        /// <summary>
        /// Selecting a visitor opens its photo full size, using the record's image id.
        /// </summary>
        void VerLista_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            DatosVisitantes i = (DatosVisitantes)e.SelectedItem;
            Navigation.PushAsync(new FotoGrande(i.idImagen));
        }
        void VerListaContratis_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            DatosContratistas i = (DatosContratistas)e.SelectedItem;
            Navigation.PushAsync(new FotoGrande(i.idImagen));
        }

       

        private async void Handle_Activated(object sender, EventArgs e)
        {
            var toolbarItem = (ToolbarItem)sender;
            var action = await DisplayActionSheet("seleccione", "cancelar", null, "Todos", "Entrada", "Salida", "Salida a comer", "Entrada de comer", "Salida en turno", "Entrada en turno");
            System.Console.WriteLine("Action: " + action);
            accesos = new List<ListViewGroup>();

            acce = new List<Asistencia>();

            ObservableCollection<ListViewGroup> asistenciasAgrupadas = new ObservableCollection<ListViewGroup>();
            if(action != "Todos" && action != "cancelar"&&action!=null)
            {
             // First keeps only dates that have at least one record of the chosen type.
             asistenciasAgrupadas = 
                    new ObservableCollection<ListViewGroup>(grouped.Where(g => g.Any(n => action.Equals(n.TipoAcceso.CadenaSeparada))));

                for (int i = 0; i < asistenciasAgrupadas.Count; i++)
                {

                    ListViewGroup g = asistenciasAgrupadas[i];
                    // Then each kept group is rebuilt with only the matching records; for example,
                    // a date with three records, one of them "Salida a comer", becomes a group
                    // with just that one when "Salida a comer" is chosen.
                    var groupDetailFilter = new List<Asistencia>(g.Where(n => action.Equals(n.TipoAcceso.CadenaSeparada)).ToList());
                    // New group objects replace the copied ones, so the groups inside grouped are
                    // never changed and the filter can be changed or cleared later.
                    asistenciasAgrupadas[i] = new ListViewGroup
                    {
                        LongName = g.LongName,
                        ShortName = g.ShortName,
                    };
                    groupDetailFilter.ForEach(a => asistenciasAgrupadas[i].Add(a));
                }
            }
            else
            {
                asistenciasAgrupadas = grouped;
            }
            VerListaEmpleado.ItemsSource = asistenciasAgrupadas;
            

        }

        

        /// <summary>
        /// The tapped employee record comes in as the tap parameter and is passed to the
        /// large-photo page.
        /// </summary>
        void Handle_Tapped_1(object sender, TappedEventArgs e)
        {
            var item = (Asistencia)e.Parameter;
            var tapGestureRecognizer = (TapGestureRecognizer)((ImageButton)sender).GestureRecognizers[0];
            Navigation.PushAsync(new FotoGrande(item));
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Here the record is read from the CommandParameter of the image's first gesture
            // recognizer, so that recognizer must carry an Asistencia.
            Asistencia id = (Asistencia)((TapGestureRecognizer)((Image)sender).GestureRecognizers[0]).CommandParameter;
            Navigation.PushAsync(new FotoGrande(id));
            
        }
    }



}

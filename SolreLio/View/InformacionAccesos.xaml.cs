/*
 * Shows a tabbed page of access records for employees, visitors and contractors, each tab grouped
 * by date. A refresh fetches employee data, rewrites each record's time, access-type label and
 * image address, and rebuilds the cached `grouped` collection. The three search bars and the
 * access-type action sheet never change the cached collections. They build new, filtered group
 * objects from them and swap the list's ItemsSource, so clearing a search restores the full cached
 * view. Tapping a record opens either the employee detail page or a large photo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SolreLio.Modelos;
using SolreLio.Servicios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using SolreLio.vistasFotosGrandes;
using SolreLio.Helpers;

namespace SolreLio.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacionAccesos : TabbedPage
    {
        // Empty until a load gives records, so searching or filtering an empty tab finds nothing.
        private ObservableCollection<ListViewGroup> grouped = new ObservableCollection<ListViewGroup>();
        /// <summary>
        /// Visitor groups read by SearchBar_Visitantes; the contractor collection below plays the
        /// same role for its tab.
        /// </summary>
        private ObservableCollection<ListViweAsitencia> groupedVisitantes = new ObservableCollection<ListViweAsitencia>();
        private ObservableCollection<ListViweContratistas> groupedContratistas = new ObservableCollection<ListViweContratistas>();
        private DatosEmpleadoServicio _servicio = new DatosEmpleadoServicio();
        private DatosVisitantesServicio _servicioVisi = new DatosVisitantesServicio();
        private DatosContratistasServicio _servicioContratis = new DatosContratistasServicio();
        private List<ListViewGroup> accesos;
        private List<Asistencia> acce;

        /// <summary>
        /// Put in front of each record's raw image id during a refresh, followed by a width and
        /// height query string.
        /// </summary>
        private string rootImage = "http://server.example:8080/ALBEVO/asistencia/getImage/";

        public InformacionAccesos()
        {
            // BindingContext is set before InitializeComponent so the XAML's bindings resolve
            // against this page's own members.
            BindingContext = this;
            InitializeComponent();
            // Each tab's list gets its item and date-header templates here, in code rather than in
            // the XAML.
            VerListaEmpleado.ItemTemplate = new DataTemplate(CreateAccesoCell);
            VerListaEmpleado.GroupHeaderTemplate = PlantillaFecha();
            VerLista.ItemTemplate = CreateAccesoTemplate();
            VerLista.GroupHeaderTemplate = CreateFechaVisitanteTemplate();
            VerListaContratis.ItemTemplate = PlantillaAcceso;
            // A new PlantillaFechaContratista is made for each contractor group header, and each
            // one is given a reference to this page.
            VerListaContratis.GroupHeaderTemplate = new DataTemplate(() => new PlantillaFechaContratista { parentValues = new object[] { this } }.LoadDataTemplate());
        }

        private sealed partial class PlantillaFechaContratista
        {
            /// <summary>
            /// Holds the owning page, placed here by the constructor's header template.
            /// </summary>
            internal object[] parentValues;
        }

        private async void Handle_Refreshing(object sender, EventArgs e)
        {
            // Keeps the pull-to-refresh spinner showing while the fetch is awaited.
            VerListaEmpleado.IsRefreshing = true;
            List<DatosAccesos> ListaEmpleados = await _servicio.ObtenerDatosEmpleado();
            // A null list means the server could not be reached, as in OnAppearing.
            if (ListaEmpleados == null)
            {
                VerListaEmpleado.IsRefreshing = false;
                await Navigation.PushAsync(new vistasNoconexion.ServerNoActivo());
                return;
            }
            // The access-type label has to be set here because Handle_Activated compares against
            // CadenaSeparada, not the raw name.
            ListaEmpleados.ForEach(s => s.Asistencias.ForEach(r => r.Fecha = FechaBien(r.Fecha)));
            ListaEmpleados.ForEach(s => s.Asistencias.ForEach(r => r.TipoAcceso.CadenaSeparada = FormatoCadena(r.TipoAcceso.name)));
            // Each run of this line prefixes whatever IdImageUrl holds, so it must act only on
            // freshly fetched records. For example, an id "x" becomes the root prefix, then "x",
            // then the query string.
            ListaEmpleados.ForEach(imagen => imagen.Asistencias.ForEach(asistencia => asistencia.IdImageUrl = (rootImage + asistencia.IdImageUrl + "?width=360&heigth=200")));

            // A fresh collection replaces the old one, so repeated refreshes do not pile up
            // duplicate groups. Each group takes the record's date as both its long and short
            // name.
            grouped = new ObservableCollection<ListViewGroup>();
            foreach (DatosAccesos acceso in ListaEmpleados)
            {
                var g = new ListViewGroup { LongName = acceso.Fecha, ShortName = acceso.Fecha };

                foreach (Asistencia asistencia in acceso.Asistencias)
                {
                    g.Add(asistencia);
                }

                grouped.Add(g);
            }

            VerListaEmpleado.ItemsSource = grouped;
            VerListaEmpleado.IsRefreshing = false;
        }

        /// <summary>
        /// Parses the text in German order (day.month.year, 24-hour) and returns only the time of
        /// day in 12-hour form, with the current culture's AM/PM designator. For example,
        /// "05.03.2021 14:30:00" becomes "02:30:00" followed by the PM designator. Text that cannot
        /// be parsed throws FormatException, which ends the refresh early.
        /// </summary>
        private string FechaBien(string fecha)
        {
            CultureInfo cultura = new CultureInfo("de-DE");
            DateTime fechaFormato = DateTime.Parse(fecha, cultura);

            Console.WriteLine(fechaFormato.ToString());
            return fechaFormato.ToString("hh:mm:ss tt");
        }
        /// <summary>
        /// Turns the four compound names into readable Spanish labels. Any other name, such as
        /// "Entrada" or "Salida", is returned unchanged, and those values match the action-sheet
        /// options.
        /// </summary>
        private string FormatoCadena(string tipoAcceso)
        {
            string tipoAccesoString = "";
            switch (tipoAcceso)
            {
                case "SalidaComer":
                    tipoAccesoString = "Salida a comer";
                    Console.WriteLine("Case 1" + tipoAccesoString);
                    break;
                case "EntradaComer":
                    tipoAccesoString = "Entrada de comer";
                    break;
                case "SalidaEnTurno":
                    tipoAccesoString = "Salida en turno";
                    break;
                case "EntradaEnTurno":
                    tipoAccesoString = "Entrada en turno";
                    break;
                default:
                    tipoAccesoString = tipoAcceso;
                    break;
            }
            return tipoAccesoString;
        }

        /// <summary>
        /// The filter is a case-insensitive substring match on NombreCompleto, so "ana" matches
        /// "Mariana". Matching records are copied into new groups, groups left empty are dropped,
        /// and `grouped` itself is never altered.
        /// </summary>
        private async void SearchBar_Empleados(object sender, TextChangedEventArgs e)
        {
            await _servicio.ObtenerDatosEmpleado();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                VerListaEmpleado.ItemsSource = grouped;
            }
            else
            {
                ObservableCollection<ListViewGroup> listaEmpleados = new ObservableCollection<ListViewGroup>();
                // grouped holds what OnAppearing or a refresh last loaded.
                foreach (ListViewGroup grupo in grouped)
                {
                    var asisEmple = new ListViewGroup { LongName = grupo.LongName, ShortName = grupo.ShortName };
                    foreach (Asistencia empleado in grupo)
                    {
                        if (empleado.NombreCompleto.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            asisEmple.Add(empleado);
                        }
                    }
                    if (asisEmple.Count != 0)
                    {
                        listaEmpleados.Add(asisEmple);
                    }
                }
                VerListaEmpleado.ItemsSource = listaEmpleados;
            }
        }

        private async void SearchBar_Visitantes(object sender, TextChangedEventArgs e)
        {
            // Filtering below reads only groupedVisitantes, matching on each visitor's nombre with
            // the same case-insensitive substring rule as the employee search.
            await _servicioVisi.ObtenerDatosVisitantes();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                VerLista.ItemsSource = groupedVisitantes;
            }
            else
            {
                ObservableCollection<ListViweAsitencia> listaVisi = new ObservableCollection<ListViweAsitencia>();
                foreach (ListViweAsitencia grupo in groupedVisitantes)
                {
                    var tipoVisi = new ListViweAsitencia { FechaVisitante = grupo.FechaVisitante, FechaShortVisi = grupo.FechaShortVisi };
                    foreach (DatosVisitantes visitante in grupo)
                    {
                        if (visitante.nombre.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            tipoVisi.Add(visitante);
                        }
                    }
                    if (tipoVisi.Count != 0)
                    {
                        listaVisi.Add(tipoVisi);
                    }
                }
                VerLista.ItemsSource = listaVisi;
            }
        }

        private async void SearchBar_Contratista(object sender, TextChangedEventArgs e)
        {
            // Same filter pattern as the other searches, applied to groupedContratistas by nombre.
            await _servicioContratis.DatosContratistasFinal();
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                VerListaContratis.ItemsSource = groupedContratistas;
            }
            else
            {
                ObservableCollection<ListViweContratistas> listaContratis = new ObservableCollection<ListViweContratistas>();

                foreach (ListViweContratistas grupo in groupedContratistas)
                {
                    var tipoContratis = new ListViweContratistas { FechaContratistas = grupo.FechaContratistas, FechaShorContra = grupo.FechaShorContra };
                    foreach (DatosContratistas contratista in grupo)
                    {
                        if (contratista.nombre.ToLower().Contains(e.NewTextValue.ToLower()))
                        {
                            tipoContratis.Add(contratista);
                        }
                    }
                    if (tipoContratis.Count != 0)
                    {
                        listaContratis.Add(tipoContratis);
                    }
                }
                VerListaContratis.ItemsSource = listaContratis;
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Both branches open the Fechas page. When `grouped` exists it is emptied first, which
            // also empties the employee list if that list is bound to it.
            if (grouped!=null)
            {
                grouped.Clear();
                Navigation.PushAsync(new Fechas());
            }
            else
            {
                Navigation.PushAsync(new Fechas());
            }     
        }

        private void Verfoto_Empleado(object sender, SelectedItemChangedEventArgs e)
        {
            // The selected record's EmpleadoId is stored in Settings before the detail page opens.
            // The page itself receives the name and id directly.
            Settings.IdEmpleado = string.Empty;
            Asistencia asistencia = (Asistencia)e.SelectedItem;
            Settings.IdEmpleado = asistencia.EmpleadoId;

            Navigation.PushAsync(new InformacionDetallada_Empleado(asistencia.NombreCompleto, asistencia.EmpleadoId ));
        }

        private void VerLista_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The selected item is cast to DatosVisitantes, and its idImagen is handed to
            // FotoGrande.
            DatosVisitantes visitante = (DatosVisitantes)e.SelectedItem;
            Navigation.PushAsync(new FotoGrande(visitante.idImagen));
        }

        private void VerListaContratis_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            DatosContratistas contratista = (DatosContratistas)e.SelectedItem;
            Navigation.PushAsync(new FotoGrande(contratista.idImagen));

        }

        private async void Handle_Activated(object sender, EventArgs e)
        {
            string action = await this.DisplayActionSheet("seleccione", "cancelar", null, "Todos", "Entrada", "Salida", "Salida a comer", "Entrada de comer", "Salida en turno", "Entrada en turno");

            Console.WriteLine("Action: " + action);
           
            accesos = new List<ListViewGroup>();
            acce = new List<Asistencia>();

            ObservableCollection<ListViewGroup> asistenciasAgrupadas = new ObservableCollection<ListViewGroup>();
            
            if (action != "Todos" && action != "cancelar" && action != null)
            {
               // Keeps only the date groups that hold at least one record of the chosen type. For
               // example, choosing "Salida" skips a group that has only "Entrada" records.
               asistenciasAgrupadas = new ObservableCollection<ListViewGroup>(grouped.Where(g => g.Any(n => action.Equals(n.TipoAcceso.CadenaSeparada))));

                for (int i = 0; i < asistenciasAgrupadas.Count; i++)
                {
                    var grupo = asistenciasAgrupadas[i];

                    var coincidencias = grupo.Where(n => action.Equals(n.TipoAcceso.CadenaSeparada)).ToList();

                    // Each kept group is replaced by a new group holding only the matching
                    // records, because the originals still belong to `grouped`. A group with one
                    // Entrada and one Salida record therefore shows just the Salida record.
                    asistenciasAgrupadas[i] = new ListViewGroup { LongName = grupo.LongName, ShortName = grupo.ShortName };

                    // ForEach runs synchronously within this iteration, so the captured i still
                    // points at the group that was just created.
                    coincidencias.ForEach(a => asistenciasAgrupadas[i].Add(a));
                }
            }
            else
            {
               asistenciasAgrupadas = grouped;
            }

            VerListaEmpleado.ItemsSource = asistenciasAgrupadas;            
        }
    }
}

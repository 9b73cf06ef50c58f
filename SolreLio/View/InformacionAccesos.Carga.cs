/*
 * Fills the three tabs of the page with access records each time it appears: employees first, then
 * visitors, then contractors, each fetched from its own service one after another. Each result is
 * a list of date groups, and their records are copied into bindable group collections that become
 * that tab's ItemsSource. Each tab has its own busy indicator, list, background and empty label,
 * toggled so that either the list or the empty notice shows. A null employee result stops the
 * chain at once and opens a no-server page instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LeoJHarris.FilePicker;
using SolreLio.Modelos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
    public partial class InformacionAccesos : TabbedPage
    {
        /// <summary>
        /// Declared async void as an override, so the caller does not wait for the fetches, and
        /// base.OnAppearing runs only after every await below has finished.
        /// </summary>
        protected override async void OnAppearing()
        {
            // All three indicators start visible, and each is hidden only when its own list comes
            // back non-null, so a null result leaves that spinner showing.
            activityIndicator.IsVisible = true;
            activityIndicator2.IsVisible = true;
            activityIndicator3.IsVisible = true;
            List<DatosAccesos> datosEmpleados = await _servicio.ObtenerDatosEmpleado();
            if (datosEmpleados != null)
            {
                // An empty but non-null list shows the empty notice and still goes on to fetch
                // visitors.
                if (datosEmpleados.Any())
                {
                    datosEmpleados.ForEach(e =>
                    {
                        // Dates are rewritten in place through FechaBien before grouping, so the
                        // groups built below hold the converted values.
                        e.Asistencias.ForEach(r => r.Fecha = FechaBien(r.Fecha));
                    });

                    datosEmpleados.ForEach(e =>
                    {
                        // The access type name is reformatted into a separate display field, and
                        // name itself is left unchanged.
                        e.Asistencias.ForEach(r => r.TipoAcceso.CadenaSeparada = FormatoCadena(r.TipoAcceso.name));
                    });


                    datosEmpleados.ForEach(grupo => { 
                        // Turns each relative image id into a full URL: an id of 5 becomes
                        // rootImage, then 5, then the query string asking for width 360 and height
                        // 200.
                        grupo.Asistencias.ForEach(asistencia => asistencia.IdImageUrl = rootImage + asistencia.IdImageUrl + "?width=360&heigth=200");
                    });


                    // A new collection is built on every appearance, so the previous groups are
                    // replaced rather than appended to.
                    grouped = new ObservableCollection<ListViewGroup>();
                    foreach (var item in datosEmpleados)
                    {
                        // Each date becomes one group header, using the same date for both the
                        // long and the short name.
                        var group = new ListViewGroup
                        {
                            LongName = item.Fecha,
                            ShortName = item.Fecha
                        };
                        foreach (var asistencia in item.Asistencias)
                        {
                            group.Add(asistencia);
                        }
                        grouped.Add(group);
                    }
                    activityIndicator.IsVisible = false;
                    VerListaEmpleado.ItemsSource = grouped;
                    VerListaEmpleado.IsVisible = true;
                    // The groups already hold the record objects, so clearing the source list does
                    // not empty the bound groups.
                    datosEmpleados.Clear();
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

                // Visitors are requested only after the employee tab is settled, and only when the
                // employee result was non-null.
                List<DatosVisitantesGrupo> datosVisitantes = await _servicioVisi.ObtenerDatosVisitantes();
                if (datosVisitantes != null)
                {
                    if (datosVisitantes.Any())
                    {
                        // Visitor groups use their own group type and follow the same per-date
                        // copying as employees, without the date, type or image rewriting passes.
                        groupedVisitantes = new ObservableCollection<ListViweAsitencia>();
                        foreach (var item in datosVisitantes)
                        {
                            var groupVisi = new ListViweAsitencia
                            {
                                FechaVisitante = item.Fecha,
                                FechaShortVisi = item.Fecha
                            };
                            foreach (var asistencia in item.Asistencias)
                            {
                                groupVisi.Add(asistencia);
                            }
                            groupedVisitantes.Add(groupVisi);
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
                    // A null visitor result opens the start page, but the method keeps going and
                    // still requests contractors.
                    await Navigation.PushAsync(new PaginaInicio());
                }


                List<DatosContratistaGrupo> datosContratistas = await _servicioContratis.DatosContratistasFinal();
                if (datosContratistas != null)
                {
                    if (datosContratistas.Any())
                    {
                        // Contractor groups follow the same per-date pattern as visitors.
                        groupedContratistas = new ObservableCollection<ListViweContratistas>();
                        foreach (var item in datosContratistas)
                        {
                            var groupContratis = new ListViweContratistas
                            {
                                FechaContratistas = item.Fecha,
                                FechaShorContra = item.Fecha
                            };
                            foreach (var asistencia in item.Asistencias)
                            {
                                groupContratis.Add(asistencia);
                            }
                            groupedContratistas.Add(groupContratis);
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
                // A null employee result skips the visitor and contractor requests entirely.
                await Navigation.PushAsync(new vistasNoconexion.ServerNoActivo());
            }

            base.OnAppearing();
        }
    }
}

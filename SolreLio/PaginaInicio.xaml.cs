/*
 * Fills a dashboard each time the page appears. It awaits summary data, binds it to charts and
 * labels, counts present and absent people, works out a late-arrival percentage and lists active
 * checking devices from a second service. A null result opens a server-unavailable page. An empty
 * chart-point list swaps the data views for a no-access message. The remaining handlers each push
 * a detail page onto the navigation stack.
 */
using System;
using System.Linq;
using SolreLio.View;
using SolreLio.Modelos;
using SolreLio.Servicios;
using Xamarin.Forms;
using SolreLio.Views;
using SolreLio.vistasNoconexion;
using SolreLio.Helpers;

namespace SolreLio
{
    public partial class PaginaInicio : ContentPage
    {
        /// <summary>
        /// Both services are created once per page instance and reused on every appearance.
        /// </summary>
        DashboardDatosServicio _servicioDashboard = new DashboardDatosServicio();

        InformacionChecadorServicio _servicio = new InformacionChecadorServicio();

        public PaginaInicio()
        {
            // With no stored token the sign-in page goes on top; the page is still built, so the
            // named controls used in OnAppearing are set.
            if (Settings.Tokenusuario == "")
            {
                Navigation.PushAsync(new IniciarSesion());
            }
            // Setting the page itself as binding context lets bindings in the markup resolve
            // against this page's members.
            this.BindingContext = this;
            InitializeComponent();
            // Each row of the device list is built by calling CrearCeldaChecador.
            ListCheca.ItemTemplate = new DataTemplate(CrearCeldaChecador);
        }
        protected override async void OnAppearing()
        {
            // This second pair of labels is filled before the fetch, so branch and department show
            // while loading.
            sucursalActiva2.Text = "Sucursal : " + Helpers.Settings.Nombresucursal;
            departamentoActivo2.Text = "Departamento : " + Helpers.Settings.NombreDepartamento;
            activityIndicator.IsVisible = true;
            var totaldeDatos = await _servicioDashboard.DatosDashboard();
            activityIndicator.IsVisible = true;
            // A null result is handled as an unreachable server and leads to the else branch
            // below.
            if (totaldeDatos != null)
            {
                sucursalActiva.Text = "Sucursal : " + Helpers.Settings.Nombresucursal;
                departamentoActivo.Text = "Departamento : " + Helpers.Settings.NombreDepartamento;
                // With no chart points the no-access layout is chosen, whatever the other totals
                // hold.
                if (totaldeDatos.PuntosGrafica.Any())
                {
                    totaldeEmpleadosXfecha.ItemsSource = totaldeDatos.PuntosGrafica;
                    totalVisitantes.ItemsSource = totaldeDatos.PuntosGrafica;
                    totalContratista.ItemsSource = totaldeDatos.PuntosGrafica;
                    TotalAccesos.BindingContext = totaldeDatos;
                    AsistenciasXCodigo.BindingContext = totaldeDatos;
                    int presentes = 0;
                    int ausentes = 0;
                    // Every entry whose Presente is not true counts as absent.
                    foreach (var item in totaldeDatos.PersonasEstatus)
                    {
                        if (item.Presente == true)
                        {
                            presentes++;
                            Console.WriteLine(presentes);
                        }
                        else
                        {
                            ausentes++;
                            Console.WriteLine(ausentes);
                        }
                    }
                    presenteempleado.Text = "" + presentes;
                    statusDashboard.Text = "" + ausentes;
                    var totalpersonal = totaldeDatos.PersonasEstatus.Count();
                    // Zero employee accesses skips the division, which would otherwise throw, and
                    // shows an alert instead; porcentaje1 then keeps its previous text.
                    if (totaldeDatos.NumeroDeAccesosEmpleado != 0)
                    {
                        decimal dividendo = Convert.ToDecimal(totaldeDatos.Retardos);
                        decimal divisor = Convert.ToDecimal(totaldeDatos.NumeroDeAccesosEmpleado);

                        decimal cociente = dividendo / divisor;
                        decimal porcentaje = (cociente) * 100;
                        // With 3 late arrivals out of 40 accesses, the quotient is 0.075 and the
                        // percentage 7.5, which rounds to 8; decimal Math.Round sends midpoints to
                        // the even neighbour. With 1 out of 250 the value 0.4 stays below 1 and
                        // keeps two decimals.
                        if (porcentaje >= 1)
                        {
                            porcentaje = Math.Round(porcentaje, 0);
                            porcentaje1.Text = "(" + porcentaje + "%)";
                        }
                        else
                        {
                            porcentaje = Math.Round(porcentaje, 2);
                            porcentaje1.Text = "(" + porcentaje + "%)";
                        }
                    }
                    else
                    {
                        await DisplayAlert("Alert", "No hay registros en estas fechas", "OK");
                    }

                    var totaldeRetardos = totaldeDatos.DeptConMasRetardosCantidad;
                    deptmasRetardos.Text = "(" + totaldeRetardos + ")";

                    // The device list is fetched only after the dashboard data has loaded.
                    var controladoras = await _servicio.TipoChecador();
                    // Only devices whose estado exactly equals "Activo" (case-sensitive) reach the
                    // list.
                    controladoras = controladoras.Where(a => a.estado.Equals("Activo")).ToList();
                    ListCheca.ItemsSource = controladoras;

                    // The spinner hides and the data views show only after both awaits finish.
                    activityIndicator.IsVisible = false;
                    TotalAccesos.IsVisible = true;
                    scrollDatos.IsVisible = true;
                    bgNoAccesos.IsVisible = false;
                    NoAccesosLabel.IsVisible = false;
                    SucuAndIconCal.IsVisible = false;
                }
                else
                {
                    TotalAccesos.IsVisible = false;
                    activityIndicator.IsVisible = false;
                    bgNoAccesos.IsVisible = true;
                    NoAccesosLabel.IsVisible = true;
                    SucuAndIconCal.IsVisible = true;
                    scrollDatos.IsVisible = false;
                }

            }
            else
            {
                // base.OnAppearing runs last, after this navigation or the bindings have
                // completed.
                await Navigation.PushAsync(new ServerNoActivo());
            }
            base.OnAppearing();
        }

        /// <summary>
        /// The handlers below are wired from the markup; most start navigation without awaiting it.
        /// </summary>
        void checadores(object sender, EventArgs e)
        {
            Navigation.PushAsync(new DetalleChecadores());
        }
        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new DetalleRetardoEmpleado());
        }
        void TapGestureRecognizer_Tapped_2(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new InformacionAccesos());
        }
        void Button_Clicked_1(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Fechas());
        }
        async void TapGestureRecognizer_Tapped_3(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new DetalleEmpleados());
        }
        void datePicker_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            // The chosen date is only echoed back in an alert and is not stored.
            DisplayAlert("", e.NewDate.ToString(), "ok");
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new DetallePersonalXCodigo());
        }
        void Button_depconretardos(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new DepartamentosRetardos());
        }
    }

}

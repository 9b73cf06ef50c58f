/*
 * Shows one day's clock events as a timeline with photos. The constructor caps the date picker at
 * today and stores today in Settings.FechaLinea. Picking a date stores that date and reruns
 * OnAppearing, which fetches workdays from InformacionJornadaLineaTiempo, flattens each into
 * lineatiempo rows, turns photo ids into thumbnail addresses, reduces dates to times, sorts and
 * binds the rows to timeline. Tapping a row opens its photo at full size.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SolreLio.Modelos;
using SolreLio.vistasFotosGrandes;
using Xamarin.Forms;
using System.Globalization;
using SolreLio.Helpers;
using Newtonsoft.Json;
using SolreLio.Servicios;

namespace SolreLio.View
{
    public partial class JornadaLineaTiempo : ContentPage
    {


        /// <summary>
        /// Only filled by EmployeeListPage.
        /// </summary>
        List<linea2> Datos;
        List<lineatiempo> registros;
        InformacionJornadaLineaTiempo _servicio = new InformacionJornadaLineaTiempo();
        ObservableCollection<lineatiempo> employees = new ObservableCollection<lineatiempo>();
        public JornadaLineaTiempo()
        {

            BindingContext = this;
            InitializeComponent();
            DateTime hoy = DateTime.Now;
            datepicker.MaximumDate = hoy;
            // Stored as two-digit day, two-digit month and four-digit year separated by dashes;
            // Handle_DateSelected writes the same format.
            Settings.FechaLinea = hoy.ToString("dd-MM-yyyy");
        }

        /// <summary>
        /// Photo base address; the record id is appended.
        /// </summary>
        string rootImage = "http://api.example:8080/ALBEVO/asistencia/getImage/";

        protected override async void OnAppearing()
        {

            var data = await _servicio.InformacionJornada();
            // A new list on each load, so reloading replaces the timeline instead of adding to it.
            registros = new List<lineatiempo>();

            // Per workday the rows follow entrance, breaks, activities and exit; motivo is copied
            // only for break ends and for activities.
            foreach (DatoJornadaModelo jornada in data)
            {
                if (jornada.Entrada != null)
                {
                    registros.Add(new lineatiempo() { tipoacceso = jornada.Entrada.TipoAcceso.name, fecha = jornada.Entrada.Fecha, foto = jornada.Entrada.Id });
                }
                foreach (ActividadesyDescanzoModelo descanso in jornada.Descansos)
                {
                    if (descanso.Inicio != null)
                    {
                        registros.Add(new lineatiempo() { tipoacceso = descanso.Inicio.TipoAcceso.name, fecha = descanso.Inicio.Fecha, foto = descanso.Inicio.Id });
                    }
                    if (descanso.Fin != null)
                    {
                        registros.Add(new lineatiempo() { tipoacceso = descanso.Fin.TipoAcceso.name, motivo = descanso.Fin.Motivo, fecha = descanso.Fin.Fecha, foto = descanso.Fin.Id });
                    }
                }
                foreach (ActividadesyDescanzoModelo actividad in jornada.Actividades)
                {
                    // The activity start is read without a null check, so every activity must have
                    // Inicio set.
                    registros.Add(new lineatiempo() { tipoacceso = actividad.Inicio.TipoAcceso.name, motivo = actividad.Inicio.Motivo, fecha = actividad.Inicio.Fecha, foto = actividad.Inicio.Id });
                    if (actividad.Fin != null)
                    {
                        registros.Add(new lineatiempo() { tipoacceso = actividad.Fin.TipoAcceso.name, motivo = actividad.Fin.Motivo, fecha = actividad.Fin.Fecha, foto = actividad.Fin.Id });
                    }
                }
                if (jornada.Salida != null)
                {
                    registros.Add(new lineatiempo() { tipoacceso = jornada.Salida.TipoAcceso.name, fecha = jornada.Salida.Fecha, foto = jornada.Salida.Id });
                }
            }

            //necesaria para regresar imagene cerradas
            registros.ForEach(registro => { registro.ImagenUrlG = registro.foto; });

            // Must run after the pass above has saved the raw id in ImagenUrlG; swapping the two
            // passes would put the thumbnail address there and the full-size tap would build a
            // wrong address.
            registros.ForEach(registro => { registro.foto = (rootImage + registro.foto + "?width=360&heigth=200"); });
            // fecha becomes time-only text, so the sort below orders by clock time, and events
            // from different workdays interleave by time of day.
            registros.ForEach(s => { s.fecha = FechaBien(s.fecha); });
            // Compares the formatted text; with zero-padded 24-hour hours, text order matches time
            // order, e.g. "09:15:00" before "13:02:00".
            registros.Sort((x, y) => x.fecha.CompareTo(y.fecha));


            // Aplicar formato adecuado
            registros.ForEach(c => { c.tipoacceso = FormatoCadena(c.tipoacceso); });
            // Assigning a new List replaces the shown items; later changes to this List do not
            // refresh the view.
            timeline.ItemsSource = registros;

            base.OnAppearing();

        }//on appearing
         
        /// <summary>
        /// Parses with German culture, so day.month.year order and 24-hour times are read that way,
        /// then returns only the time with 24-hour hours plus the current culture's AM/PM
        /// designator; unparsable text throws FormatException.
        /// </summary>
        string FechaBien(string fecha)
        {
            var cultura = new CultureInfo("de-DE");
            var parsedTime = DateTime.Parse(fecha, cultura);
            Console.WriteLine(parsedTime.ToString());
            return (parsedTime.ToString("HH:mm:ss tt"));
        }

        /// <summary>
        /// Same mapping as in InformacionDetallada_Empleado: four known names become Spanish
        /// phrases, anything else passes through.
        /// </summary>
        string FormatoCadena(string tipoAcceso)
        {
            var respuesta = "";
            switch (tipoAcceso)
            {
                case "SalidaComer":
                    respuesta = "Salida a comer";
                    Console.WriteLine("Case 1" + respuesta);
                    break;
                case "EntradaComer":
                    respuesta = "Entrada de comer";
                    break;
                case "SalidaEnTurno":
                    respuesta = "Salida en turno";
                    break;
                case "EntradaEnTurno":
                    respuesta = "Entrada en turno";
                    break;
                default:
                    respuesta = tipoAcceso;
                    break;
            }
            return respuesta;
        }

        /// <summary>
        /// Fills Datos with seven entries, today and the six days before it, newest first; nombre
        /// stays unset.
        /// </summary>
        public void EmployeeListPage()
        {
            Datos = new List<linea2> { };
            Datos.Add(new linea2
            {
                setFecha = (DateTime.Today)
            });

            Datos.Add(new linea2
            {
                setFecha = (DateTime.Today).AddDays(-1)
            });
            Datos.Add(new linea2
            {
                setFecha = (DateTime.Today).AddDays(-2)
            });
            Datos.Add(new linea2
            {
                setFecha = (DateTime.Today).AddDays(-3)
            });
            Datos.Add(new linea2
            {
                setFecha = (DateTime.Today).AddDays(-4)
            });
            Datos.Add(new linea2
            {
                setFecha = (DateTime.Today).AddDays(-5)

            });
            Datos.Add(new linea2
            {
                setFecha = (DateTime.Today).AddDays(-6)

            });

            foreach (linea2 dia in Datos)
            {


            }

        }

        class linea2
        {
            public string nombre { get; set; }
            public DateTime setFecha { get; set; }
        }



        /// <summary>
        /// Clearing SelectedItem lets the same row be tapped again; ImagenUrlG still holds the raw
        /// id, so prefixing rootImage gives the photo address without size query.
        /// </summary>
        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            timeline.SelectedItem = null;
            lineatiempo registro = (lineatiempo)e.Item;
            registro.ImagenUrlG = rootImage + registro.ImagenUrlG;
            Navigation.PushAsync(new FotoGrande(registro.ImagenUrlG));
        }

        /// <summary>
        /// Stores the picked day in the constructor's format, then calls OnAppearing directly to
        /// rebuild the list.
        /// </summary>
        void Handle_DateSelected(object sender, DateChangedEventArgs e)
        {
            Settings.FechaLinea = datepicker.Date.ToString("dd-MM-yyyy");
            OnAppearing();
        }
    }
}

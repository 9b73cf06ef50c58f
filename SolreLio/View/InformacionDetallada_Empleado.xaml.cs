/*
 * Shows one employee's details. On each appearance the page fetches the employee from
 * InformacionPersonalServicio, rewrites the photo and date fields for display, fills the ut,
 * ultimaJor and entradaAsistencia labels from the active workday and binds the result to
 * InforEmpleado. FormatoCadena turns access type names into readable text before they reach a
 * label. The tap handlers push other pages, and the photo handler opens the picture without the
 * size query used for the thumbnail.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SolreLio.Servicios;
using SolreLio.Modelos;
using SolreLio.vistasFotosGrandes;
namespace SolreLio.View
{
    public partial class InformacionDetallada_Empleado : ContentPage
    {
        /// <summary>
        /// Pairs a name with a full image address; the constructor builds one from its two
        /// arguments.
        /// </summary>
        public class infoempleado
        {
            public string NombreCompleto { get; set; }
            public string Imagen { get; set; }
        }
        List<DatosPersonalEmpleado> registros;
        /// <summary>
        /// Base address for employee images; the employee id is appended with a size query for the
        /// thumbnail, and without one in fotosss for the full picture.
        /// </summary>
        string rootImageRegistro = "http://api.example:8080/ALBEVO/empleado/getImage/";
        InformacionPersonalServicio _servicio = new InformacionPersonalServicio();
        /// <summary>
        /// The page sets itself as binding context before the XAML loads, and imagen is prefixed
        /// with rootImageRegistro, so an id such as "42" becomes the base address followed by "42".
        /// </summary>
        public InformacionDetallada_Empleado(string NombreCompleto, string imagen)
        {
            BindingContext = this;
            InitializeComponent();
            infoempleado _In = new infoempleado();
            _In.NombreCompleto = NombreCompleto;
            _In.Imagen = rootImageRegistro + imagen;
        }

        /// <summary>
        /// Runs on every appearance, so the service is called again whenever the page returns to
        /// the front; being async void, base.OnAppearing runs only after the fetch has finished.
        /// </summary>
        protected override async void OnAppearing()
        {
            DatosPersonalEmpleado datospersonal = await _servicio.Informacionempleado();
            datospersonal.ImagenUrl = (rootImageRegistro + datospersonal.IdALBEVO + "?width=360&heigth=200");
            // Keeps only the text before the first 'T', dropping the time part of an ISO-style
            // timestamp; a value with no 'T' stays unchanged.
            datospersonal.FechaNacimiento = datospersonal.FechaNacimiento.Split('T')[0];
            if (datospersonal.JornadaActiva != null)
            {
                datospersonal.JornadaActiva.Fecha = datospersonal.JornadaActiva.Fecha.Split('T')[0];
                // Collects the day's events in a fixed order: entrance, each break's start and
                // end, each activity's start and end, then exit; each item carries only the access
                // type name.
                registros = new List<DatosPersonalEmpleado>();
                if (datospersonal.JornadaActiva.Entrada != null)
                {   //se lo separo para que apareciera mas adecuadas
                    // Keeps the second space-separated piece, e.g. "d 08:30" becomes "08:30", so
                    // the value must contain a space.
                    datospersonal.JornadaActiva.Entrada.Fecha = datospersonal.JornadaActiva.Entrada.Fecha.Split(' ')[1];
                    registros.Add(new DatosPersonalEmpleado() { UltimoRegistro = datospersonal.JornadaActiva.Entrada.TipoAcceso.name });
                }
                foreach (ActividadesyDescanzoModelo descanso in datospersonal.JornadaActiva.Descansos)
                {
                    if (descanso.Inicio != null)
                    {
                        registros.Add(new DatosPersonalEmpleado() { UltimoRegistro = descanso.Inicio.TipoAcceso.name });
                    }
                    if (descanso.Fin != null)
                    {
                        registros.Add(new DatosPersonalEmpleado() { UltimoRegistro = descanso.Fin.TipoAcceso.name });
                    }
                }
                foreach (ActividadesyDescanzoModelo actividad in datospersonal.JornadaActiva.Actividades)
                {
                    // An activity's start is read without a null check, so each activity must have
                    // Inicio set.
                    registros.Add(new DatosPersonalEmpleado() { UltimoRegistro = actividad.Inicio.TipoAcceso.name });
                    if (actividad.Fin != null)
                    {
                        registros.Add(new DatosPersonalEmpleado() { UltimoRegistro = actividad.Fin.TipoAcceso.name });
                    }
                }
                if (datospersonal.JornadaActiva.Salida != null)
                {
                    registros.Add(new DatosPersonalEmpleado() { UltimoRegistro = datospersonal.JornadaActiva.Salida.TipoAcceso.name });
                }
                // Names are converted before display, e.g. "SalidaComer" becomes "Salida a comer".
                registros.ForEach(c => { c.UltimoRegistro = FormatoCadena(c.UltimoRegistro); });
                // Each pass overwrites ut, so the label ends with the last event, the exit if
                // present; with no events it keeps its XAML text.
                foreach (DatosPersonalEmpleado registro in registros)
                {
                    ut.Text = registro.UltimoRegistro;
                }
            }
            else
            {
                // Without an active workday the three labels get placeholder text instead of event
                // data.
                ultimaJor.Text = "sin jornada";
                entradaAsistencia.Text = "sin entrada";
                ut.Text = "sin registro";
            }
            if (datospersonal.Horario == null)
            {
                datospersonal.Horario = "Sin horario";
            }
            // Binding comes after every edit, so the view reads the rewritten image address, dates
            // and schedule.
            InforEmpleado.BindingContext = datospersonal;
            base.OnAppearing();
        }

        /// <summary>
        /// Maps the four known names to Spanish phrases and returns any other value unchanged, null
        /// included, since a null switch value falls to default.
        /// </summary>
        string FormatoCadena(string tipoAcceso)
        {
            var respuesta = "";
            switch (tipoAcceso)
            {
                case "SalidaComer":
                    respuesta = "Salida a comer";
                    System.Console.WriteLine("Case 1" + respuesta);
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


        void Handle_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new JornadaLineaTiempo());
        }
        void permisos(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Permisos());
        }
        void avisos(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Avisos());
        }
        void Handle_Tapped_1(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new RetardosPorEmpleado());
        }

        void fotosss(object sender, System.EventArgs e)
        {
            // The sender must be an Image whose first gesture recognizer is a TapGestureRecognizer
            // with a DatosPersonalEmpleado as CommandParameter, or a cast throws.
            DatosPersonalEmpleado imagenGrande = (DatosPersonalEmpleado)((TapGestureRecognizer)((Image)sender).GestureRecognizers[0]).CommandParameter;
            // ImagenUrl is replaced by the address without size query, so the large view requests
            // the full image.
            imagenGrande.ImagenUrl = (rootImageRegistro + imagenGrande.IdALBEVO);
            Navigation.PushAsync(new FotoGrande(imagenGrande.ImagenUrl));
        }

        void Handle_Tapped_2(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new InformacionPersonal());
        }

    }
}

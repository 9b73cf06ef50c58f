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


        List<linea2> Datos;
        List<lineatiempo> DatosAccesos;
        InformacionJornadaLineaTiempo _servicio = new InformacionJornadaLineaTiempo();
        ObservableCollection<lineatiempo> employees = new ObservableCollection<lineatiempo>();
        public JornadaLineaTiempo()
        {

            BindingContext = this;
            InitializeComponent();
            DateTime hoy = DateTime.Now;
            datepicker.MaximumDate = hoy;
            Settings.FechaLinea = hoy.ToString("dd-MM-yyyy");
        }

        string rootImage = "http://api.example:8080/ALBEVO/asistencia/getImage/";

        protected override async void OnAppearing()
        {

            var data = await _servicio.InformacionJornada();
            DatosAccesos = new List<lineatiempo>();

            foreach (DatoJornadaModelo Jora in data)
            {
                if (Jora.Entrada != null)
                {
                    DatosAccesos.Add(new lineatiempo() { tipoacceso = Jora.Entrada.TipoAcceso.name, fecha = Jora.Entrada.Fecha, foto = Jora.Entrada.Id });
                }
                foreach (ActividadesyDescanzoModelo Deco in Jora.Descansos)
                {
                    if (Deco.Inicio != null)
                    {
                        DatosAccesos.Add(new lineatiempo() { tipoacceso = Deco.Inicio.TipoAcceso.name, fecha = Deco.Inicio.Fecha, foto = Deco.Inicio.Id });
                    }
                    if (Deco.Fin != null)
                    {
                        DatosAccesos.Add(new lineatiempo() { tipoacceso = Deco.Fin.TipoAcceso.name, motivo = Deco.Fin.Motivo, fecha = Deco.Fin.Fecha, foto = Deco.Fin.Id });
                    }
                }
                foreach (ActividadesyDescanzoModelo acti in Jora.Actividades)
                {
                    DatosAccesos.Add(new lineatiempo() { tipoacceso = acti.Inicio.TipoAcceso.name, motivo = acti.Inicio.Motivo, fecha = acti.Inicio.Fecha, foto = acti.Inicio.Id });
                    if (acti.Fin != null)
                    {
                        DatosAccesos.Add(new lineatiempo() { tipoacceso = acti.Fin.TipoAcceso.name, motivo = acti.Fin.Motivo, fecha = acti.Fin.Fecha, foto = acti.Fin.Id });
                    }
                }
                if (Jora.Salida != null)
                {
                    DatosAccesos.Add(new lineatiempo() { tipoacceso = Jora.Salida.TipoAcceso.name, fecha = Jora.Salida.Fecha, foto = Jora.Salida.Id });
                }
            }

            var ordenarGet = DatosAccesos;

            //necesaria para regresar imagene cerradas
            ordenarGet.ForEach(ima => { ima.ImagenUrlG = ima.foto; });

            ordenarGet.ForEach(imagen => { imagen.foto = (rootImage + imagen.foto + "?width=360&heigth=200"); });
            ordenarGet.ForEach(s => { s.fecha = FechaBien(s.fecha); });
            ordenarGet.Sort((x, y) => x.fecha.CompareTo(y.fecha));


            // Aplicar formato adecuado
            ordenarGet.ForEach(c => { c.tipoacceso = FormatoCadena(c.tipoacceso); });
            timeline.ItemsSource = ordenarGet;

            base.OnAppearing();

        }//on appearing
         
        string FechaBien(string fecha)
        {
            var es = new CultureInfo("de-DE");
            var parsedTime = DateTime.Parse(fecha, es);
            Console.WriteLine(parsedTime.ToString());
            return (parsedTime.ToString("HH:mm:ss tt"));
        }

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

        public void EmployeeListPage()
        {
            Datos = new List<linea2> { };
            var dia = Datos;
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

            foreach (linea2 birds in dia)
            {


            }

        }

        class linea2
        {
            public string nombre { get; set; }
            public DateTime setFecha { get; set; }
        }



        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            timeline.SelectedItem = null;
            lineatiempo li = (lineatiempo)e.Item;
            li.ImagenUrlG = rootImage + li.ImagenUrlG;
            Navigation.PushAsync(new FotoGrande(li.ImagenUrlG));
        }

        void Handle_DateSelected(object sender, DateChangedEventArgs e)
        {
            Settings.FechaLinea = datepicker.Date.ToString("dd-MM-yyyy");
            OnAppearing();
        }
    }
}

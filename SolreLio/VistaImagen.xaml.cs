/*
 * Shows an employee photo and an attendance-record photo. Each URL is built by appending the given
 * name to a fixed server path. Each image gets its own lista object as binding context, so its
 * imagenUrl binding reads the matching URL.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VistaImagen : ContentPage
    {
        public class lista {
            public string imagenUrl { get; set; }
        }

        private string rootImage = "http://server.example:8080/ALBEVO/asistencia/getImage/";
        private string rootImageEmpleado = "http://server.example:8080/ALBEVO/empleado/getImage/";

        public VistaImagen(string imagenUrl, string imagenRegistroUrl)
        {
            // The two image views replace this page-level context with their own objects below.
            this.BindingContext = this; //se establece el Context

            InitializeComponent();
           
            var empleado = new lista
            {
                imagenUrl = rootImageEmpleado + imagenUrl
            };

            this.fotoEmpleado.BindingContext = empleado;

            var registro = new lista
            {
                imagenUrl = rootImage + imagenRegistroUrl
            };

            this.fotoRegistro.BindingContext = registro;
        }
    }
}

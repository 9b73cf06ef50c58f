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
        private string rootImage2 = "http://server.example:8080/ALBEVO/empleado/getImage/";

        public VistaImagen(string imagenUrl, string imsgen2Url)
        {
            this.BindingContext = this; //se establece el Context

            InitializeComponent();
           
            // The first argument is appended to the employee route and shown under "Foto de
            // empleado".
            var data = new lista
            {
                imagenUrl = rootImage2 + imagenUrl
            };

            // Setting the context on the image overrides the page context, so its binding reads
            // this object.
            this.ejemplo.BindingContext = data;

            // The second argument is appended to the attendance route and shown under "Foto de
            // registro".
            var data2 = new lista
            {
                imagenUrl = rootImage + imsgen2Url
            };

            this.ejemplo2.BindingContext = data2;
        }
    }
}

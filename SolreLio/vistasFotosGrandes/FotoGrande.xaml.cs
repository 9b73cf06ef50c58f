using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.vistasFotosGrandes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FotoGrande : ContentPage
    {
        public string imagenUrl { get; }

        public FotoGrande(string imagenUrl)
        {
            this.imagenUrl = imagenUrl;
            this.BindingContext = this;
            InitializeComponent();
        }
    }
}

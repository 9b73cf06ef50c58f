/*
 * Builds the list cell template that shows a "Fecha :" caption beside each item's FechaVisitante
 * value on a shaded horizontal row. Both colors come from GetStaticResource, which looks in the
 * page's resources before the application's.
 */
using Xamarin.Forms;

namespace SolreLio.View {
    
    public partial class InformacionAccesos : TabbedPage {
        
        private DataTemplate CreateFechaVisitanteTemplate() {
            return new DataTemplate(() => {
                var layout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10, 0, 0, 0),
                    BackgroundColor = (Color)GetStaticResource("GrisFondo2")
                };

                var fechaTitulo = new Label {
                    Text = "Fecha :",
                    TextColor = (Color)GetStaticResource("tituloGrupo"),
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                };
                layout.Children.Add(fechaTitulo);

                var fechaValor = new Label();
                // The path is resolved against each list item, so the item type must expose
                // FechaVisitante.
                fechaValor.SetBinding(Label.TextProperty, "FechaVisitante");
                fechaValor.TextColor = (Color)GetStaticResource("tituloGrupo");
                layout.Children.Add(fechaValor);

                return new ViewCell { View = layout };
            });
        }

        private object GetStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            // The indexer throws KeyNotFoundException when the application resources lack the key
            // too.
            return Application.Current.Resources[key];
        }
    }
}

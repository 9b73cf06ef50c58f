/*
 * Builds the list cell for one item: a bound "nombre" label and, beside it, a smaller label
 * showing "fechaUltimaSincronizacion" as text made by a converter taken from a markup extension.
 * The two sit in bottom-aligned columns inside a padded row 110 units high.
 */
using Xamarin.Forms;

namespace SolreLio
{
    public partial class PaginaInicio : ContentPage
    {
        ViewCell CrearCeldaChecador()
        {
            var nombre = new Label();
            nombre.SetBinding(Label.TextProperty, "nombre");

            // The fixed 180-unit width keeps the date column lined up from row to row.
            var columnaNombre = new StackLayout
            {
                WidthRequest = 180,
                VerticalOptions = LayoutOptions.End
            };
            columnaNombre.Children.Add(nombre);

            Xamarin.Forms.Xaml.IMarkupExtension estatusFecha = new MarkupExtension.MarkupChecadorEstatusFecha();
            var fecha = new Label { FontSize = 10 };
            // If ProvideValue does not return an IValueConverter, the cast gives null and the raw
            // date value is bound unconverted.
            fecha.SetBinding(Label.TextProperty, new Binding("fechaUltimaSincronizacion", converter: estatusFecha.ProvideValue(null) as IValueConverter));
            // A dynamic resource lets the text color follow changes to the "coloTituloLista"
            // resource at runtime.
            fecha.SetDynamicResource(Label.TextColorProperty, "coloTituloLista");

            var columnaFecha = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal
            };
            columnaFecha.Children.Add(fecha);

            var fila = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20, 0, 20, 0),
                HeightRequest = 110
            };
            fila.Children.Add(columnaNombre);
            fila.Children.Add(columnaFecha);

            return new ViewCell { View = fila };
        }
    }
}

/*
 * Builds the cell template for a date group header on this tabbed page: a horizontal row holding a
 * fixed "Fecha :" label and a label bound to LongName. Its colours come from Recurso, which looks
 * in the page's resources before the application's.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Autofac;

namespace SolreLio.View
{
    public partial class InformacionAccesos : TabbedPage
    {
        InformacionAccesos thisPage;

        DataTemplate PlantillaFecha()
        {
            // The factory runs once for each cell the list creates, so no two cells share label
            // instances.
            return new DataTemplate(() =>
            {
                var etiquetaFecha = new Label
                {
                    Text = "Fecha :",
                    TextColor = (Color)Recurso("tituloGrupo"),
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                };

                var etiquetaNombre = new Label
                {
                    TextColor = (Color)Recurso("tituloGrupo")
                };
                // The binding resolves against the cell's BindingContext, which is the bound item
                // or group.
                etiquetaNombre.SetBinding(Label.TextProperty, "LongName");

                var contenedor = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10, 0, 0, 0),
                    BackgroundColor = (Color)Recurso("GrisFondo2")
                };
                contenedor.Children.Add(etiquetaFecha);
                contenedor.Children.Add(etiquetaNombre);

                return new ViewCell { View = contenedor };
            });
        }

        /// <summary>
        /// A key missing from both dictionaries throws KeyNotFoundException naming the key.
        /// </summary>
        object Recurso(string clave)
        {
            object valor;
            if (Resources != null && Resources.TryGetValue(clave, out valor))
                return valor;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(clave, out valor))
                return valor;
            throw new KeyNotFoundException(clave);
        }
    }
}

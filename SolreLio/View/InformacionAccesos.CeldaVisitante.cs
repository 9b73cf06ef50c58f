/*
 * Builds the row template for a list of access records on this tabbed page. Each cell shows a
 * bound image, a column with the record's name, access type and date, and a fixed caption. Text
 * colors come from GetColorResource, which looks in page resources before application resources.
 */
using Xamarin.Forms;

namespace SolreLio.View
{
	public partial class InformacionAccesos : TabbedPage
	{
		private DataTemplate CreateAccesoTemplate()
		{
			// The factory runs for each cell created, so every row gets its own views bound to
			// that row's item.
			return new DataTemplate(() =>
			{
				var image = new Image
				{
					HeightRequest = 80.0,
					WidthRequest = 100.0
				};
				image.SetBinding(Image.SourceProperty, "idImagen");

				var nombreLabel = new Label
				{
					WidthRequest = 150.0,
					TextColor = GetColorResource("coloTituloLista")
				};
				nombreLabel.SetBinding(Label.TextProperty, "nombre");

				var tipoAccesoLabel = new Label
				{
					TextColor = GetColorResource("subtituloLista")
				};
				// The dotted path reads the name property of the item's tipoAcceso object.
				tipoAccesoLabel.SetBinding(Label.TextProperty, "tipoAcceso.name");

				var fechaLabel = new Label
				{
					TextColor = GetColorResource("subtituloLista")
				};
				fechaLabel.SetBinding(Label.TextProperty, "fecha");

				var datosLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.StartAndExpand
				};
				datosLayout.Children.Add(nombreLabel);
				datosLayout.Children.Add(tipoAccesoLabel);
				datosLayout.Children.Add(fechaLabel);

				var checadorLabel = new Label
				{
					Text = "Checador",
					TextColor = GetColorResource("subtituloLista")
				};

				var checadorLayout = new StackLayout();
				checadorLayout.Children.Add(checadorLabel);

				// The padding is 5 on the left and 20 on the right, with none on top or bottom.
				var filaLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(5.0, 0.0, 20.0, 0.0)
				};
				filaLayout.Children.Add(image);
				filaLayout.Children.Add(datosLayout);
				filaLayout.Children.Add(checadorLayout);

				return new ViewCell
				{
					View = filaLayout
				};
			});
		}

		private Color GetColorResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return (Color)value;
			}
			// A key defined on the page wins; application resources are checked only when the page
			// lacks it.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return (Color)value;
			}
			// A key found in neither dictionary gives Color.Default instead of an error.
			return Color.Default;
		}
	}
}

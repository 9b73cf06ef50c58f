/*
 * Builds the list cell for access records on a tabbed page. A property hands out a DataTemplate
 * that builds a new cell for each item, showing a bound image, a name, the access type name, a
 * date, and a count under a fixed "Checador" caption. Colors are looked up by key, first in the
 * page's resources and then in the application's.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.View
{
	public partial class InformacionAccesos : TabbedPage
	{
		private DataTemplate PlantillaAcceso
		{
			// Each read returns a new template, and the template calls CrearCeldaAcceso for each
			// cell it creates.
			get { return new DataTemplate (CrearCeldaAcceso); }
		}

		private ViewCell CrearCeldaAcceso ()
		{
			var fila = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (5, 0, 20, 0)
			};

			var imagen = new Xamarin.Forms.Image
			{
				HeightRequest = 80,
				WidthRequest = 100
			};
			imagen.SetBinding (Xamarin.Forms.Image.SourceProperty, "idImagen");
			fila.Children.Add (imagen);

			var datos = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			var nombre = new Label ();
			nombre.SetBinding (Label.TextProperty, "nombre");
			// The cast throws if the resource under this key is not a Color.
			nombre.TextColor = (Color)BuscarRecurso ("coloTituloLista");
			datos.Children.Add (nombre);

			var salida = new Label
			{
				TextColor = (Color)BuscarRecurso ("subtituloLista")
			};
			// Binds to the name member of the item's tipoAcceso object.
			salida.SetBinding (Label.TextProperty, "tipoAcceso.name");
			datos.Children.Add (salida);

			var fecha = new Label ();
			fecha.SetBinding (Label.TextProperty, "fecha");
			fecha.TextColor = (Color)BuscarRecurso ("subtituloLista");
			datos.Children.Add (fecha);

			fila.Children.Add (datos);

			var checador = new StackLayout ();

			var tituloChecador = new Label
			{
				Text = "Checador",
				TextColor = (Color)BuscarRecurso ("subtituloLista")
			};
			checador.Children.Add (tituloChecador);

			var conteo = new Label ();
			conteo.SetBinding (Label.TextProperty, "Count");
			checador.Children.Add (conteo);

			fila.Children.Add (checador);

			return new ViewCell { View = fila };
		}

		private object BuscarRecurso (string clave)
		{
			object valor;
			if (Resources != null && Resources.TryGetValue (clave, out valor))
				return valor;

			var aplicacion = Xamarin.Forms.Application.Current;
			if (aplicacion != null && aplicacion.Resources != null && aplicacion.Resources.TryGetValue (clave, out valor))
				return valor;

			// Reached when neither the page nor the application defines the key; page resources
			// take precedence when both do.
			throw new KeyNotFoundException (clave);
		}
	}
}

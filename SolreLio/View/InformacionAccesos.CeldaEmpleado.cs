using Xamarin.Forms;

namespace SolreLio.View {
	public partial class InformacionAccesos : global::Xamarin.Forms.TabbedPage {

		/// <summary>
		/// Page resources win over application resources for the same key; a missing key in both
		/// yields Color.Default. The cast throws InvalidCastException if the key holds a non-Color
		/// value.
		/// </summary>
		private global::Xamarin.Forms.Color GetResourceColor(string key) {
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return (global::Xamarin.Forms.Color)value;
			if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
				return (global::Xamarin.Forms.Color)value;
			return global::Xamarin.Forms.Color.Default;
		}

		/// <summary>
		/// Builds one list row as image, data column, clock column left to right. Each call creates
		/// new views, so it can serve as a template factory for every row.
		/// </summary>
		private global::Xamarin.Forms.ViewCell CreateAccesoCell() {
			var imagen = new global::Xamarin.Forms.Image() {
				HeightRequest = 90d,
				WidthRequest = 100d
			};
			imagen.SetBinding(global::Xamarin.Forms.Image.SourceProperty, "IdImageUrl");
			var imagenLayout = new global::Xamarin.Forms.StackLayout() {
				Children = {imagen}
			};

			var nombreLabel = new global::Xamarin.Forms.Label() {
				WidthRequest = 150d,
				TextColor = GetResourceColor("coloTituloLista")
			};
			nombreLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "NombreCompleto");

			var fechaLabel = new global::Xamarin.Forms.Label() {
				TextColor = GetResourceColor("subtituloLista")
			};
			fechaLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Fecha");

			var tipoAccesoLabel = new global::Xamarin.Forms.Label() {
				TextColor = GetResourceColor("subtituloLista")
			};
			// Dotted path binds to CadenaSeparada of the TipoAcceso property; if TipoAcceso is
			// null the label stays empty rather than failing.
			tipoAccesoLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "TipoAcceso.CadenaSeparada");

			var motivoLabel = new global::Xamarin.Forms.Label() {
				TextColor = GetResourceColor("subtituloLista")
			};
			motivoLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Motivo");

			var datosLayout = new global::Xamarin.Forms.StackLayout() {
				Children = {nombreLabel, fechaLabel, tipoAccesoLabel, motivoLabel},
				Padding = new global::Xamarin.Forms.Thickness(10d, 10d, 0d, 0d),
				HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand
			};

			// Fixed caption, not bound; only the value below it changes per record.
			var checadorTituloLabel = new global::Xamarin.Forms.Label() {
				TextColor = GetResourceColor("subtituloLista"),
				Text = "Checador"
			};

			var checadorLabel = new global::Xamarin.Forms.Label() {
				HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
				TextColor = GetResourceColor("subtituloLista")
			};
			checadorLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Checador");

			var checadorLayout = new global::Xamarin.Forms.StackLayout() {
				Children = {checadorTituloLabel, checadorLabel}
			};

			var filaLayout = new global::Xamarin.Forms.StackLayout() {
				Orientation = global::Xamarin.Forms.StackOrientation.Horizontal,
				Children = {imagenLayout, datosLayout, checadorLayout},
				Padding = new global::Xamarin.Forms.Thickness(5d, 0d, 10d, 0d)
			};

			var celda = new global::Xamarin.Forms.ViewCell() {
				View = filaLayout
			};
			return celda;
		}
	}
}

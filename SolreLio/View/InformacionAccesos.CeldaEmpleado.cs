/*
 * Builds in code the list cell for one access record: a horizontal row with a photo, a column of
 * name, date, access type and reason, and a column headed "Checador" with a bound value. Label
 * colors come from resource lookups that check the page's resources before the application's.
 * Every view binds to a property path, so the cell shows data only once its binding context is
 * set.
 */
using Xamarin.Forms;

namespace SolreLio.View {
	public partial class InformacionAccesos : TabbedPage {

		/// <summary>
		/// Returns Color.Default when neither dictionary has the key; a found value that is not a
		/// Color makes the cast throw InvalidCastException.
		/// </summary>
		private Color GetResourceColor(string key) {
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return (Color)value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return (Color)value;
			return Color.Default;
		}

		private ViewCell CreateAccesoCell() {
			var imagen = new Image() {
				HeightRequest = 90d,
				WidthRequest = 100d
			};
			imagen.SetBinding(Image.SourceProperty, "IdImageUrl");
			var imagenLayout = new StackLayout() {
				Children = {imagen}
			};

			var nombreLabel = new Label() {
				WidthRequest = 150d,
				TextColor = GetResourceColor("coloTituloLista")
			};
			nombreLabel.SetBinding(Label.TextProperty, "NombreCompleto");

			var fechaLabel = new Label() {
				TextColor = GetResourceColor("subtituloLista")
			};
			fechaLabel.SetBinding(Label.TextProperty, "Fecha");

			var tipoAccesoLabel = new Label() {
				TextColor = GetResourceColor("subtituloLista")
			};
			// Nested path that reads CadenaSeparada from the bound item's TipoAcceso property.
			tipoAccesoLabel.SetBinding(Label.TextProperty, "TipoAcceso.CadenaSeparada");

			var motivoLabel = new Label() {
				TextColor = GetResourceColor("subtituloLista")
			};
			motivoLabel.SetBinding(Label.TextProperty, "Motivo");

			// StartAndExpand lets this column take the row's spare width, which pushes the
			// Checador column to the right edge.
			var datosLayout = new StackLayout() {
				Children = {nombreLabel, fechaLabel, tipoAccesoLabel, motivoLabel},
				Padding = new Thickness(10d, 10d, 0d, 0d),
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			var checadorTituloLabel = new Label() {
				TextColor = GetResourceColor("subtituloLista"),
				Text = "Checador"
			};

			var checadorLabel = new Label() {
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = GetResourceColor("subtituloLista")
			};
			checadorLabel.SetBinding(Label.TextProperty, "Checador");

			var checadorLayout = new StackLayout() {
				Children = {checadorTituloLabel, checadorLabel}
			};

			var filaLayout = new StackLayout() {
				Orientation = StackOrientation.Horizontal,
				Children = {imagenLayout, datosLayout, checadorLayout},
				Padding = new Thickness(5d, 0d, 10d, 0d)
			};

			var celda = new ViewCell() {
				View = filaLayout
			};
			return celda;
		}
	}
}

using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SolreLio.View {
	public partial class InformacionAccesos : TabbedPage {
		private sealed partial class PlantillaFechaContratista {
			/// <summary>
			/// Returns object so it can be the result of a DataTemplate factory. The value is
			/// always the ViewCell built here.
			/// </summary>
			internal object LoadDataTemplate () {
				var fila = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(10, 0, 0, 0),
					BackgroundColor = FindColor("GrisFondo2")
				};

				var etiquetaFecha = new Label {
					Text = "Fecha :",
					TextColor = FindColor("tituloGrupo"),
					FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
				};
				fila.Children.Add(etiquetaFecha);

				var valorFecha = new Label();
				valorFecha.SetBinding(Label.TextProperty, "FechaContratistas");
				valorFecha.TextColor = FindColor("tituloGrupo");
				fila.Children.Add(valorFecha);

				return new ViewCell { View = fila };
			}

			/// <summary>
			/// Parents are searched in array order and the first match wins. The constructor passes
			/// only the page, so page resources come first and application resources second.
			/// </summary>
			Color FindColor (string key) {
				if (parentValues != null) {
					foreach (var parent in parentValues) {
						ResourceDictionary resources = null;
						// Parents that are neither a VisualElement nor an Application are skipped,
						// not rejected.
						if (parent is VisualElement element)
							resources = element.Resources;
						else if (parent is Application app)
							resources = app.Resources;
						if (resources != null && resources.TryGetValue(key, out var value))
							return (Color)value;
					}
				}
				var appResources = Application.Current?.Resources;
				if (appResources != null && appResources.TryGetValue(key, out var appValue))
					return (Color)appValue;
				// The message names the key, so a misspelt colour key shows up when the first
				// header is built.
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}

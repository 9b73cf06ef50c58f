// Stand-in for Syncfusion.SfChart.XForms (a chart renderer, not served here; not rebuilt):
// the chart classes the app's XAML names, holding their values. No drawing.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(Series))]
    public class SfChart : View
    {
        public SfChart()
        {
            Series.CollectionChanged += SerieAgregada;
        }

        public ChartLegend Legend { get; set; }
        public ChartTitle Title { get; set; }
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();

        void SerieAgregada(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;
            foreach (ChartSeries serie in e.NewItems)
                SetInheritedBindingContext(serie, BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var serie in Series)
                SetInheritedBindingContext(serie, BindingContext);
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(ChartSeries));

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// These are plain properties here, so a XAML binding on them cannot work, whereas
        /// Syncfusion's series exposes them as bindable properties.
        /// </summary>
        public string Label { get; set; }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public bool EnableTooltip { get; set; }
        public Color Color { get; set; } = Color.Default;
        public ChartDataMarker DataMarker { get; set; }
    }

    public class ColumnSeries : ChartSeries
    {
    }

    public class SplineSeries : ChartSeries
    {
        public SplineType SplineType { get; set; }
    }

    public enum SplineType
    {
        Natural,
        Monotonic,
        Cardinal,
        Clamped
    }

    public class ChartDataMarker : BindableObject
    {
    }

    public class ChartLegend : BindableObject
    {
    }

    public class ChartTitle : BindableObject
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
    }

    public abstract class ChartAxis : BindableObject
    {
        public ChartAxisTitle Title { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
        public double LabelRotationAngle { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
    }

    public class ChartAxisTitle : BindableObject
    {
        public string Text { get; set; }
    }
}

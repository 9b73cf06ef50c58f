using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.MarkupExtension
{
    internal class Markup
    {
    }
    public class ColorEstatusConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Verfica si el empleado esta dentro o no
            if((bool)value)
                return Color.FromRgb(95,194,30);

            return Color.FromRgb(193,23,55);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool) value)
                return false;
            return true;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }


    internal class MarkupChecadorEstatus : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((string)value == "Activo")
                return Color.FromRgb(0, 191, 192);
            return Color.FromRgb(193,23,55);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
                return false;
            return true;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

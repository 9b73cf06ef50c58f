/*
 * Value converters for XAML bindings that turn a bool, a status string or a timestamp string into
 * a color or display text. Each converter also implements IMarkupExtension and returns itself from
 * ProvideValue, so XAML can create it inline instead of declaring it as a resource. Convert casts
 * value directly, so a value of another type throws instead of falling back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolreLio.MarkupExtension
{
    internal class Markup
    {
    }
    /// <summary>
    /// Convert maps true to one fixed RGB color and false to another; ConvertBack works on bools,
    /// not colors.
    /// </summary>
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
            // Returns the negation of the incoming value, so whatever is passed back must itself
            // be a bool.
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
            // Only the exact, case-sensitive text "Activo" selects the first color; null or any
            // other text, including "activo", gets the second.
            if ((string)value == "Activo")
                return Color.FromRgb(0, 191, 192);
            return Color.FromRgb(193,23,55);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casts to bool, so the value passed back must be a bool rather than the status text.
            if ((bool)value)
                return false;
            return true;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    internal class MarkupChecadorEstatusFecha : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // fechaUltimaSincronizacion llega como "dd.MM.yyyy HH:mm:ss"; pasadas 24 horas solo se
            // muestran los dias, si no horas y minutos, como en DetalleEmpleados.
            TimeSpan transcurrido = DateTime.Now.Subtract(DateTime.Parse((string)value, new CultureInfo("de-DE")));
            // Example: 30 hours elapsed gives TotalHours 30, so the result is "1 Día(s)"; 5 h 7
            // min gives "5Hrs 7Min". At exactly 24 hours the second branch runs and Hours is 0,
            // because Hours leaves out whole days. A null value makes DateTime.Parse throw.
            if (transcurrido.TotalHours > 24)
                return transcurrido.Days + " Día(s)";
            return transcurrido.Hours + "Hrs " + transcurrido.Minutes + "Min";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: sending the text back to the source throws.
            throw new NotSupportedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    internal class MarkupEstatusValidado : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
                return "Validado";
            return "No validado";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Inverse of Convert: only the exact text "Validado" gives true; "No validado", null
            // or any other text gives false.
            return (string)value == "Validado";
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}

/*
 * Inverts a boolean for bindings, so that a property such as IsEnabled can follow the opposite of
 * another flag.
 */
using System;
using System.Windows.Data;

namespace PredatorSense.SupportStyleClass
{
    /// <summary>
    /// Converter to play conversion between boolean and it opposite
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class BoolToOppositeBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only bool targets are accepted, and the source value is cast to bool before it is
            // negated.
            if (targetType != typeof(bool)) throw new InvalidOperationException("The target must be a boolean");
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion works one way only, so a binding that writes back to its source throws
            // here.
            throw new System.NotSupportedException();
        }
    }
}

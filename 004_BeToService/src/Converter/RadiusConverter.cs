/*
 * WPF value converters that turn a control's width or height into a CornerRadius of half that size
 * on all four corners. Example: a width of 40 gives a radius of 20, so a 40-high element gets
 * fully rounded ends. Both converters compute the same thing.
 */
using System;
using System.Windows.Data;

namespace Converter
{
    /// <summary>
    /// The Control Width convert to CornerRadius
    /// </summary>
    public class Width2CornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed double; anything else, null included, throws
            // InvalidCastException.
            double radius = (double)value / 2;

            return new System.Windows.CornerRadius(radius);
        }

        /// <summary>
        /// Returns the radius object unchanged; no size is recovered.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// The Control Height convert to CornerRadius
    /// </summary>
    public class Height2CornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same halving as the width converter, e.g. a height of 30 gives a radius of 15.
            double radius = (double)value / 2;

            return new System.Windows.CornerRadius(radius);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}

/*
 * Provides three one-way WPF value converters for bindings. Two map a nullable boolean to
 * Visibility in opposite senses. The third turns a numeric height into a uniform corner radius of
 * half that height.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonConverters
{
    public class BoolToVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source counts the same as false and hides the element. A value that is not a
            // boxed bool fails the unboxing cast below and throws.
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            else
            {
                if ((bool)value == true)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; a binding that writes back calls this and
            // throws.
            throw new NotImplementedException();
        }
    }
    public class BoolToCollapsedConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Mirror of the converter above: null and false show the element, and true collapses
            // it.
            if (value == null)
            {
                return Visibility.Visible;
            }
            else
            {
                if ((bool)value == true)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class Height2CornerRadiusConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The value must be a boxed double, since a boxed int fails the unboxing cast.
                // Example: height 40 gives radius 20 on all four corners, so the short ends become
                // full half-circles.
                double height = (double)value / 2;
                CornerRadius cornerRadius = new CornerRadius(height, height, height, height);
                return cornerRadius;
            }
            catch
            {
                // Any failure, including a null value, returns UnsetValue, so the binding uses its
                // fallback or default value instead.
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}

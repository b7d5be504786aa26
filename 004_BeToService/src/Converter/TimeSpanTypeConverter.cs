/*
 * TypeConverter between TimeSpan and string. Strings are parsed with TimeSpan.Parse and TimeSpans
 * are written with ToString, e.g. 90 seconds becomes "00:01:30". Any other type is passed to the
 * base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Converter
{
    /// <summary>
    /// 自定义的 TimeSpan 转换器
    /// </summary>
    public class TimeSpanTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(TimeSpan) || sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(TimeSpan) || destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if(destinationType == typeof(string))
            {
                // TimeSpan.ToString ignores the culture argument and uses the invariant c format,
                // such as 01:02:03.
                return value.ToString();
            }
            else if(destinationType == typeof(TimeSpan))
            {
                // value must already be a TimeSpan, or the cast throws.
                TimeSpan ts = (TimeSpan)value;
                return ts;
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if(value is string)
            {
                // TimeSpan.Parse uses the current culture, not the culture argument, and throws
                // FormatException or OverflowException on bad text.
                return TimeSpan.Parse(value.ToString());
            }
            else if(value is TimeSpan)
            {
                return (TimeSpan)value;
            }
            else
            {
                // null also lands here, where the base class throws NotSupportedException.
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}

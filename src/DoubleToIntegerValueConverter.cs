/*
 * Lets a binding show a double as an Int32 and write the value back as a double.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;

namespace HandPaint
{
    public class DoubleToIntegerValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so
            // 2.5 shows as 2 and 3.5 as 4.
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToDouble(value);
        }
    }
}

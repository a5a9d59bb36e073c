/*
 * Turns a TreeViewItem into a left-only margin of Length times the item's nesting depth, used to
 * indent tree rows. Any other value gives a zero margin. The conversion is one-way only.
 */
using Sydalin.DAM.Library.Extensions;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sydalin.DAM.Library.Converters
{
    public class LeftMarginMultiplierConverter : IValueConverter
    {
        public double Length { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var thickness = new Thickness(0);
            var item = value as TreeViewItem;

            if (item != null)
            {
                // For example, with Length = 19, an item at depth 2 gets Thickness(38, 0, 0, 0),
                // and a top-level item at depth 0 gets no indent.
                thickness = new Thickness(Length * item.GetDepth(), 0, 0, 0);
            }
            
            return thickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

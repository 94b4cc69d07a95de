using System.Windows.Data;
using System;
using System.Windows.Controls;
using System.Windows;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// 显隐取反转换
    /// </summary>
    public class CurrentValueBgConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// This is the same inversion as VisibleOppositeConverter: Visible gives Collapsed, and
        /// Hidden or Collapsed gives Visible. Any other input, or null, gives Collapsed.
        /// </summary>
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value.GetType() == typeof(Visibility))
                {
                    Visibility visibility = (Visibility)value;
                    if (visibility == Visibility.Visible)
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Visible;
                    }
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            catch (Exception)
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The binding is one-way only.
        /// </summary>
        public object ConvertBack(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System.Windows.Data;
using System;
using System.Windows.Controls;
using System.Windows;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// datagird绑定布尔值，显示的数据源的显隐绑定
    /// </summary>
    public class VisibleOppositeConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Inverts visibility: Visible gives Collapsed, and Hidden or Collapsed gives Visible. Any
        /// other type, and null (which throws on GetType), gives Collapsed.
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

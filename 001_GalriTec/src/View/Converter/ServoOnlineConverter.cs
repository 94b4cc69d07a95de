using System;
using System.Windows.Data;
using System.Windows.Media;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// Online flag to brush: true gives green and false gives Gainsboro. Null or a non-bool returns
    /// null because the cast throws.
    /// </summary>
    public class ServoOnlineConverter: IValueConverter
    {
        public object Convert(object value,Type TargetType,object parameter,System.Globalization.CultureInfo culture)
        {
            try
            {
                bool ReadFlag = (bool)value;
                if (ReadFlag)
                {
                    return new SolidColorBrush(Colors.Green);
                }
                else
                {
                    return new SolidColorBrush(Colors.Gainsboro);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

using System;
using System.Windows.Data;
using System.Windows.Media;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// Status flag to brush: true gives red and false gives Gainsboro. Null or a non-bool returns
    /// null. A new brush is made on every call.
    /// </summary>
    public class ServoStatusConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                bool ReadFlag = (bool)value;
                if (!ReadFlag)
                {
                    return new SolidColorBrush(Colors.Gainsboro);
                }
                else
                {
                    return new SolidColorBrush(Colors.Red);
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

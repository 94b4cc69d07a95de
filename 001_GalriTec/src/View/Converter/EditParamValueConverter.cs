using GalriTec.View.DockPage;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalriTec.View.Converter
{
    public class EditParamValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// The row comes from the DataContext of the cell in value[1], and column 3 is returned as
        /// stored. A missing cell or row, or too few values, gives null.
        /// </summary>
        public object Convert(object[] value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                DataGridCell current = value[1] as DataGridCell;
                if (current == null) return null;
                DataRowView drv = current.DataContext as DataRowView;
                if (drv == null) return null;
                return drv.Row[3];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

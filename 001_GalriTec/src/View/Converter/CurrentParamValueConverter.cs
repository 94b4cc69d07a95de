using GalriTec.View.DockPage;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// 参数当前值多重值绑定转换器
    /// </summary>
    public class CurrentParamValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Only value[1] is used. The row comes from the cell's DataContext, and column 2 is
        /// returned as stored. A missing cell or row, or fewer than two values, gives null.
        /// </summary>
        public object Convert(object[] value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                DataGridCell current = value[1] as DataGridCell;
                if (current == null) return null;
                DataRowView drv = current.DataContext as DataRowView;
                if (drv == null) return null;
                return drv.Row[2];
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

using GalriTec.View.DockPage;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// 当前值的多重值绑定
    /// </summary>
    public class CurrentValueBgMulitConverter1 : IMultiValueConverter
    {
        /// <summary>
        /// 获取当前值
        /// </summary>
        public object Convert(object[] value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the row view in value[0] and the cell in value[1], and returns CurrentValue
            // of the CurrentParameterValue in column 2 (column 3 holds the edit value). Another
            // type there, or too few values, ends in null.
            try
            {
                DataRowView drv = value[0] as DataRowView;
                if (drv == null) return null;//新增一行时，会进入，防止空指针
                DataGridCell current = value[1] as DataGridCell;
                if (current == null) return null;
                CurrentParameterValue cpv = drv.Row[2] as CurrentParameterValue;
                return cpv.CurrentValue;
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

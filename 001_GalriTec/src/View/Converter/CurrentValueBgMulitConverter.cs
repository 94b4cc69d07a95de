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
    public class CurrentValueBgMulitConverter : IMultiValueConverter
    {
        /// <summary>
        /// 设置datagridview的背景色
        /// </summary>
        public object Convert(object[] value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Reads column 2 through ItemArray, which builds a copy of all row values, and returns
            // its CurrentBackground. A missing DataRowView, or another type in column 2, gives
            // null.
            try
            {
                DataRowView drv = value[0] as DataRowView;
                if (drv == null) return null;//新增一行时，会进入，防止空指针
                var d = drv.Row.ItemArray[2] as CurrentParameterValue;
                return d.CurrentBackground;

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

using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using System.Data.SqlTypes;


namespace GalriTec.View.Converter
{
    /// <summary>
    /// datagrid指定行背景变色
    /// </summary>
    public class SpecialRowBackGroundConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Gray for a DataGridRow whose DataRowView has IsRegisterBitsPlace parsing as true,
        /// Transparent otherwise. A null value, a missing column or unparsable text throws and is
        /// caught as Transparent.
        /// </summary>
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value.GetType() == typeof(DataGridRow))
                {
                    DataGridRow dataGridRow = (DataGridRow)value;
                    var drv = ((System.Data.DataRowView)dataGridRow.DataContext);
                    if (bool.Parse(drv.Row["IsRegisterBitsPlace"].ToString()))
                    {
                        return Brushes.Gray;
                    }
                    else
                    {
                        return Brushes.Transparent;
                    }
                }
                else
                {
                    return Brushes.Transparent;
                }
            }
            catch (Exception)
            {
                return Brushes.Transparent;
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

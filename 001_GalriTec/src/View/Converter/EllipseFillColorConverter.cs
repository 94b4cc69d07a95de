using GalriTec.View.DockPage;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace GalriTec.View.Converter
{
    /// <summary>
    /// Returns the EllipseColor stored in the row's FillColor column. It returns null when value[0]
    /// is not a DataRowView, when value[1] is not a DataGridCell, or when that column is missing or
    /// holds another type.
    /// </summary>
    public class EllipseFillColorConverter2 : IMultiValueConverter
    {
        public object Convert(object[] value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                DataRowView rowView = value[0] as DataRowView;
                if (rowView == null)
                {
                    return null;
                }
                DataGridCell dgCell = value[1] as DataGridCell;
                DataRowView rowView1 = dgCell.DataContext as DataRowView;
                EllipseColor ellipseColor = (EllipseColor)rowView.Row["FillColor"];
                return ellipseColor;

            }
            catch (Exception)
            {
                return null;
            }
        }
        public Object[] ConvertBack(object value, Type[] TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Indirect lookup: the row's FillColorColumn holds the index of the column whose value is
    /// returned. Only an exact DataGridCell is looked up; any other value, null, or a failure gives
    /// Gainsboro.
    /// </summary>
    public class EllipseFillColorConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value.GetType() == typeof(DataGridCell))
                {                    
                    DataGridCell dgCell = (DataGridCell)value;
                    DataRowView rowView = (DataRowView)dgCell.DataContext;
                    int colorColumnIndex = (int)rowView["FillColorColumn"];
                    return rowView[colorColumnIndex];
                }
                return Brushes.Gainsboro;
            }
            catch (Exception)
            {
                return Brushes.Gainsboro;
            }
        }
        public object ConvertBack(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

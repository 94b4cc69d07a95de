using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;

using ZENRETIXWindow.Controls;
using GalriTec;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// paramItemEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParamItemEditWindow : BlueWindow
    {
        /// <summary>
        /// isSelect says whether the option list is on, and index is the row index given to the
        /// constructor, returned unchanged. The two lists run in parallel, so item i pairs with
        /// value i.
        /// </summary>
        public delegate void ParamItemEditCallBack(bool isSelect, int index, string descrition, List<string> selectItem, List<string> selectData);
        private DataView selectDv;
        public ParamItemEditCallBack paramItemEditCallBack;
        private int rowIndex;

        public ParamItemEditWindow(string name,int index, string descrition, List<string> selectItem, List<string> selectData)
        {
            InitializeComponent();
            titleTBlock.Text = name;
            rowIndex = index;
            WindowShowInit(descrition, selectItem, selectData);
        }

        /// <summary>
        /// 参数编辑界面初始化
        /// </summary>
        /// <param name="descrition">参数描述信息</param>
        /// <param name="selectItem">参数选择项集合</param>
        /// <param name="selectData">参数选择对应值集合</param>
        private void WindowShowInit(string descrition,List<string> selectItem,List<string> selectData)
        {
            desTBox.Text = descrition;
            DataTable dt = new DataTable();
            dt.Columns.Add("numColumn");
            dt.Columns.Add("desColumn");
            dt.Columns.Add("dataColumn");
            // Options are shown only when both lists are non-empty and the same length. Otherwise
            // the list is switched off and one blank row numbered "0" is left, so the add button
            // still has a row to select.
            if (selectItem.Count != 0 && selectItem.Count == selectData.Count)
            {
                selectCheBox.IsChecked = true;
                for (int i = 0; i < selectItem.Count; i++)
                {
                    DataRow dr= dt.NewRow();
                    // Column 0 must equal the row's position in the table, because add, up and
                    // down parse it as the row index.
                    dr[0] = i.ToString();
                    dr[1] = selectItem[i];
                    dr[2] = selectData[i];
                    dt.Rows.Add(dr);
                }
            }
            else
            {
                selectCheBox.IsChecked = false;
                DataRow dr = dt.NewRow();
                dr[0] = "0";
                dt.Rows.Add(dr);
            }
            selectDv = dt.DefaultView;
            selectDataGrid.ItemsSource = selectDv;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            string desStr=desTBox.Text;
            List<string> itemStr = new List<string>();
            List<string> dataStr = new List<string>();
            // With the option list off, empty lists are returned even if the grid still holds
            // rows.
            if (selectCheBox.IsChecked == true)
            {
                for (int i = 0; i < selectDv.Table.Rows.Count; i++)
                {
                    // A row with an empty description or value cancels the whole OK: a warning is
                    // shown and the window stays open.
                    if (selectDv.Table.Rows[i][1].ToString() != ""
                        && selectDv.Table.Rows[i][2].ToString() != "")
                    {
                        itemStr.Add(selectDv.Table.Rows[i][1].ToString());
                        dataStr.Add(selectDv.Table.Rows[i][2].ToString());
                    }
                    else
                    {
                        ViewHandler warnView = new ViewHandler();
                        warnView.WarningWindowOpen("ParamEditWarnLang");
                        return;
                    }
                }
            }
            paramItemEditCallBack(selectCheBox.IsChecked.Value, rowIndex, desStr, itemStr, dataStr);
            this.Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Enter is let through so a value cell edit can be committed.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.OemPeriod)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Decimal)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Subtract)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Return)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Inserts a blank row after the selected one, then renumbers every row. For example, with
        /// rows 0–2 and row 1 selected, the new row becomes 2 and the old row 2 becomes 3.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            if (selectDataGrid.SelectedItem != null)
            {
                DataRowView drView = (DataRowView)selectDataGrid.SelectedItem;
                int index = Convert.ToInt32(drView.Row[0]);
                DataRow dr = selectDv.Table.NewRow();
                selectDv.Table.Rows.InsertAt(dr, index + 1);
                for (int i = 0; i < selectDv.Table.Rows.Count; i++)
                {
                    selectDv.Table.Rows[i][0] = i.ToString();
                }
            }
        }

        /// <summary>
        /// Copies the row, inserts the copy above the previous row, then removes the original,
        /// which has shifted to index+1. For index 2, the copy is numbered 1, the old row 1 becomes
        /// 2, and the original at 3 is removed.
        /// </summary>
        private void upBtn_Click(object sender, RoutedEventArgs e)
        {
            if (selectDataGrid.SelectedItem != null)
            {
                DataRowView drView = (DataRowView)selectDataGrid.SelectedItem;
                int index = Convert.ToInt32(drView.Row[0]);
                if (index - 1 >= 0)
                {
                    DataRow dr = selectDv.Table.NewRow();
                    dr.ItemArray = selectDv.Table.Rows[index].ItemArray;
                    dr[0] = index - 1;
                    selectDv.Table.Rows[index-1][0] = index;
                    selectDv.Table.Rows.InsertAt(dr, index - 1);
                    selectDv.Table.Rows.RemoveAt(index + 1);
                    selectDataGrid.SelectedIndex = index - 1;
                }
            }
        }

        /// <summary>
        /// Swaps the numbers first so the copy carries index+1. The copy goes in after the next
        /// row, then the original at index is removed. For index 1, the copy lands at 2.
        /// </summary>
        private void downBtn_Click(object sender, RoutedEventArgs e)
        {
            if (selectDataGrid.SelectedItem != null)
            {
                DataRowView drView = (DataRowView)selectDataGrid.SelectedItem;
                int index = Convert.ToInt32(drView.Row[0]);
                if (index + 1 < selectDv.Table.Rows.Count)
                {
                    DataRow dr = selectDv.Table.NewRow();
                    selectDv.Table.Rows[index][0] = selectDv.Table.Rows[index+1][0];
                    selectDv.Table.Rows[index+1][0] = index;
                    dr.ItemArray = selectDv.Table.Rows[index].ItemArray;
                    selectDv.Table.Rows.InsertAt(dr, index + 2);
                    selectDv.Table.Rows.RemoveAt(index);
                    selectDataGrid.SelectedIndex = index + 1;
                }
            }
        }

        /// <summary>
        /// The DataGrid has already deleted the rows by the time KeyUp fires. This renumbers the
        /// remaining rows, and if none are left it switches the list off and restores the single
        /// "0" row.
        /// </summary>
        private void selectDataGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (selectDataGrid.SelectedItems != null)
            {
                if (e.Key == Key.Delete)
                {
                    for (int i = 0; i < selectDv.Table.Rows.Count; i++)
                    {
                        selectDv.Table.Rows[i][0] = i.ToString();
                    }
                    if (selectDv.Table.Rows.Count == 0)
                    {
                        selectCheBox.IsChecked = false;
                        DataRow dr = selectDv.Table.NewRow();
                        dr[0] = "0";
                        selectDv.Table.Rows.Add(dr);
                    }
                }
            }
        }
    }
}

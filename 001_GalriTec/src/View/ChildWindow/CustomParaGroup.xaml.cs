using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// CustomParaGroup.xaml 的交互逻辑
    /// </summary>
    public partial class CustomParaGroup : ZENRETIXWindow.Controls.BlueWindow
    {
        #region 自定分组参数界面全局变量
        /// <summary>
        /// The window closes only when this callback returns true.
        /// </summary>
        public delegate bool CustomParaGroupCallBack(DataTable dt, string CurrentTableName, string OriginalTableName);   //自定义组别回调
        public CustomParaGroupCallBack customParaGroupCallBack2; //组别回调
        private System.Data.DataView customDv;      //自定义组dataView
        List<string> CustomParaList = new List<string>();   //自定义组List
        private string SourceTableName;      //原组名
        public List<string> hiddenColumn = new List<string>();  //隐藏的列表
        List<string> GroupNameList;  //原组名列表
        /// <summary>
        /// codeList mirrors the first-column values of the custom table and is used to refuse
        /// duplicates. It must change with every row added or removed.
        /// </summary>
        List<string> codeList = new List<string>();         //可读code列表
        #endregion

        #region 自定义参数组初始化
        /// <summary>
        /// 轴参数组
        /// </summary>
        /// <param name="SourceDt"></param>
        /// <param name="SourceGroupNameList"></param>
        /// <param name="tableCount"></param>
        /// <param name="customDt"></param>
        /// <param name="tableName"></param>
        public CustomParaGroup(System.Data.DataTable SourceDt, List<string> SourceGroupNameList, int tableCount, System.Data.DataTable customDt, string tableName)
        {
            this.InitializeComponent();
            GroupNameList = new List<string>(SourceGroupNameList);
            // Codes already in the group are seeded, so editing a group still detects duplicates.
            for (int i = 0; i < customDt.Rows.Count; i++)
            {
                codeList.Add(customDt.Rows[i][0].ToString());
            }
            // An empty source name marks a new group. OkBtn_Click relies on this rule.
            SourceTableName = tableName;   //原组名

            if (tableName == "")
            {
                // The default name is the resource text plus tableCount + 1. For example, a
                // tableCount of 2 gives the resource text followed by "3".
                tableName = (string)this.TryFindResource("CustomTableLang") + (tableCount + 1).ToString();   //自定义 组别
            }
            // The table name and the text box start with the same value.
            customDt.TableName = GroupNameTBox.Text = tableName;
            customDv = customDt.DefaultView;
            ResParamDataGrid.ItemsSource = SourceDt.DefaultView;
            CustomParamDataGrid.ItemsSource = customDv;
        }

        /// <summary>
        /// 全局参数组
        /// </summary>
        /// <param name="SourceDt"></param>
        /// <param name="SourceGroupNameList"></param>
        /// <param name="tableCount"></param>
        /// <param name="customDt"></param>
        /// <param name="tableName"></param>
        /// <param name="axisStr"></param>
        public CustomParaGroup(System.Data.DataTable SourceDt, List<string> SourceGroupNameList, int tableCount, System.Data.DataTable customDt, string tableName, string axisStr)
        {
            this.InitializeComponent();
            GroupNameList = new List<string>(SourceGroupNameList);
            for (int i = 0; i < customDt.Rows.Count; i++)
            {
                codeList.Add(customDt.Rows[i][0].ToString());
            }
            SourceTableName = tableName;   //原组名

            if (tableName == "")
            {
                // Same as the axis constructor, but the default name is prefixed with axisStr.
                tableName = axisStr + (string)this.TryFindResource("CustomTableLang") + (tableCount + 1).ToString();   //自定义 组别
            }
            customDt.TableName = GroupNameTBox.Text = tableName;
            customDv = customDt.DefaultView;
            ResParamDataGrid.ItemsSource = SourceDt.DefaultView;
            CustomParamDataGrid.ItemsSource = customDv;
        }
        #endregion

        #region 右边移动并增加单元格
        /// <summary>
        /// 按钮→ 右移动按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.IList list = this.ResParamDataGrid.SelectedItems;
            foreach (DataRowView item in list)
            {
                // An empty table takes the row without a duplicate check.
                if (customDv.Table.Rows.Count == 0)
                {
                    WarningTb.Visibility = Visibility.Collapsed;
                    customDv.Table.Rows.Add(item.Row.ItemArray);
                }
                else
                {
                    bool contain = codeList.Contains(item.Row.ItemArray[0].ToString());//可读code
                    if (!contain)
                    {
                        WarningTb.Visibility = Visibility.Collapsed;
                        customDv.Table.Rows.Add(item.Row.ItemArray);
                    }
                    else
                    {
                        // The warning state is set again for every row, so after the loop it
                        // reflects the last selected row. A duplicate is skipped and its code is
                        // not added again.
                        WarningTb.Visibility = Visibility.Visible;
                        continue;
                    }
                }
                codeList.Add(item.Row.ItemArray[0].ToString());
            }
        }
        #endregion

        #region 左相反移动并删除单元格

        /// <summary>
        /// 按钮→ 左移动按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.IList list = this.CustomParamDataGrid.SelectedItems;
            int i = list.Count;
            // Removing a row also drops it from the grid's selection, so the selection is walked
            // from the end to keep the remaining indices valid.
            for (int j = i - 1; j >= 0; j--)
            {
                DataRowView drv1 = (DataRowView)list[j];
                string delCode = drv1.Row.ItemArray[0].ToString();
                int r = customDv.Table.Rows.IndexOf(drv1.Row);
                customDv.Table.Rows.RemoveAt(r);
                // Remove drops one matching code, which keeps codeList equal to the table rows.
                codeList.Remove(delCode);
            }
        }
        #endregion

        #region  双击添加和删除参数
        /// <summary>
        /// 自定义参数组双击删除自定义参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomParamDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LeftBtn_Click(null, null);
        }

        /// <summary>
        /// 双击资源参数表添加自定义参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParaDg_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RightBtn_Click(null, null);
        }
        #endregion

        /// <summary>
        /// 自定义参数组页面上取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region 自定义参数组页面上按钮确定
        /// <summary>
        /// 自定义参数组页面上按钮确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            WaringExstLable.Visibility = Visibility.Hidden;
            string tableName = GroupNameTBox.Text;
            if (tableName != "" && customDv.Table.Rows.Count != 0)
            {
                // A name not in the list is always accepted. When editing (source name not empty),
                // a name already in the list is accepted too. Only a new group with an existing
                // name shows the warning.
                if ((GroupNameList.Contains(tableName) && SourceTableName != "") || (!GroupNameList.Contains(tableName)))
                {
                    // Rows are sorted ascending by the first column, so the table handed to the
                    // callback keeps that order.
                    customDv.Sort = string.Format("{0} ASC", customDv.Table.Columns[0].ColumnName);
                    // An empty SourceTableName tells the callback that this is a new group.
                    bool res = customParaGroupCallBack2(customDv.ToTable(), tableName, SourceTableName);    //组名
                    if (res)
                    {
                        this.Close();
                    }
                }
                else
                    WaringExstLable.Visibility = Visibility.Visible;   
            }
            else
            {
                WaringExstLable.Visibility = Visibility.Hidden;   
                ViewHandler viewHandler = new ViewHandler();
                // This warning appears both for an empty name and for a group with no rows.
                viewHandler.WarningWindowOpen("CustomGroupNameWarnLang");    //“组名不能为空”
            }
        }

        /// <summary>
        /// 读取的配置文件名有效性
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool XmlJudge(string str)
        {
            bool value = false;
            string specialstr = @"^[0-9]*$";//数字
            if (str != "")
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(str[0].ToString(), specialstr))
                {
                    string xmlStr = str.Substring(0, 3).ToString();
                    if (xmlStr.ToUpper() != "XML")
                    { }
                }
            }
            return value;
        }

        /// <summary>
        /// 不同语言列显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParaDg_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (hiddenColumn.Contains(e.PropertyName))
            {
                e.Column.Visibility = Visibility.Collapsed;
            }
            // Only the column generated while the grid holds exactly one column gets this minimum
            // width.
            if (ResParamDataGrid.Columns.Count == 1)
            {
                e.Column.MinWidth = 120;
            }
        }

        /// <summary>
        /// 不同语言列显示隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomPaDg_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (hiddenColumn.Contains(e.PropertyName))
            {
                e.Column.Visibility = Visibility.Collapsed;
            }
            if (CustomParamDataGrid.Columns.Count == 1)
            {
                e.Column.MinWidth = 70;
            }
        }

        /// <summary>
        /// 自定义参数组界面上选定参数显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParaDg_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                System.Data.DataRowView catchRow = ResParamDataGrid.SelectedValue as System.Data.DataRowView;
                // The detail text comes from column 12 of the selected source row. With no
                // selection or too few columns, the exception path clears the text.
                DetailTb.Text = catchRow[12].ToString();
            }
            catch (System.Exception)
            {
                DetailTb.Text = "";
            }
        }

        #endregion

        /// <summary>
        /// 自定义参数组名gotFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupNameTeB_GotFocus(object sender, RoutedEventArgs e)
        {
            // SelectAll is deferred through the dispatcher so it runs after the focus change
            // completes. A direct call can be undone by the mouse click that gave focus.
            GroupNameTBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                GroupNameTBox.SelectAll();
            }));
        }
    }
}

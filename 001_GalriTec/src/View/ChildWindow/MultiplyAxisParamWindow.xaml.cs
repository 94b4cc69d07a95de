using GalriTec.InitConfiguration.FileHandle;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// MultiplyAxisParamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MultiplyAxisParamWindow : ZENRETIXWindow.Controls.BlueWindow
    {
        public SelsctReasultBack SelsctReasultCallBack;//选择的回调函数
        private bool isImportFile = false;
        /// <summary>
        /// The callback gets the selected axis numbers and the mode. Returning true closes the
        /// dialog; returning false keeps it open so the user can change the choice.
        /// </summary>
        public delegate bool SelsctReasultBack(List<int> isSelect, GalriTec.View.DockPage.MutiAxisOpMode mode);
        private View.DockPage.MutiAxisOpMode mode;
        /// <summary>
        /// Import mode builds check boxes so several axes can be chosen. Both save modes build
        /// radio buttons so exactly one axis is chosen. The first axis starts checked.
        /// </summary>
        public MultiplyAxisParamWindow(View.DockPage.MutiAxisOpMode mode)
        {
            InitializeComponent();
            this.mode = mode;
            switch (mode)
            {
                case View.DockPage.MutiAxisOpMode.ImportParameterFile:
                    this.mainTBox.Text = (string)this.TryFindResource("SelectImportFileLang");
                    this.Title =(string)this.TryFindResource("ImportFileLang");
                    break;
                case View.DockPage.MutiAxisOpMode.SaveAsParameterFile:
                    this.mainTBox.Text = (string)this.TryFindResource("SelectSaveAsFileLang");
                    this.Title = (string)this.TryFindResource("SaveParasLang");
                    break;
                case View.DockPage.MutiAxisOpMode.SaveParameterFile:
                    this.mainTBox.Text = (string)this.TryFindResource("SelectSaveFileLang");
                    this.Title = (string)this.TryFindResource("SaveParasLang");
                    break;
                default:
                    break;
            }
            // Axis numbers start at MainWindow.stationAddressMain. For example, a start of 1 with
            // 3 axes shows Axis1, Axis2 and Axis3. Tag keeps the same number as an int so
            // okBtn_Click can read it back.
            int AxisCount = MainWindow.AxisCount;
            for (int i = 0; i < AxisCount; i++)
            {
                if (mode == View.DockPage.MutiAxisOpMode.ImportParameterFile)
                {
                    CheckBox cb = new CheckBox();
                    cb.Content = (string)this.FindResource("AxisLang") + ((int)(MainWindow.stationAddressMain + i)).ToString();
                    if (i == 0)
                    {
                        cb.IsChecked = true;
                    }
                    else
                    {
                        cb.IsChecked = false;
                    }
                    cb.Margin = new Thickness(20, 0, 0, 5);
                    cb.Tag = (int)(MainWindow.stationAddressMain + i);
                    this.wrapSp.Children.Add(cb);
                }
                else
                {
                    // These radio buttons have no GroupName, so WPF groups them by their shared
                    // parent panel and checking one unchecks the others.
                    RadioButton rb = new RadioButton();
                    rb.Content = (string)this.FindResource("AxisLang") + ((int)(MainWindow.stationAddressMain + i)).ToString();
                    if (i == 0)
                    {
                        rb.IsChecked = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                    }
                    rb.Margin = new Thickness(20, 0, 0, 5);
                    rb.Tag = (int)(MainWindow.stationAddressMain + i);
                    this.wrapSp.Children.Add(rb);
                }
                
            }
        }
        /// <summary>
        /// 确定点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no callback set, OK does nothing and the window stays open.
            if (this.SelsctReasultCallBack != null)
            {
                List<int> selects = new List<int>();
                for (int i = 0; i < this.wrapSp.Children.Count; i++)
                {
                    // The cast only holds because the constructor built controls of the same kind
                    // for this mode.
                    if (mode == View.DockPage.MutiAxisOpMode.ImportParameterFile)
                    {
                        CheckBox cb = (CheckBox)this.wrapSp.Children[i];//判断选中的CheckBox
                        if (cb.IsChecked.Value)
                        {
                            selects.Add((int)cb.Tag);
                        }
                    }
                    else
                    {
                        RadioButton rb = (RadioButton)this.wrapSp.Children[i];//判断选中的RadioButton
                        if (rb.IsChecked.Value)
                        {
                            selects.Add((int)rb.Tag);
                            // Only one radio button can be checked, so the first hit is the
                            // answer.
                            break;
                        }
                    }
                }
                // In import mode the list can be empty if the user unchecks every axis; the
                // callback decides what that means.
                bool isClose=SelsctReasultCallBack(selects, this.mode);//回调成功则退出该窗口
                if (isClose)
                {
                    this.Close();
                }
            }
        }
        /// <summary>
        /// 取消点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// ParamSaveModelWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSaveModelWindow : ZENRETIXWindow.Controls.BlueWindow
    {
        /// <summary>
        /// The value is the string "null", not a null reference. It is reset on open and on cancel.
        /// </summary>
        public static string MachineSaveReasult = "null";
        public delegate void ParamModelCallBack(string num, bool isSaveBtn);
        public ParamModelCallBack paramModelCallBack;
        private string machineNum = "";
        private bool isSaveBtn = true;
        /// <summary>
        /// The model matching machineNum starts checked. Its code then reaches the field through
        /// btn_Checked, not through this parameter directly.
        /// </summary>
        public ParamSaveModelWindow(bool isSaveBtn, string machineNum)
        {
            InitializeComponent();
            MachineSaveReasult = "null";
            this.isSaveBtn = isSaveBtn;
            this.Owner = Application.Current.MainWindow;
            List<string> machineList = new List<string>();
            InitConfiguration.FileHandle.IniFileOperatoin initIni = new InitConfiguration.FileHandle.IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
            List<string> machineNumList = initIni.GetUnKnowStringValueList("AllMachineModel", "MachineModel");
            if (machineNumList.Count != 0)
            {
                foreach (var item in machineNumList)
                {
                    // TryFindResource returns null when a model has no "Machine<code>" text, which
                    // leaves that button's label empty.
                    machineList.Add(Application.Current.TryFindResource("Machine" + item) as string);
                }
                for (int i = 0; i < machineList.Count; i++)
                {
                    RadioButton rb = new RadioButton();
                    rb.GroupName = "machine";
                    rb.Content = machineList[i];
                    rb.Margin = new Thickness(0, 0, 20, 0);
                    rb.Tag = machineNumList[i];
                    // The handler is attached before IsChecked is set, so the preselected model
                    // also fires it and fills machineNum.
                    rb.Checked += btn_Checked;
                    if (machineNum == machineNumList[i])
                    {
                        rb.IsChecked = true;
                    }
                    this.wrapPanel.Children.Add(rb);
                }
            }
        }
        private void btn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            this.machineNum = rb.Tag.ToString();
        }
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The field starts empty, so OK is ignored until some model has been checked.
            if (machineNum != "")
            {
                if (this.paramModelCallBack != null)
                {
                    this.paramModelCallBack(this.machineNum, this.isSaveBtn);
                }
                this.Close();
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            MachineSaveReasult = "null";
            this.Close();
        }
    }
}

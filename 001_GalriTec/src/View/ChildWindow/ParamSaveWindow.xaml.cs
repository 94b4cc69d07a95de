using ZENRETIXWindow.Controls;
using GalriTec.View.DockPage;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// ParamSaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSaveWindow : BlueWindow
    {
        public ParamSaveWindow()
        {
            InitializeComponent();
        }

        private bool resultFlag;

        public ParameterSaveFile parameterSaveFileCallBack;

        public static string saveParamFilePath = "";

        /// <summary>
        /// The value passed is 1 for Save and 2 for Save As.
        /// </summary>
        public delegate bool ParameterSaveFile(int gradle);
        /// <summary>
        /// 按下保存窗口“确定”按钮响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (Convert.ToBoolean(SaveBtn.IsChecked))
            {
                resultFlag = parameterSaveFileCallBack.Invoke(1);

                // The drive result comes from ParamSaveModelWindow.MachineSaveReasult, and it
                // replaces the callback's return value. Any value other than "true" or "false"
                // keeps the dialog open and shows no message.
                if (ParamSaveModelWindow.MachineSaveReasult == "true")
                {
                    resultFlag = true;
                    this.Close();
                }
                else if (ParamSaveModelWindow.MachineSaveReasult == "false")
                {
                    resultFlag = false;
                    //警告
                    ViewHandler viewHandler = new ViewHandler();
                    viewHandler.WarningWindowOpen("SaveParaWarnLang");
                }
                else
                {
                    resultFlag = false;
                }


            }
            else if (Convert.ToBoolean(SaveAsBtn.IsChecked))
            {
                resultFlag = parameterSaveFileCallBack.Invoke(2);
                // An empty path ends the click with no message, and the dialog stays open.
                if (saveParamFilePath == "")
                {
                    return;
                }
                if (resultFlag == true)
                {
                    string SaveSuccessLang = (Application.Current.TryFindResource("SaveSuccessLang") as string) + "\n" + saveParamFilePath;
                    string ReminderTitleLang = Application.Current.TryFindResource("ReminderTitleLang") as string;
                    ViewHandler viewHandler = new ViewHandler();
                    viewHandler.FullReminderWindow(SaveSuccessLang);
                }
                else
                {
                    //警告
                    ViewHandler viewHandler = new ViewHandler();
                    viewHandler.WarningWindowOpen("SaveParaWarnLang");
                }
            }
            else if (Convert.ToBoolean(NoSaveBtn.IsChecked))
            {
                // Discarding counts as success, so Closing leaves CloseWindows unchanged.
                resultFlag = true;
                this.Close();
            }

        }

        /// <summary>
        /// 按下保存窗口“取消”按钮响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanelBtn_Click(object sender, RoutedEventArgs e)
        {
            ParameterSetPage.CloseWindows = false;
            this.Close();
        }

        /// <summary>
        /// Closing by any route while resultFlag is false, including the title bar, sets
        /// CloseWindows to false so the parameter page stays open.
        /// </summary>
        private void AuthorityWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!Convert.ToBoolean(resultFlag))
            {
                ParameterSetPage.CloseWindows = false;
            }
        }
    }
}

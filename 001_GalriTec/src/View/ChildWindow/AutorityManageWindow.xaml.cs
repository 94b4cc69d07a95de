using GalriTec.Communication;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// AutorityManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AutorityManageWindow : ZENRETIXWindow.Controls.BlueWindow
    {
        #region 全局变量
        public delegate void AutorityManageDelefate(ParameterPermission selectPermission);  //权限等级回调
        public AutorityManageDelefate autorityManageCallBack; //权限等级回调
        public delegate void MutiAxisAuthWindowChange(ushort authorityLevel, ushort res);
        public static event MutiAxisAuthWindowChange MutiAxisAuthWindowChangeEvent;
        string FistPassword = "<FIRST_PASSWORD>";    //权限初始密码
        string SuperPasswod = "<SUPER_PASSWORD>";    //超级权限密码
        ParameterPermission selectPermission = ParameterPermission.None;    //返回的权限等级
        string authText = "";   //当前选择权限等级text
        #endregion

        #region 权限界面初始化
        /// <summary>
        /// 权限界面构造
        /// </summary>
        /// <param name="permission">权限等级</param>
        /// <param name="itemCount"></param>
        public AutorityManageWindow(ParameterPermission permission, int itemCount)
        {
            this.InitializeComponent();
            // The handler is removed again in AuthorityWindow_Closed. Without that, the static
            // event would keep this window alive and keep calling it after it closes.
            CommunicationControl.MutiAxisAuthorityResaultViewEvent += CommunicationControl_MutiAxisAuthorityResaultViewToWindowEvent;
            // When itemCount is 3 the zero level is hidden. Any other count shows it.
            if (itemCount == 3)
            {
                zeroAuthRadioBtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                zeroAuthRadioBtn.Visibility = Visibility.Visible;
            }
            // AuthorityOkBtn_Click casts these Tags back to ParameterPermission, so every radio
            // button must have its Tag before the first click. None of these Tags is None.
            zeroAuthRadioBtn.Tag = ParameterPermission.ZeroPermission;
            firstAuthRadioBtn.Tag = ParameterPermission.FirstPermission;
            secondAuthRadioBtn.Tag = ParameterPermission.SecondPermission;
            SuperAuthRadioBtn.Tag = ParameterPermission.SuperPermission;
            // Any level not listed here, such as None, starts with the first level selected.
            if (permission == ParameterPermission.ZeroPermission)
            {
                zeroAuthRadioBtn.IsChecked = true;
            }
            else if (permission == ParameterPermission.FirstPermission)
            {
                firstAuthRadioBtn.IsChecked = true;
            }
            else if (permission == ParameterPermission.SecondPermission)
            {
                secondAuthRadioBtn.IsChecked = true;
            }
            else if (permission == ParameterPermission.SuperPermission)
            {
                SuperAuthRadioBtn.IsChecked = true;
            }
            else
            {
                firstAuthRadioBtn.IsChecked = true;
            }

            passWordTBox.Focus();   //焦点聚焦至密码框
        }
        #endregion

        #region 服务数据权限界面响应
        /// <summary>
        /// 服务数据界面修改反馈
        /// </summary>
        /// <param name="CurrentValue"></param>
        /// <param name="dataRes"></param>
        private void CommunicationControl_MutiAxisAuthorityResaultViewToWindowEvent(ushort[] CurrentValue, ushort dataRes)
        {
            // Only a single-value result with dataRes 1 is taken as success. Any other result is
            // ignored and the window stays open.
            if (CurrentValue.Length == 1 && dataRes == 1)
            {
                // The handler can be reached from any thread, so the UI work is moved onto this
                // window's dispatcher.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //更新主界面上的权限
                    ViewHandler viewHandler = new ViewHandler();
                    // authText was set by the OK click that raised MutiAxisAuthWindowChangeEvent.
                    String msg = (String)this.FindResource("AuthorityChangeOKLang") + authText;    //权限已变更为
                    viewHandler.FullReminderWindow(msg, this);
                    if (autorityManageCallBack != null)
                    {
                        autorityManageCallBack(selectPermission);
                    }
                }));
            }
        }
        #endregion

        #region 页面按钮
        /// <summary>
        /// 权限确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AuthorityOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // The zero and first levels need no password. The second level needs one only when
            // AxisCount is 0. The super level always needs one.
            bool auhtorizeSuccess = false;
            if (zeroAuthRadioBtn.IsChecked == true)
            {
                authText = zeroAuthRadioBtn.Content.ToString();
                selectPermission = (ParameterPermission)zeroAuthRadioBtn.Tag;
                auhtorizeSuccess = true;
            }
            else if (firstAuthRadioBtn.IsChecked == true)
            {
                authText = firstAuthRadioBtn.Content.ToString();
                selectPermission = (ParameterPermission)firstAuthRadioBtn.Tag;
                auhtorizeSuccess = true;
            }
            else if (secondAuthRadioBtn.IsChecked == true)
            {
                if (MainWindow.AxisCount > 0)
                {
                    authText = secondAuthRadioBtn.Content.ToString();
                    selectPermission = (ParameterPermission)secondAuthRadioBtn.Tag;
                    auhtorizeSuccess = true;
                }
                else
                {
                    authText = secondAuthRadioBtn.Content.ToString();
                    string passWord = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(System.Runtime.InteropServices.Marshal.SecureStringToBSTR(passWordTBox.SecurePassword));
                    // The input is upper-cased before the compare, so letter case typed by the
                    // user does not matter. The stored value must be upper case to ever match.
                    if (passWord.ToUpper() == FistPassword)
                    {
                        selectPermission = (ParameterPermission)secondAuthRadioBtn.Tag;
                        auhtorizeSuccess = true;
                    }
                    else
                    {
                        //授权失败，密码错误
                    }
                }
            }
            else if (SuperAuthRadioBtn.IsChecked == true)
            {
                authText = SuperAuthRadioBtn.Content.ToString();
                string passWord = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(System.Runtime.InteropServices.Marshal.SecureStringToBSTR(passWordTBox.SecurePassword));
                if (passWord.ToUpper() == SuperPasswod)
                {
                    selectPermission = (ParameterPermission)SuperAuthRadioBtn.Tag;
                    auhtorizeSuccess = true;
                }
                else
                {
                    //授权失败，密码错误
                }
            }
            if (auhtorizeSuccess)
            {
                PasswordErrorTb.Visibility = Visibility.Hidden;
                ChangeAuthorityTBlock.Visibility = Visibility.Visible;
                // With axes present and all connected, the level is only requested here. The
                // callback comes from the result handler, and this path does not close the window.
                if (MainWindow.AxisCount > 0 && MainWindow.OnConnectionToAll)
                {
                    if (MutiAxisAuthWindowChangeEvent != null)
                    {
                        MutiAxisAuthWindowChangeEvent((ushort)selectPermission, 1);
                    }
                }
                else
                {
                    // On success selectPermission is never None, so AuthorityWindow_Closed will
                    // not report None after this close.
                    if (autorityManageCallBack != null)
                    {
                        autorityManageCallBack(selectPermission);
                    }
                    this.Close();
                }
            }
            else
            {
                // A failed check leaves selectPermission unchanged.
                PasswordErrorTb.Visibility = Visibility.Visible;
                ChangeAuthorityTBlock.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AuthorityCanelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 不同权限界面切换
        /// <summary>
        /// 不同权限下界面的切换
        /// </summary>
        private void UserAuthority()
        {
            // The password box is enabled only for the cases that check a password in
            // AuthorityOkBtn_Click. The two must stay in step.
            if (zeroAuthRadioBtn.IsChecked == true)
            {
                passWordTBox.IsEnabled = false;
            }
            else if (firstAuthRadioBtn.IsChecked == true)
            {
                passWordTBox.IsEnabled = false;
            }
            else if (MainWindow.AxisCount > 0 && secondAuthRadioBtn.IsChecked == true)
            {
                passWordTBox.IsEnabled = false;
            }
            else
            {
                passWordTBox.IsEnabled = true;
                passWordTBox.SelectAll();   //密码框中字符全选
            }
        }

        private void ZeroAuthRadioBtn_Click(object sender, RoutedEventArgs e)
        {
            UserAuthority();
        }

        private void FirstAuthRadioBtn_Click(object sender, RoutedEventArgs e)
        {
            UserAuthority();
        }

        private void SecondAuthRadioBtn_Click(object sender, RoutedEventArgs e)
        {
            UserAuthority();
        }

        private void SuperAuthRadioBtn_Click(object sender, RoutedEventArgs e)
        {
            UserAuthority();
        }
        #endregion

        #region 降级授权界面关闭时
        /// <summary>
        /// 权限窗口关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AuthorityWindow_Closed(object sender, EventArgs e)
        {
            CommunicationControl.MutiAxisAuthorityResaultViewEvent -= CommunicationControl_MutiAxisAuthorityResaultViewToWindowEvent;
            // None here means no level was accepted, for example after cancel, and the owner is
            // told so.
            if (selectPermission == ParameterPermission.None)
            {
                autorityManageCallBack(ParameterPermission.None);
            }
            this.Owner = null;
        }
        #endregion

        /// <summary>
        /// 权限窗口密码框焦点聚拢确定键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void passWordTBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Any key hides the old error text.
            PasswordErrorTb.Visibility = Visibility.Hidden;
            if (e.Key == System.Windows.Input.Key.Enter || e.Key == System.Windows.Input.Key.Return)
            {
                // Handled stays false, so Enter keeps routing after the OK logic runs.
                e.Handled = false;
                AuthorityOkBtn_Click(null, null);
            }
        }
    }
}

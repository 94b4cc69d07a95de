using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ZENRETIXWindow.Controls;
using GalriTec.InitConfiguration.FileHandle;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// systemConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemConfigWindow : BlueWindow
    {
        public delegate void SystemConfigDelegate(string[] configUnfo);
        public SystemConfigDelegate SystemConfigCallBack;
        private string[] configInfo;

        /// <summary>
        /// Loads the write delay from BasicInit.ini [ParameterConfig] DefaultWriteSleep and the
        /// read point count from ScopeInit.ini [BasicConfig] ReadPointNum. Both paths are built
        /// from the current working directory, not the executable's folder.
        /// </summary>
        public SystemConfigWindow()
        {
            InitializeComponent();
            string proFolder = System.Environment.CurrentDirectory;
            string basicInitPath = proFolder + @"\Init\Config\BasicInit.ini";
            IniFileOperatoin basicInitINIfile11 = new IniFileOperatoin(basicInitPath);
            paraSleepTBox.Text = basicInitINIfile11.ReadValueIniFile("ParameterConfig", "DefaultWriteSleep");
            string proFolder1 = System.Environment.CurrentDirectory;
            string scopeInitPath = proFolder1 + @"\Init\Config\ScopeInit.ini";
            IniFileOperatoin scopeInitINIfile1 = new IniFileOperatoin(scopeInitPath);
            triNumTBox.Text = scopeInitINIfile1.ReadValueIniFile("BasicConfig", "ReadPointNum");
        }

        /// <summary>
        /// Saves both values as raw text, with no parsing, then passes them on in the order write
        /// delay, read point count.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string proFolder = System.Environment.CurrentDirectory;
                string basicInitPath = proFolder + @"\Init\Config\BasicInit.ini";
                IniFileOperatoin basicInitINIfile11 = new IniFileOperatoin(basicInitPath);
                basicInitINIfile11.WriteValueIniFle("ParameterConfig", "DefaultWriteSleep", paraSleepTBox.Text);
                string proFolder1 = System.Environment.CurrentDirectory;
                string scopeInitPath = proFolder1 + @"\Init\Config\ScopeInit.ini";
                IniFileOperatoin scopeInitINIfile1 = new IniFileOperatoin(scopeInitPath);
                scopeInitINIfile1.WriteValueIniFle("BasicConfig", "ReadPointNum", triNumTBox.Text);
            }
            catch (Exception)
            {

            }
            // If either write throws, any later write is skipped, but the callback still gets the
            // typed text and the window still closes.
            configInfo = new string[]{
                paraSleepTBox.Text,
                triNumTBox.Text
            };
            // The callback is optional; the window closes whether or not one is set.
            if (SystemConfigCallBack != null)
            {
                SystemConfigCallBack(configInfo);
            }
            this.Close();
        }

        private void canelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void paraSleepTBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Deferred so the selection is applied after the focus and mouse handling, which would
            // otherwise reset it.
            paraSleepTBox.Dispatcher.BeginInvoke(new Action(delegate
            {
                paraSleepTBox.SelectAll();
            }));
        }

        private void triNumTBox_GotFocus(object sender, RoutedEventArgs e)
        {
            triNumTBox.Dispatcher.BeginInvoke(new Action(delegate
            {
                triNumTBox.SelectAll();
            }));
        }

        //TextBox中只能输入数值
        private void MyKeyDown(object sender, KeyEventArgs e)
        {
            // Only digits, the numpad minus, the arrow keys and Tab get through; Backspace, Delete
            // and the main-keyboard minus are blocked.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Subtract)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Up)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Down)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Right)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Left)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Tab)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}

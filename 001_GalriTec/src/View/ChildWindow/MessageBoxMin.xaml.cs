using GalriTec.InitConfiguration.FileHandle;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// MessageBoxMin.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxMin : ZENRETIXWindow.Controls.BlueWindow
    {
        public static bool MessageBoxMinOpen = false;
        public MessageBoxMin()
        {
            InitializeComponent();
            MessageBoxMinOpen = true;
            // The event is static, so the handler must be removed again on close or the closed
            // window keeps receiving it.
            MainWindow.MessageBoxMinStateEvent += MainWindow_MessageBoxMinStateEvent;
        }
        private void MainWindow_MessageBoxMinStateEvent(bool isMin)
        {
            // Invoke runs the handler on this window's thread whichever thread raises the event.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (isMin)
                {
                    this.Activate();
                }
                else
                {
                    this.Close();
                }
            }));
        }

        private void MessageBoxWindow_Closd(object sender, EventArgs e)
        {
            MainWindow.MessageBoxMinStateEvent -= MainWindow_MessageBoxMinStateEvent;
            MessageBoxMinOpen = false;
            Application.Current.MainWindow.Activate();
        }
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // OK only minimizes; the window stays subscribed until the main window sends false or
            // it is closed.
            this.WindowState = WindowState.Minimized;
        }
    }
}

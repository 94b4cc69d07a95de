using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;

using ZENRETIXWindow.Controls;
using GalriTec;
using GalriTec.InitConfiguration.FileHandle;
using System.Windows.Threading;



namespace GalriTec.View.ChildWindow.UserWindow
{
    /// <summary>
    /// motorSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MotorSetWindow : BlueWindow
    {
        /// <summary>
        /// Set when any instance finishes loading; this class never clears it.
        /// </summary>
        public static bool windowOpen = false;
        
        public MotorSetWindow()
        {
            InitializeComponent();
        }

        private void aboutWindow_Loaded(object sender, RoutedEventArgs e)
        {
            windowOpen = true;
        }
    }
}

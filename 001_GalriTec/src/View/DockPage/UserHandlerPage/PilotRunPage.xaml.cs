using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage.UserHandlerPage
{
    /// <summary>
    /// PilotRunPage.xaml 的交互逻辑
    /// </summary>
    public partial class PilotRunPage : Page
    {
        /// <summary>
        /// Static, so every instance shares one flag; this class only ever sets it true.
        /// </summary>
        public static bool PROpen = false;
        public PilotRunPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            PROpen = true;
        }
    }
}

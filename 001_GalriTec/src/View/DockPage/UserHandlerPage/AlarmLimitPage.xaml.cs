using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage.UserHandlerPage
{
    /// <summary>
    /// AlarmLimitPage.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmLimitPage : Page
    {
        /// <summary>
        /// Static, so every instance shares one flag; this class only ever sets it true.
        /// </summary>
        public static bool ALOpen = false;
        public AlarmLimitPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ALOpen = true;
        }
    }
}

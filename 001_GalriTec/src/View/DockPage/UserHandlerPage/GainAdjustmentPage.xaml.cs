using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage.UserHandlerPage
{
    /// <summary>
    ///  GainAdjustmentPage.xaml 的交互逻辑
    /// </summary>
    public partial class GainAdjustmentPage : Page
    {
        public static bool GAOpen = false;
        public GainAdjustmentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded may fire again when re-added to the tree; repeating this is harmless.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            GAOpen = true;
        }
    }
}

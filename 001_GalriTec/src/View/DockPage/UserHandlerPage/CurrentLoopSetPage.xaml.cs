using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage.UserHandlerPage
{
    /// <summary>
    /// CurrentLoopSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentLoopSetPage : Page
    {
        public static bool CLOpen = false;
        public CurrentLoopSetPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded may fire again when re-added to the tree; repeating this is harmless.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            CLOpen = true;
        }
    }
}

using GalriTec.Communication;
using System.Windows;
using System.Windows.Controls;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// AssistFunctionPage.xaml 的交互逻辑
    /// </summary>
    public partial class AssistFunctionPage : Page
    {
        /// <summary>
        /// The XAML holds only an empty grid, so nothing else is set up here.
        /// </summary>
        public AssistFunctionPage()
        {
            InitializeComponent();
        }
    }
}

// Stand-in for the outside ZENRETIXWindow library, written from GalriTec's calls: the program uses
// BlueWindow only as the base class and XAML root of its windows, with plain Window members.
using System.Windows;

namespace ZENRETIXWindow.Controls
{
    /// <summary>
    /// The base window of GalriTec's main window and dialogs: a plain Window.
    /// </summary>
    public class BlueWindow : Window
    {
    }
}

// Stand-in for the outside AvalonDock library, written from GalriTec's calls: the controls of
// floating windows. Every content stays docked in this stand-in, so DockingManager.FloatingWindows
// is always empty and none of these is created; GalriTec's code casts to them when it looks for a
// floating page.
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    public abstract class LayoutFloatingWindowControl : Window
    {
    }

    public class LayoutDocumentFloatingWindowControl : LayoutFloatingWindowControl
    {
    }

    /// <summary>
    /// The control that shows a document, Model, in a floating window.
    /// </summary>
    public class LayoutDocumentControl : Control
    {
        public LayoutContent Model { get; }
    }
}

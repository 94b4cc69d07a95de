// Stand-in for the outside AvalonDock library, written from GalriTec's calls: DockingManager
// shows its LayoutRoot, each panel as a row or column of its children and each pane as tabs.
// Nothing floats, auto-hides or is dragged here.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty("Layout")]
    public class DockingManager : Control
    {
        public static readonly DependencyProperty DocumentHeaderTemplateProperty =
            DependencyProperty.Register("DocumentHeaderTemplate", typeof(DataTemplate), typeof(DockingManager));

        private readonly Border host = new Border();
        private readonly Dictionary<LayoutElement, FrameworkElement> views = new Dictionary<LayoutElement, FrameworkElement>();
        private LayoutRoot layout;

        public DockingManager()
        {
            // The view is built in code, so no theme template may replace it.
            OverridesDefaultStyle = true;
            AddLogicalChild(host);
            AddVisualChild(host);
        }

        public LayoutRoot Layout
        {
            get { return layout; }
            set
            {
                if (layout != null)
                {
                    layout.Manager = null;
                }
                layout = value;
                if (layout != null)
                {
                    layout.Manager = this;
                }
                UpdateView();
            }
        }

        /// <summary>
        /// The header of each document's tab, with the document as its data context.
        /// </summary>
        public DataTemplate DocumentHeaderTemplate
        {
            get { return (DataTemplate)GetValue(DocumentHeaderTemplateProperty); }
            set { SetValue(DocumentHeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Every content stays docked here, so there is never a floating window.
        /// </summary>
        public IEnumerable<LayoutFloatingWindowControl> FloatingWindows
        {
            get { return Enumerable.Empty<LayoutFloatingWindowControl>(); }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return host;
        }

        protected override IEnumerator LogicalChildren
        {
            get { return new object[] { host }.GetEnumerator(); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            host.Measure(constraint);
            return host.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            host.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        /// <summary>
        /// Brings the view in line with the layout. Each element keeps its view, so a page is not
        /// built again when the layout around it changes.
        /// </summary>
        internal void UpdateView()
        {
            LayoutPanel rootPanel = layout == null ? null : layout.RootPanel;
            host.Child = rootPanel == null ? null : ViewOf(rootPanel);
        }

        private FrameworkElement ViewOf(LayoutElement element)
        {
            FrameworkElement view;
            if (!views.TryGetValue(element, out view))
            {
                if (element is LayoutDocumentPane)
                {
                    view = new LayoutPaneControl(this, ((LayoutDocumentPane)element).Children);
                }
                else if (element is LayoutAnchorablePane)
                {
                    view = new LayoutPaneControl(this, ((LayoutAnchorablePane)element).Children);
                }
                else
                {
                    view = new Grid();
                }
                views.Add(element, view);
            }
            Grid grid = view as Grid;
            if (grid != null)
            {
                ArrangeChildren(grid, element);
            }
            return view;
        }

        /// <summary>
        /// Lays a group's children out in one row (one column for a vertical panel); each child
        /// takes its DockWidth, an empty pane no room.
        /// </summary>
        private void ArrangeChildren(Grid grid, LayoutElement group)
        {
            LayoutPanel panel = group as LayoutPanel;
            bool vertical = panel != null && panel.Orientation == Orientation.Vertical;
            List<LayoutElement> children = group.ChildElements.ToList();
            List<FrameworkElement> childViews = children.Select(ViewOf).ToList();
            foreach (UIElement gone in grid.Children.Cast<UIElement>().Except(childViews).ToList())
            {
                grid.Children.Remove(gone);
            }
            grid.ColumnDefinitions.Clear();
            grid.RowDefinitions.Clear();
            for (int i = 0; i < children.Count; i++)
            {
                FrameworkElement childView = childViews[i];
                if (childView.Parent != grid)
                {
                    Panel oldGrid = childView.Parent as Panel;
                    if (oldGrid != null)
                    {
                        oldGrid.Children.Remove(childView);
                    }
                    grid.Children.Add(childView);
                }
                bool shown = !children[i].IsEmptyPane;
                childView.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
                if (vertical)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = shown ? new GridLength(1, GridUnitType.Star) : new GridLength(0) });
                    Grid.SetRow(childView, i);
                    Grid.SetColumn(childView, 0);
                }
                else
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = shown ? children[i].DockLength : new GridLength(0) });
                    Grid.SetColumn(childView, i);
                    Grid.SetRow(childView, 0);
                }
            }
        }
    }

    /// <summary>
    /// The view of a pane: one tab per content, in the pane's order.
    /// </summary>
    internal class LayoutPaneControl : TabControl
    {
        private readonly DockingManager manager;
        private readonly IEnumerable<LayoutContent> contents;
        private readonly Dictionary<LayoutContent, TabItem> tabs = new Dictionary<LayoutContent, TabItem>();

        public LayoutPaneControl(DockingManager manager, IEnumerable<LayoutContent> contents)
        {
            this.manager = manager;
            this.contents = contents;
            ((INotifyCollectionChanged)contents).CollectionChanged += (sender, e) => SyncTabs();
            SyncTabs();
        }

        private void SyncTabs()
        {
            List<LayoutContent> list = contents.ToList();
            foreach (LayoutContent gone in tabs.Keys.Except(list).ToList())
            {
                TabItem tab = tabs[gone];
                tabs.Remove(gone);
                gone.PropertyChanged -= Content_PropertyChanged;
                Items.Remove(tab);
                // The page is let go, so that another pane can show it.
                BindingOperations.ClearBinding(tab, ContentControl.ContentProperty);
                tab.Content = null;
            }
            for (int i = 0; i < list.Count; i++)
            {
                TabItem tab;
                if (!tabs.TryGetValue(list[i], out tab))
                {
                    tab = CreateTab(list[i]);
                    tabs.Add(list[i], tab);
                }
                if (i < Items.Count && Items[i] == tab)
                {
                    continue;
                }
                if (Items.Contains(tab))
                {
                    Items.Remove(tab);
                }
                Items.Insert(i, tab);
                if (list[i].IsActive)
                {
                    SelectedItem = tab;
                }
            }
        }

        private TabItem CreateTab(LayoutContent content)
        {
            TabItem tab = new TabItem { Tag = content, Header = CreateHeader(content) };
            tab.SetBinding(ContentControl.ContentProperty, new Binding("Content") { Source = content });
            content.PropertyChanged += Content_PropertyChanged;
            return tab;
        }

        /// <summary>
        /// A document's header comes from the manager's DocumentHeaderTemplate when it has one,
        /// else it is the title; a close button follows while CanClose is set.
        /// </summary>
        private object CreateHeader(LayoutContent content)
        {
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            DataTemplate template = manager.DocumentHeaderTemplate;
            if (content is LayoutDocument && template != null)
            {
                header.Children.Add(new ContentPresenter { Content = content, ContentTemplate = template });
            }
            else
            {
                TextBlock title = new TextBlock();
                title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = content });
                header.Children.Add(title);
            }
            Button close = new Button { Content = "×", Margin = new Thickness(4, 0, 0, 0), Padding = new Thickness(2, 0, 2, 0) };
            close.SetBinding(VisibilityProperty, new Binding("CanClose") { Source = content, Converter = new BooleanToVisibilityConverter() });
            close.Click += (sender, e) => content.Close();
            header.Children.Add(close);
            return header;
        }

        private void Content_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LayoutContent content = (LayoutContent)sender;
            TabItem tab;
            if (e.PropertyName == "IsActive" && content.IsActive && tabs.TryGetValue(content, out tab))
            {
                SelectedItem = tab;
            }
        }

        /// <summary>
        /// The content of the selected tab is the active one of this pane.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            foreach (TabItem tab in e.RemovedItems.OfType<TabItem>())
            {
                ((LayoutContent)tab.Tag).IsActive = false;
            }
            foreach (TabItem tab in e.AddedItems.OfType<TabItem>())
            {
                ((LayoutContent)tab.Tag).IsActive = true;
            }
        }
    }
}

// Stand-in for the outside AvalonDock library, written from GalriTec's calls: the layout model
// (root, panels, document and anchorable panes, documents and anchorables) that DockingManager
// shows. Only the members the program uses are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutElement
    {
    }

    public interface ILayoutPanelElement : ILayoutElement
    {
    }

    public interface ILayoutDocumentPane : ILayoutPanelElement
    {
    }

    public abstract class LayoutElement : ILayoutElement, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal LayoutElement Parent { get; set; }

        internal LayoutRoot Root
        {
            get { return this as LayoutRoot ?? (Parent == null ? null : Parent.Root); }
        }

        internal virtual IEnumerable<LayoutElement> ChildElements
        {
            get { return Enumerable.Empty<LayoutElement>(); }
        }

        /// <summary>
        /// The width this element takes beside its siblings in a horizontal panel.
        /// </summary>
        internal virtual GridLength DockLength
        {
            get { return new GridLength(1, GridUnitType.Star); }
        }

        /// <summary>
        /// A pane with nothing in it takes no room.
        /// </summary>
        internal virtual bool IsEmptyPane
        {
            get { return false; }
        }

        internal virtual void RemoveChild(LayoutElement child)
        {
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Tells the manager showing this layout, if any, that the layout changed.
        /// </summary>
        internal void OnLayoutChanged()
        {
            LayoutRoot root = Root;
            if (root != null && root.Manager != null)
            {
                root.Manager.UpdateView();
            }
        }
    }

    [ContentProperty("Children")]
    public abstract class LayoutGroup<T> : LayoutElement where T : class, ILayoutElement
    {
        protected LayoutGroup()
        {
            Children = new ChildCollection(this);
        }

        public ObservableCollection<T> Children { get; private set; }

        public void RemoveChildAt(int index)
        {
            Children.RemoveAt(index);
        }

        internal override IEnumerable<LayoutElement> ChildElements
        {
            get { return Children.Cast<LayoutElement>(); }
        }

        internal override void RemoveChild(LayoutElement child)
        {
            Children.Remove((T)(object)child);
        }

        /// <summary>
        /// Keeps each child's parent: an element lives in one group at a time, so adding it here
        /// takes it out of the group it was in.
        /// </summary>
        private class ChildCollection : ObservableCollection<T>
        {
            private readonly LayoutGroup<T> owner;

            public ChildCollection(LayoutGroup<T> owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, T item)
            {
                LayoutElement element = (LayoutElement)(object)item;
                if (element.Parent != null)
                {
                    if (element.Parent == owner && IndexOf(item) < index)
                    {
                        index--;
                    }
                    element.Parent.RemoveChild(element);
                }
                element.Parent = owner;
                base.InsertItem(index, item);
                owner.OnLayoutChanged();
            }

            protected override void RemoveItem(int index)
            {
                LayoutElement element = (LayoutElement)(object)this[index];
                base.RemoveItem(index);
                element.Parent = null;
                owner.OnLayoutChanged();
            }

            protected override void ClearItems()
            {
                List<T> removed = this.ToList();
                base.ClearItems();
                foreach (T item in removed)
                {
                    ((LayoutElement)(object)item).Parent = null;
                }
                owner.OnLayoutChanged();
            }
        }
    }

    public abstract class LayoutPositionableGroup<T> : LayoutGroup<T> where T : class, ILayoutElement
    {
        private GridLength dockWidth = new GridLength(1, GridUnitType.Star);

        public GridLength DockWidth
        {
            get { return dockWidth; }
            set
            {
                dockWidth = value;
                RaisePropertyChanged("DockWidth");
                OnLayoutChanged();
            }
        }

        internal override GridLength DockLength
        {
            get { return DockWidth; }
        }
    }

    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement
    {
        private LayoutPanel rootPanel;

        public LayoutPanel RootPanel
        {
            get { return rootPanel; }
            set
            {
                if (rootPanel != null)
                {
                    rootPanel.Parent = null;
                }
                rootPanel = value;
                if (rootPanel != null)
                {
                    rootPanel.Parent = this;
                }
                OnLayoutChanged();
            }
        }

        internal DockingManager Manager { get; set; }
    }

    /// <summary>
    /// Shows its children side by side (Horizontal) or one above the other (Vertical).
    /// </summary>
    public class LayoutPanel : LayoutPositionableGroup<ILayoutPanelElement>, ILayoutPanelElement
    {
        private Orientation orientation = Orientation.Horizontal;

        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                RaisePropertyChanged("Orientation");
                OnLayoutChanged();
            }
        }
    }

    /// <summary>
    /// Shows its document panes side by side.
    /// </summary>
    public class LayoutDocumentPaneGroup : LayoutPositionableGroup<ILayoutDocumentPane>, ILayoutPanelElement
    {
    }

    /// <summary>
    /// Shows its documents as tabs.
    /// </summary>
    public class LayoutDocumentPane : LayoutPositionableGroup<LayoutContent>, ILayoutDocumentPane
    {
        internal override bool IsEmptyPane
        {
            get { return Children.Count == 0; }
        }
    }

    /// <summary>
    /// Shows its anchorables as tabs, DockWidth wide.
    /// </summary>
    public class LayoutAnchorablePane : LayoutPositionableGroup<LayoutAnchorable>, ILayoutPanelElement
    {
        internal override bool IsEmptyPane
        {
            get { return Children.Count == 0; }
        }
    }

    /// <summary>
    /// A page in a pane: Title is its tab header, Content the page shown.
    /// </summary>
    public abstract class LayoutContent : LayoutElement
    {
        private string title;
        private object content;
        private bool isActive;
        private bool canClose = true;

        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                RaisePropertyChanged("Content");
            }
        }

        /// <summary>
        /// Setting true brings the content's tab to the front, also when it was already true.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// Whether the tab shows a close button. Close() closes the content either way.
        /// </summary>
        public bool CanClose
        {
            get { return canClose; }
            set
            {
                canClose = value;
                RaisePropertyChanged("CanClose");
            }
        }

        /// <summary>
        /// Kept only: nothing floats in this layout.
        /// </summary>
        public bool CanFloat { get; set; } = true;

        /// <summary>
        /// Raises Closing; unless a handler cancels, takes the content out of its pane and raises
        /// Closed.
        /// </summary>
        public void Close()
        {
            CancelEventArgs args = new CancelEventArgs();
            if (Closing != null)
            {
                Closing(this, args);
            }
            if (args.Cancel)
            {
                return;
            }
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }
    }

    public class LayoutDocument : LayoutContent
    {
        /// <summary>
        /// Kept only: documents are not dragged in this layout.
        /// </summary>
        public bool CanMove { get; set; } = true;

        public string Description { get; set; }
    }

    /// <summary>
    /// A tool page beside the documents. The auto-hide and docking options are kept only.
    /// </summary>
    public class LayoutAnchorable : LayoutContent
    {
        public double AutoHideMinWidth { get; set; }

        public bool CanHide { get; set; } = true;

        public bool CanDockAsTabbedDocument { get; set; } = true;
    }
}

using System.Windows.Threading;
using System.Windows;
using System.Windows.Media;

namespace GalriTec.View
{
    /// <summary>
    /// Holds one text for a WPF binding. The setter raises PropertyChanged on every assignment,
    /// even when the new text equals the old one, so bound targets refresh each time. Until the
    /// first set, the text is null.
    /// </summary>
    class ElementStrBinding : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>在更改属性值时发生。</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private string textStr;
        public string TextStr
        {
            set
            {
                // The field is stored before the event is raised, so handlers that read TextStr
                // already see the new value.
                textStr = value;
                // Before anything subscribes, the event is null and the assignment only stores the
                // value.
                if (PropertyChanged != null)
                {
                    // This string must match the property name exactly, because WPF uses it to
                    // find which bindings to refresh. Renaming TextStr means changing this string
                    // too. Handlers run synchronously on the thread that calls the setter.
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TextStr"));
                }
            }
            get
            {
                return textStr;
            }
        }
    }

    class ElementBoolBinding : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>在更改属性值时发生。</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private bool boolFlag;
        public bool BoolFlag
        {
            set
            {
                boolFlag = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BoolFlag"));
                }
            }
            get
            {
                return boolFlag;
            }
        }
    }

    class ElementIntBinding : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>在更改属性值时发生。</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private int intValue;
        public int IntValue
        {
            set
            {
                intValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IntValue"));
                }
            }
            get
            {
                return intValue;
            }
        }
    }
    class ElementDoubleBinding : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>在更改属性值时发生。</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private double doubleValue;
        public double DoubleValue
        {
            set
            {
                doubleValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DoubleValue"));
                }
            }
            get
            {
                return doubleValue;
            }
        }
    }

    class ElementVisibleBinding : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>在更改属性值时发生。</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Before the first set this is Visibility.Visible, the enum's zero member.
        /// </summary>
        private Visibility visibleValue;
        public Visibility VisibleValue
        {
            set
            {
                visibleValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("VisibleValue"));
                }
            }
            get
            {
                return visibleValue;
            }
        }
    }

    class ElementBrushesBinding : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>在更改属性值时发生。</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private Brushes brushesValue;
        public Brushes BrushesValue
        {
            set
            {
                brushesValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BrushesValue"));
                }
            }
            get
            {
                return brushesValue;
            }
        }
    }

    /// <summary>
    /// Pairs a text with the brush it is shown in. Each setter raises its own notification, so
    /// changing both sends two events, one per property name.
    /// </summary>
    class ControlShowBinding : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>在更改属性值时发生。</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private string textStr;
        public string TextStr
        {
            set
            {
                textStr = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TextStr"));
                }
            }
            get
            {
                return textStr;
            }
        }
        private Brush brushValue;
        public Brush BrushValue
        {
            set
            {
                brushValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BrushValue"));
                }
            }
            get
            {
                return brushValue;
            }
        }
    }
}

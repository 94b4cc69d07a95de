using System.ComponentModel;
using System.Windows.Media;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// Current value cell with its colours. CurrentForeground starts as Black. CurrentBackground
    /// starts null, so the cell shows no background of its own until one is set.
    /// </summary>
    internal class CurrentParameterValue : INotifyPropertyChanged
    {
        private Brush currentForeground = Brushes.Black;
        /// <summary>  
        /// 属性改变后触发的事件  
        /// </summary>  
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>  
        /// PropertyChanged事件的触发函数  
        /// PropertyChanged事件是当绑定属性发生更改的时候便会由系统触发  
        /// </summary>  
        /// <param name="propertyName">引起属性变化的属性</param>  
        public void OnPropertyChanged(string propertyName)
        {
            // Any name is passed on, null or empty included, and WPF reads those as all properties
            // changed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string currentValue;

        public string CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CurrentValue"));
                }
            }
        }

        private Brush currentBackground;

        public Brush CurrentBackground
        {
            get { return currentBackground; }
            set
            {
                currentBackground = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CurrentBackground"));
                }
            }
        }

        public Brush CurrentForeground
        {
            get { return currentForeground; }
            set
            {
                currentForeground = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CurrentForeground"));
                }
            }
        }
    }
}

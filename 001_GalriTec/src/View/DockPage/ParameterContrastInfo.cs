using System.ComponentModel;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// Row of the parameter comparison grid. Each setter raises PropertyChanged with a literal
    /// name. That name must match the property exactly, spelling included, or the bound cell will
    /// not refresh.
    /// </summary>
    internal class ParameterContrastInfo : INotifyPropertyChanged
    {
        private string constrastName;

        public string ConstrastName
        {
            get { return constrastName; }
            set
            {
                constrastName = value;
                // With no subscriber the event is null, and invoking it would throw
                // NullReferenceException. That is why every setter checks first.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ConstrastName"));
                }
            }
        }

        private string constrastNum;

        public string ConstrastNum
        {
            get { return constrastNum; }
            set
            {
                constrastNum = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ConstrastNum"));
                }
            }
        }

        private string currentSetValue;

        public string CurrentSetValue
        {
            get { return currentSetValue; }
            set
            {
                currentSetValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CurrentSetValue"));
                }
            }
        }

        private string srcSetValue;

        public string SrcSetValue
        {
            get { return srcSetValue; }
            set
            {
                srcSetValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SrcSetValue"));
                }
            }
        }

        private string uintValue;

        public string UintValue
        {
            get { return uintValue; }
            set
            {
                uintValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UintValue"));
                }
            }
        }
        /// <summary>  
        /// 属性改变后触发的事件  
        /// </summary>  
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

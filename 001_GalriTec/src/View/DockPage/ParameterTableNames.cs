using System.ComponentModel;
using System.Windows;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// Table name cell. HisText keeps the earlier text beside the current TextStr.
    /// </summary>
    internal class ParameterTableNames : INotifyPropertyChanged
    {
        //文本里面的内容
        private string textStr;
        //原来文本里的内容
        private string hisText;
        //是否启用只读模式
        private Visibility textBlockShow;
        /// <summary>  
        /// 属性改变后触发的事件  
        /// </summary>  
        public event PropertyChangedEventHandler PropertyChanged;

        public string TextStr
        {
            get { return textStr; }
            set
            {
                textStr = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TextStr"));
                }
            }
        }

        /// <summary>
        /// Unlike TextStr and TextBlockShow, HisText raises no PropertyChanged, so a bound view
        /// does not refresh when it changes.
        /// </summary>
        public string HisText
        {
            get { return hisText; }
            set { hisText = value; }
        }

        /// <summary>
        /// textBlockShow starts as Visibility.Visible, the enum's default value 0.
        /// </summary>
        public Visibility TextBlockShow
        {
            get { return textBlockShow; }
            set
            {
                textBlockShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TextBlockShow"));
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// Editable value cell. Only TextShow, ReadOnlyAuthority, EditValue, EditForeground,
    /// SelectedItems and ValueItems raise PropertyChanged.
    /// </summary>
    internal class EditParameterValue : INotifyPropertyChanged
    {
        /// <summary>
        /// MultiRowIndexList, RowIndex and RowBackGround raise no notification, so bound views see
        /// new values only when they read again. The list starts empty, not null.
        /// </summary>
        private List<int> multiRowIndexList = new List<int>();
        private int rowIndex = 0;
        private SolidColorBrush rowBackGround = Brushes.Transparent;
        /// <summary>
        /// 是否为紧急停止参数设置
        /// </summary>
        public bool IsStopMachineSet { get; set; }
        /// <summary>
        /// 多选Index集合
        /// </summary>
        public List<int> MultiRowIndexList
        {
            get { return multiRowIndexList; }
            set { multiRowIndexList = value; }
        }

        /// <summary>
        /// 选中行
        /// </summary>
        public int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }
        /// <summary>
        /// 选中行的背景色
        /// </summary>
        public SolidColorBrush RowBackGround
        {
            get { return rowBackGround; }
            set { rowBackGround = value; }
        }
        private Visibility textShow;
        /// <summary>
        /// 属性改变后触发的事件  
        /// </summary>  
        public event PropertyChangedEventHandler PropertyChanged;

        public Visibility TextShow
        {
            get { return textShow; }
            set
            {
                textShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TextShow"));
                }
            }
        }

        /// <summary>  
        /// PropertyChanged事件的触发函数  
        /// PropertyChanged事件是当绑定属性发生更改的时候便会由系统触发  
        /// </summary>  
        /// <param name="propertyName">引起属性变化的属性</param>  
        protected void OnPropertyChanged(string propertyName)
        {
            // Here a null or empty name throws instead of signalling that every property changed.
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");
            // The local copy makes the null check and the call use the same delegate, even if a
            // handler is removed in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private bool readOnlyAuthority;

        public bool ReadOnlyAuthority
        {
            get { return readOnlyAuthority; }
            set
            {
                readOnlyAuthority = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ReadOnlyAuthority"));
                }
            }
        }

        private string editValue;

        public string EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EditValue"));
                }
            }
        }
        private Brush editBackground = Brushes.Transparent;
        public Brush EditBackground
        {
            get
            {
                // Every read rebuilds the brush from readOnlyAuthority. Editable gives ARGB
                // 255,170,224,240 and read-only gives 255,211,211,211. A brush given to the setter
                // is replaced on the next read.
                if (!readOnlyAuthority)
                {
                    editBackground = new SolidColorBrush(Color.FromArgb(255, 170, 224, 240));
                }
                else
                {
                    editBackground = new SolidColorBrush(Color.FromArgb(255, 211, 211, 211));// 类名称设置：lightgray
                }
                return editBackground;
            }
            set { editBackground = value; }

        }
        private Brush editForeground = Brushes.Black;
        public Brush EditForeground
        {
            get { return editForeground; }
            set
            {
                editForeground = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EditForeground"));
                }
            }
        }

        private List<string> selectItems;

        public List<string> SelectedItems
        {
            get { return selectItems; }
            set
            {
                // Notification fires only when the list itself is replaced. Adding or removing
                // items in the same List<string> refreshes no binding.
                selectItems = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedItems"));
                }
            }
        }

        private List<string> valueItems;

        public List<string> ValueItems
        {
            get { return valueItems; }
            set
            {
                valueItems = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ValueItems"));
                }
            }
        }

    }
}

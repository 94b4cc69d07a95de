using GalriTec.View.DockPage.UserHandlerPage;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.AvalonDock.Layout;

namespace GalriTec.View.DockPage
{
    /// <summary>
    /// UserQuickSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class UserQuickSetPage : Page
    {
        #region 字段
        /// <summary>
        /// 当前环编辑文档
        /// </summary>
        private LayoutDocument currentLooplDoc;
        /// <summary>
        /// 增益文档
        /// </summary>
        private LayoutDocument gainAdjustDoc;
        /// <summary>
        /// 报警限编辑文档
        /// </summary>
        private LayoutDocument alarmLimitDoc;
        /// <summary>
        /// 试运编辑文档
        /// </summary>
        private LayoutDocument pilotRnDoc;
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserQuickSetPage()
        {
            InitializeComponent();
            // Subscribes to static MainWindow events, which keep this page reachable for as long
            // as it stays attached to them.
            DelegateEventBinding();
        }
        #endregion
        #region 注册事件
        private void DelegateEventBinding()
        {
            //变更语言
            MainWindow.ChangeLanguageEvent += MainWindow_ChangeLanguageToWorkAreaEvent;
            //关闭快速设定页面
            MainWindow.CloseUserQuickSetPageEvent += MainWindow_CloseUserQuickSetPageEvent;
        }

        private void MainWindow_CloseUserQuickSetPageEvent()
        {
            // Detaches the language handler so language changes no longer reach this page once the
            // quick-set page is closed.
            MainWindow.ChangeLanguageEvent -= MainWindow_ChangeLanguageToWorkAreaEvent;
        }
        #endregion
        #region 变更语言
        /// <summary>
        /// 变更语言
        /// </summary>
        /// <param name="rootPath">语言文件根目录</param>
        private void MainWindow_ChangeLanguageToWorkAreaEvent(string rootPath,string machineModelNum)
        {
            // Tab titles are plain strings copied once from resources, not DynamicResource
            // bindings like the tree headers, so they must be reassigned here. Only the current
            // loop and gain tabs are retitled; the alarm limit and trial run tabs keep their first
            // title.
            if (currentLooplDoc != null)
            {
                // FindResource throws if the key is missing, and the cast fails if the resource is
                // not a string.
                currentLooplDoc.Title = (string)this.FindResource("CurrLoopLang");
            }
            if (gainAdjustDoc != null)
            {
                gainAdjustDoc.Title = (string)this.FindResource("GainSetLang");
            }
        }
        #endregion
        #region 当前环
        /// <summary>
        /// 当前环
        /// </summary>
        private void CurLoopItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //当前环页面是否打开
            bool b = CurrentLoopSetPage.CLOpen;
            //文档是否为空
            if (b == false || currentLooplDoc == null)
            {
                // A new document is built only when the field is null, so the static open flag
                // alone never causes a second copy.
                if (currentLooplDoc == null)
                {
                    CurrentLoopSetPage curLoopPage = new CurrentLoopSetPage();
                    Frame frame=new Frame();
                    frame.Content=curLoopPage;
                    //初始化文档
                    currentLooplDoc = new LayoutDocument();
                    currentLooplDoc.Title = (string)this.FindResource("CurrLoopLang");
                    currentLooplDoc.Content = frame;
                    currentLooplDoc.Closed += curLooplDoc_Closed;
                    // Description carries the page's Tag and is the key FloatWindowActive matches
                    // on. A null Tag throws here.
                    currentLooplDoc.Description = curLoopPage.Tag.ToString();
                    //加载文档到当前文档容器
                    foreach (ILayoutDocumentPane item in documentGroup.Children)
                    {
                        // The exact type check skips subclasses. With the single pane declared in
                        // the XAML, the document is added there once.
                        if (item.GetType() == typeof(LayoutDocumentPane))
                        {
                            LayoutDocumentPane curPane = (LayoutDocumentPane)item;
                            curPane.Children.Add(currentLooplDoc);
                        }
                    }
                }
            }
            //激活文档
            if (currentLooplDoc != null)
            {
                // Selects the tab if it is docked. If it is floating, the call below brings its
                // window to the front.
                currentLooplDoc.IsActive = true;
            }
            // This name must equal CurrentLoopSetPage's Tag string, or no floating window is
            // found.
            FloatWindowActive("CurrentLoopPage");
        }

        /// <summary>
        /// Clearing the flag and the field lets the next tree click build a fresh document.
        /// </summary>
        private void curLooplDoc_Closed(object sender, EventArgs e)
        {
            CurrentLoopSetPage.CLOpen = false;
            currentLooplDoc = null;
        }
        #endregion
        #region 增益调整
        /// <summary>
        /// 增益调整设定
        /// </summary>
        private void gainVItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //增益调整页面是否打开
            bool b = GainAdjustmentPage.GAOpen;
            //文档是否为空
            if (b == false || gainAdjustDoc == null)
            {
                if (gainAdjustDoc == null)
                {
                    GainAdjustmentPage dataPage = new GainAdjustmentPage();
                    Frame frame = new Frame();
                    frame.Content = dataPage;
                    //初始化文档
                    gainAdjustDoc = new LayoutDocument();
                    gainAdjustDoc.Title = (string)this.FindResource("GainSetLang");
                    gainAdjustDoc.Description =dataPage.Tag.ToString();
                    gainAdjustDoc.Content = frame;
                    gainAdjustDoc.Closed += gainAdDoc_Closed;
                    //加载文档到当前文档容器
                    foreach (ILayoutDocumentPane item in documentGroup.Children)
                    {
                        if (item.GetType() == typeof(LayoutDocumentPane))
                        {
                            LayoutDocumentPane curPane = (LayoutDocumentPane)item;
                            curPane.Children.Add(gainAdjustDoc);
                        }
                    }
                }
            }
            //激活文档
            if (gainAdjustDoc != null)
            {
                gainAdjustDoc.IsActive = true;
            }
            // Must equal GainAdjustmentPage's Tag for its floating window to be found.
            FloatWindowActive("GainAdjustmentPage");
        }
        private void gainAdDoc_Closed(object sender, EventArgs e)
        {
            GainAdjustmentPage.GAOpen = false;
            gainAdjustDoc = null;
        }
        /// <summary>
        /// 查找顶层悬浮的页面并置顶
        /// </summary>
        /// <param name="pageName">页面名</param>
        private void FloatWindowActive(string pageName)
        {
            // Each floating window is cast to a document floating window whose content is a
            // LayoutDocumentControl. Any other kind of floating window throws
            // InvalidCastException.
            foreach (Xceed.Wpf.AvalonDock.Controls.LayoutFloatingWindowControl floatWindow in dockingManager.FloatingWindows)
            {
                Xceed.Wpf.AvalonDock.Controls.LayoutDocumentFloatingWindowControl curFloatWindow = (Xceed.Wpf.AvalonDock.Controls.LayoutDocumentFloatingWindowControl)floatWindow;
                LayoutDocument curDoc = (LayoutDocument)((Xceed.Wpf.AvalonDock.Controls.LayoutDocumentControl)curFloatWindow.Content).Model;
                // Every floating window whose description matches is activated, not just the
                // first.
                if (curDoc.Description == pageName)
                {
                    curFloatWindow.Activate();
                }
            }
        }
        #endregion
        #region 警报限设定
        /// <summary>
        /// 报警限设定
        /// </summary>
        private void AlarmLimitVItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //报警限页面是否打开
            bool b = AlarmLimitPage.ALOpen;
            //文档是否为空
            if (b == false || alarmLimitDoc == null)
            {
                if (alarmLimitDoc == null)
                {
                    //初始化文档
                    AlarmLimitPage dataPage = new AlarmLimitPage();
                    Frame frame = new Frame();
                    frame.Content = dataPage;
                    alarmLimitDoc = new LayoutDocument();
                    alarmLimitDoc.Title = (string)this.FindResource("AlarmLimiteLang");
                    alarmLimitDoc.Description = dataPage.Tag.ToString();
                    alarmLimitDoc.Content = frame;
                    alarmLimitDoc.Closed += alarmLimitDoc_Closed;
                    //加载文档到当前文档容器
                    foreach (ILayoutDocumentPane item in documentGroup.Children)
                    {
                        if (item.GetType() == typeof(LayoutDocumentPane))
                        {
                            LayoutDocumentPane curPane = (LayoutDocumentPane)item;
                            curPane.Children.Add(alarmLimitDoc);
                        }
                    }
                }
            }
            //激活文档
            if (alarmLimitDoc != null)
            {
                alarmLimitDoc.IsActive = true;
            }
            // Must equal AlarmLimitPage's Tag for its floating window to be found.
            FloatWindowActive("AlarmLimitPage");
        }
        private void alarmLimitDoc_Closed(object sender, EventArgs e)
        {
            AlarmLimitPage.ALOpen = false;
            alarmLimitDoc = null;
        }
        #endregion
        #region 试运转
        /// <summary>
        /// 试运转
        /// </summary>
        private void pilotRunItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //试运转页面是否打开
            bool b = PilotRunPage.PROpen;
            //文档是否为空
            if (b == false || pilotRnDoc == null)
            {
                if (pilotRnDoc == null)
                {
                    //初始化文档
                    PilotRunPage dataPage = new PilotRunPage();
                    Frame frame = new Frame();
                    frame.Content = dataPage;
                    pilotRnDoc = new LayoutDocument();
                    pilotRnDoc.Title = (string)this.FindResource("pilotRunItemLang");
                    pilotRnDoc.Description = dataPage.Tag.ToString();
                    pilotRnDoc.Content = frame;
                    pilotRnDoc.Closed += pilotRnDoc_Closed;
                    //加载文档到当前文档容器
                    foreach (ILayoutDocumentPane item in documentGroup.Children)
                    {
                        if (item.GetType() == typeof(LayoutDocumentPane))
                        {
                            LayoutDocumentPane curPane = (LayoutDocumentPane)item;
                            curPane.Children.Add(pilotRnDoc);
                        }
                    }
                }
            }
            //激活文档
            if (pilotRnDoc != null)
            {
                pilotRnDoc.IsActive = true;
            }
            // A floating trial run window is found only if PilotRunPage's Tag equals this string.
            FloatWindowActive("pilotRunItemLang");
        }
        private void pilotRnDoc_Closed(object sender, EventArgs e)
        {
            PilotRunPage.PROpen = false;
            pilotRnDoc = null;
        }
        #endregion
    }
}

using System;
using System.Windows;
using GalriTec.View.ChildWindow;

namespace GalriTec.View
{
    /// <summary>
    /// 提示框：警告、提示和询问都用 MessageBoxX 模态显示。不带 Full 的方法传入语言资源的键，
    /// 带 Full 的方法传入已拼好的文本。标题取自语言资源：警告用 WarningLang，其余用 ReminderTitleLang。
    /// </summary>
    public class ViewHandler
    {
        public delegate void MessageBoxXWindow();
        /// <summary>
        /// Closes every MessageBoxX that is open; raised before a new one is shown, so only one
        /// box is up at a time.
        /// </summary>
        public static event MessageBoxXWindow MessageBoxXWindowEvent;

        public ViewHandler()
        {
        }

        /// <summary>
        /// 警告（资源键）
        /// </summary>
        public void WarningWindowOpen(string key)
        {
            ShowBox(FindText(key), false, "WarningLang", null, false);
        }

        /// <summary>
        /// 警告（文本）
        /// </summary>
        public void WarnWindowOpen(string text)
        {
            ShowBox(text, false, "WarningLang", null, false);
        }

        /// <summary>
        /// 提示（资源键）
        /// </summary>
        public void ReminderWindow(string key)
        {
            ShowBox(FindText(key), false, "ReminderTitleLang", null, false);
        }

        /// <summary>
        /// 提示（文本）
        /// </summary>
        public void FullReminderWindow(string text)
        {
            ShowBox(text, false, "ReminderTitleLang", null, false);
        }

        /// <summary>
        /// 提示（文本），属于 owner 窗口；owner 不是主窗口时，点确定同时关闭 owner
        /// </summary>
        public void FullReminderWindow(string text, Window owner)
        {
            ShowBox(text, false, "ReminderTitleLang", owner, false);
        }

        /// <summary>
        /// 询问（资源键），点确定返回 true，取消或关闭返回 false
        /// </summary>
        public bool QuestionWindowOpen(string key)
        {
            return ShowBox(FindText(key), true, "ReminderTitleLang", null, false);
        }

        /// <summary>
        /// 询问（文本）
        /// </summary>
        public bool FullQuestionWindowOpen(string text, bool minimized)
        {
            return ShowBox(text, true, "ReminderTitleLang", null, minimized);
        }

        /// <summary>
        /// 下发选中参数前的确认，text 列出要写入的参数
        /// </summary>
        public bool ParamCheckedDownWarn(string text, bool minimized)
        {
            return ShowBox(text, true, "WarningLang", null, minimized);
        }

        private static string FindText(string key)
        {
            return Application.Current.TryFindResource(key) as string;
        }

        /// <summary>
        /// Shows the box modally on the UI thread, whichever thread asks, and returns whether OK
        /// was pressed. Without an owner the main window owns it.
        /// </summary>
        private static bool ShowBox(string text, bool cancelFlag, string titleKey, Window owner, bool minimized)
        {
            bool result = false;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (MessageBoxXWindowEvent != null)
                {
                    MessageBoxXWindowEvent();
                }
                MessageBoxX box = new MessageBoxX(text, cancelFlag, FindText(titleKey), minimized);
                box.Owner = owner ?? Application.Current.MainWindow;
                box.messageBoxXCallBack = flag => result = flag;
                box.ShowDialog();
            }));
            return result;
        }
    }
}

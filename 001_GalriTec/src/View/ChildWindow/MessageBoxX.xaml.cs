using System;
using System.Windows;
using ZENRETIXWindow.Controls;

namespace GalriTec.View.ChildWindow
{
	public partial class MessageBoxX : BlueWindow
	{
		/// <summary>
		/// Called with true from OK and false from Cancel; closing the window any other way does
		/// not call it.
		/// </summary>
		public delegate void MessageBoxXCallBack(bool Flag);

		public static bool MessageBoxXOpen = false;

		public MessageBoxXCallBack messageBoxXCallBack;

		public MessageBoxX(string Information, bool CancelFlag, string title)
		{
			this.InitializeComponent();
			MessageBoxXOpen = true;
			base.Title = title;
			if (CancelFlag)
			{
				cancelBtn.Visibility = Visibility.Visible;
			}
			else
			{
				cancelBtn.Visibility = Visibility.Collapsed;
			}
			textBlock.Text = Information;
			// The handler is removed on Closed, since the static event would otherwise keep closed
			// boxes referenced and try to close them again.
			ViewHandler.MessageBoxXWindowEvent += ViewHandler_MessageBoxXWindowEvent;
		}

		public MessageBoxX(string Information, bool CancelFlag, string title, bool minimized)
		{
			this.InitializeComponent();
			MessageBoxXOpen = true;
			base.Title = title;
			if (CancelFlag)
			{
				cancelBtn.Visibility = Visibility.Visible;
			}
			else
			{
				cancelBtn.Visibility = Visibility.Collapsed;
			}
			textBlock.Text = Information;
			ViewHandler.MessageBoxXWindowEvent += ViewHandler_MessageBoxXWindowEvent;
		}

		private void ViewHandler_MessageBoxXWindowEvent()
		{
			Close();
		}

		private void MessageBoxWindow_Closd(object sender, EventArgs e)
		{
			ViewHandler.MessageBoxXWindowEvent -= ViewHandler_MessageBoxXWindowEvent;
			System.Windows.Application.Current.MainWindow.Activate();
		}

		private void okBtn_Click(object sender, RoutedEventArgs e)
		{
			// The callback runs before the box closes.
			if (messageBoxXCallBack != null)
			{
				messageBoxXCallBack(true);
			}
			MessageBoxWindow.Close();
			// OK also closes an owner other than the main window; Cancel never does.
			if (MessageBoxWindow.Owner != System.Windows.Application.Current.MainWindow)
			{
				MessageBoxWindow.Owner.Close();
			}
		}

		private void cancelBtn_Click(object sender, RoutedEventArgs e)
		{
			if (messageBoxXCallBack != null)
			{
				messageBoxXCallBack(false);
			}
			MessageBoxWindow.Close();
		}
	}
}

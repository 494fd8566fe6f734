/*
 * Dialog that fills a history table from SoftwareHistory, sorts it by date, and copies the table
 * text plus the copy button's image to the clipboard. Callers must set SoftwareHistory before the
 * window loads, because OnLoaded enumerates it. Once a native window handle exists, the window
 * registers itself as a clipboard viewer, and its message hook forwards the chain notifications to
 * the next viewer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace UsageCounterViewer
{
	public class InstallationHistoryWindow : Ixmebex.UIControls.BaseWindow, System.Windows.Markup.IComponentConnector
	{
		[DllImport("user32.dll")]
		private static extern IntPtr SetClipboardViewer(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern int ChangeClipboardChain(IntPtr hWnd, IntPtr hWndNext);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Next window in the clipboard viewer chain, as returned by SetClipboardViewer and
		/// replaced on chain changes; zero means no window follows this one.
		/// </summary>
		private IntPtr viewerHandle = IntPtr.Zero;
		/// <summary>
		/// This window's own native handle, the one registered as a clipboard viewer.
		/// </summary>
		private IntPtr installedHandle = IntPtr.Zero;

		private const int WM_DRAWCLIPBOARD = 0x0308;    // notification
		private const int WM_CHANGECBCHAIN = 0x030D;
		private const int WM_DEVICECHANGE = 0x0219;   // used for USB devices

		internal WpfInstallHistoryTable m_InstallHistory;
		internal Ixmebex.WpfControls.WpfStandardButton m_CloseButton;
		internal Ixmebex.WpfControls.WpfStandardButton m_CopyButton;
		private bool _contentLoaded;

		public System.Collections.Generic.List<SoftwareInstallAction> SoftwareHistory { get; set; }

		public InstallationHistoryWindow()
		{
			this.InitializeComponent();
			HideMinimizeButton = true;
			ColorScheme = Ixmebex.UIControls.ColorSchemeId.Earth;
		}

		/// <summary>
		/// The native handle only exists once the source is initialized, so registration happens
		/// here; any exception is logged and not rethrown, which can leave the window unregistered.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e) 
		{
			try
			{
				base.OnSourceInitialized(e);
				// get the handle to the window.
				HwndSource tempWindow = PresentationSource.FromVisual(this) as HwndSource;
				if (tempWindow != null)
				{
					installedHandle = tempWindow.Handle;
					this.viewerHandle = SetClipboardViewer(this.installedHandle);
					// attach the message hook
					tempWindow.AddHook(new HwndSourceHook(hwndSourceHook));
				}
			}
			catch (Exception ex) 
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
		}

		private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			try
			{
				switch (msg)
				{
					// Every viewer in the chain must pass this notification on, or the windows
					// after it stop hearing about clipboard updates.
					case WM_DRAWCLIPBOARD: // 0x0308
						 OnClipboardChanged();
						if (this.viewerHandle != IntPtr.Zero)
						{ // pass the message on to the next window.
							SendMessage(this.viewerHandle, msg, wParam, lParam);
						}
						break;

					case WM_CHANGECBCHAIN:
						// When the removed window is the next viewer, the window stores lParam as its
						// next viewer; otherwise it forwards the same message to the next viewer.
						if (wParam == this.viewerHandle)
						{
							this.viewerHandle = lParam;
						}
						else if (this.viewerHandle != IntPtr.Zero)
						{ // pass the message on to the next window.
							SendMessage(this.viewerHandle, msg, wParam, lParam);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
			// The handled flag is never set, so WPF still processes every message normally.
			return IntPtr.Zero;
		}

		private void OnClipboardChanged() 
		{
		}

		protected override void OnClosed(EventArgs e)
		{
			if (this.installedHandle != IntPtr.Zero)
			{
				ChangeClipboardChain(this.installedHandle, this.viewerHandle);
				this.installedHandle = IntPtr.Zero;
			}
			base.OnClosed(e);
		}


		protected override void OnLoaded()
		{
			base.OnLoaded();
			// A null SoftwareHistory throws here, and nothing in this override catches it.
			foreach (SoftwareInstallAction sia in this.SoftwareHistory)
			{
				m_InstallHistory.AddInstallHistoryItem(sia);
			}

			// Sorting runs once, after all the items have been added, and orders the table by its
			// DateTime column.
			m_InstallHistory.SortOnField(ColumnIdentifiers.DateTime);
		}

		private void m_CloseButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void m_CopyButton_Click(object sender, EventArgs e)
		{
			// The clipboard gets two formats in one data object: the table as plain text and the
			// button's image.
			string str = m_InstallHistory.GetAsString();
			System.Windows.DataObject o = new System.Windows.DataObject();
			o.SetText(str, System.Windows.TextDataFormat.Text);
			// The as cast yields null when the image source is not a BitmapSource.
			System.Windows.Media.Imaging.BitmapSource bit = m_CopyButton.Image.Source as System.Windows.Media.Imaging.BitmapSource;
			o.SetImage(bit); 
			System.Windows.Clipboard.SetDataObject(o);
		}

		[System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/UsageCounterViewer;component/installationhistorywindow.xaml", UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocator);
		}

		[System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal System.Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}

		[System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			// Ids 1 to 3 bind the table and the two buttons and attach the click handlers; any
			// other id only marks the content as loaded.
			switch (connectionId)
			{
			case 1:
				this.m_InstallHistory = (WpfInstallHistoryTable)target;
				return;
			case 2:
				this.m_CloseButton = (Ixmebex.WpfControls.WpfStandardButton)target;
				this.m_CloseButton.Click += new System.EventHandler(this.m_CloseButton_Click);
				return;
			case 3:
				this.m_CopyButton = (Ixmebex.WpfControls.WpfStandardButton)target;
				this.m_CopyButton.Click += new System.EventHandler(this.m_CopyButton_Click);
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}
	}
}

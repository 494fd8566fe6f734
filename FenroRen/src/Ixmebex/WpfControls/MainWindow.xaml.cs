/*
 * Runs a file browser window whose toolbar buttons, keyboard shortcuts and path box act on a
 * folder tree (m_WpfFileTreeView) and a file list (m_WpfListView). Selecting a folder in the tree
 * fills the path box, reloads the list, sets which buttons are enabled and switches on the drive
 * watchers. The watchers then report created, deleted and renamed items on worker threads, and
 * each report is queued to the UI thread to update the tree or the list. A clipboard-viewer hook
 * on the window handle enables Paste when files are copied and reloads the tree root when drives
 * change. A gamma shader over the whole window gives four brightness levels.
 */
using Microsoft.Win32;
using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using WpfShaderEffectLibrary;
namespace Ixmebex.WpfControls
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Wires the list, tree and tree-item events, styles the hosted path box, binds shortcuts
		/// and applies the shader. Setup errors are logged so the window still opens, and the
		/// watchers are created afterwards either way.
		/// </summary>
		public MainWindow()
		{
			InitializeComponent();
			WindowsEvent.Initialise("FenroRen");

			try
			{
				m_WpfListView.SelectionChangedEvent += m_WpfListView_SelectionChangedEvent;

				m_WpfFileTreeView.SelectedItemChangedEvent += m_WpfFileTreeView_SelectedItemChangedEvent;

				// GotMouseFocusEvent is reached through the type name, so it is a static event
				// raised by any tree item, not by one instance.
				FileTreeViewItem.GotMouseFocusEvent += FileTreeViewItem_GotMouseFocusEvent;

				m_FilePathTextBox.Font = new System.Drawing.Font("Calibri", 14f, System.Drawing.FontStyle.Regular);
				m_FilePathTextBox.Multiline = false;
				m_FilePathTextBox.AcceptsReturn = true;
				m_FilePathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
				m_FilePathTextBox.Height = 16;
				// Autocomplete offers existing directory paths as the user types, which suits the
				// Enter handler: it only accepts paths that exist.
				m_FilePathTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
				m_FilePathTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;

				// These gestures feed the RoutedCommands that the XAML CommandBindings send to the
				// *CommandExecuted handlers, which call the matching button handlers.
				s_NewFolderCommand.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
				s_DeleteCommand.InputGestures.Add(new KeyGesture(Key.Delete, ModifierKeys.None));
				s_RenameCommand.InputGestures.Add(new KeyGesture(Key.F2, ModifierKeys.None));
				s_CopyCommand.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));
				s_PasteCommand.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control));
				s_RefreshCommand.InputGestures.Add(new KeyGesture(Key.F5, ModifierKeys.None));

				// The effect is the shared static Gamma instance, so later ColorScheme changes
				// only alter its GammaValue and the window redraws with the new value.
				this.Effect = m_GammaFilter;
				// Goes through the setter, so the window starts with a gamma of 1.20.
				ColorScheme = 2;	// Night
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }

			CreateFileSystemWatchers();
		}

		/// <summary>
		/// Static so that the XAML can bind them through x:Static.
		/// </summary>
		public static RoutedCommand s_NewFolderCommand = new RoutedCommand();
		public static RoutedCommand s_DeleteCommand = new RoutedCommand();
		public static RoutedCommand s_RenameCommand = new RoutedCommand();
		public static RoutedCommand s_CopyCommand = new RoutedCommand();
		public static RoutedCommand s_PasteCommand = new RoutedCommand();
		public static RoutedCommand s_RefreshCommand = new RoutedCommand();

		/// <summary>
		/// Holds whatever value was last assigned, even outside 0 to 3, because the setter stores
		/// it before the switch.
		/// </summary>
		private int m_ColorScheme;
		/// <summary>
		/// 0 = Day, 1 = Normal, 2 = Night, 3 = HighNight
		/// </summary>
		public int ColorScheme
		{
			get { return m_ColorScheme; }
			// Stores the value, then maps it to a gamma: 0 gives 0.90, 1 gives 1.00, 2 gives 1.20
			// and 3 gives 1.40. The default label shares case 2, so 5 gives 1.20 while ColorScheme
			// still reads 5.
			set { try { m_ColorScheme = value; switch (m_ColorScheme)
					{
						case 0: m_GammaFilter.GammaValue = 0.90f; break;    // Day
						case 1: m_GammaFilter.GammaValue = 1.00f; break;    // Normal
						default:
						case 2: m_GammaFilter.GammaValue = 1.20f; break;    // Night
						case 3: m_GammaFilter.GammaValue = 1.40f; break;    // HighNight
					} } catch (Exception ex) { WindowsEvent.Log(ex); } }
		}

		/// <summary>
		/// Static, so every MainWindow shares this one shader and its current gamma.
		/// </summary>
		private static Gamma m_GammaFilter = new Gamma();

		/// <summary>
		/// Holds one watcher per fixed drive, created once in CreateFileSystemWatchers.
		/// </summary>
		private List<FileSystemWatcher> m_FileSystemWatchers = new List<FileSystemWatcher>();

		/// <summary>
		/// Watches every fixed drive for names created, deleted or renamed anywhere below its root,
		/// and skips removable, network and optical drives. Each watcher is built with
		/// EnableRaisingEvents left false, so none reports anything until a tree selection turns
		/// them on.
		/// </summary>
		private void CreateFileSystemWatchers()
		{
			try
			{
				DriveInfo[] drives = DriveInfo.GetDrives();

				foreach (DriveInfo drive in drives)
				{
					if (drive.DriveType == DriveType.Fixed)
					{
						FileSystemWatcher watcher = new FileSystemWatcher();

						// DriveInfo.Name already ends in a backslash, so "C:\" becomes "C:\\".
						// Event paths then contain a doubled backslash, which the handlers
						// collapse.
						watcher.Path = drive.Name + "\\";
						// An empty filter matches every name.
						watcher.Filter = "";
						watcher.IncludeSubdirectories = true;
						// Only name changes are watched, so edits to file contents raise nothing.
						watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;

						watcher.Created += FileSystemWatcher_Created;
						watcher.Deleted += FileSystemWatcher_Deleted;
						watcher.Renamed += FileSystemWatcher_Renamed;
						
						m_FileSystemWatchers.Add(watcher);
					}
				}
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		#region Clipboard event

		[DllImport("user32.dll")]
		private static extern IntPtr SetClipboardViewer(IntPtr hWnd);
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern int ChangeClipboardChain(IntPtr hWnd, IntPtr hWndNext);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Next window in the clipboard viewer chain, as returned by SetClipboardViewer; clipboard
		/// messages are passed on to it.
		/// </summary>
		private IntPtr viewerHandle = IntPtr.Zero;
		/// <summary>
		/// This window's own handle, kept so it can be taken out of the chain on closing.
		/// </summary>
		private IntPtr installedHandle = IntPtr.Zero;

		/// <summary>
		/// Win32 message ids handled in hwndSourceHook.
		/// </summary>
		const int WM_DRAWCLIPBOARD = 0x0308;
		const int WM_CHANGECBCHAIN = 0x030D;
		const int WM_DEVICECHANGE = 0x0219;

		/// <summary>
		/// The window handle exists only from this point, so joining the clipboard chain and adding
		/// the message hook cannot be done in the constructor.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			try
			{
				base.OnSourceInitialized(e);

				var source = PresentationSource.FromVisual(this) as HwndSource;
				if (source != null)
				{
					installedHandle = source.Handle;
					// Puts this window at the head of the viewer chain and returns the previous
					// head, or zero if the chain was empty.
					viewerHandle = SetClipboardViewer(installedHandle);

					source.AddHook(hwndSourceHook);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Takes this window out of the clipboard chain by handing its successor to the chain, and
		/// removes the hook so no more messages reach a closing window.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			try
			{
				ChangeClipboardChain(installedHandle, viewerHandle);

				// Capture any error
				int retval = Marshal.GetLastWin32Error();
				if (retval != 0)
				{
					WindowsEvent.Log("ChangeClipboardChain error: " + retval);
				}

				HwndSource hWndDownload = PresentationSource.FromVisual(this) as HwndSource;
				if (hWndDownload != null)
				{
					hWndDownload.RemoveHook(hwndSourceHook);
				}

				base.OnClosing(e);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Detaches the shared shader from this window and clears the handles once the window has
		/// closed.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			this.Effect = null;
			viewerHandle = IntPtr.Zero;
			installedHandle = IntPtr.Zero;
			base.OnClosed(e);
		}

		/// <summary>
		/// Always returns zero and never sets handled, so WPF still processes every message itself.
		/// </summary>
		private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			try
			{
				switch (msg)
				{
				// Sent when a drive is added or removed, so the tree root is reloaded to show the
				// current drive list.
				case WM_DEVICECHANGE:
					// A drive has been added or removed
					m_WpfFileTreeView.UpdateTreeRoot();
					break;
				case WM_CHANGECBCHAIN:
					if (wParam == viewerHandle)
					{
						viewerHandle = lParam;
					}
					else if (viewerHandle != IntPtr.Zero)
					{						// Pass the message on
						SendMessage(viewerHandle, msg, wParam, lParam);
					}
					break;
				// Every viewer in the chain must pass WM_DRAWCLIPBOARD on so that later viewers
				// also learn of the change.
				case WM_DRAWCLIPBOARD:
					OnClipboardChanged();
					// Pass the message on
					if (viewerHandle != IntPtr.Zero)
					{
						SendMessage(viewerHandle, msg, wParam, lParam);
					}
					break;
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Only ever turns Paste on; this handler never turns it off.
		/// </summary>
		private void OnClipboardChanged()
		{
			// Enable pasting when files are on the clipboard and there is a valid directory to paste them into
			if (Clipboard.ContainsFileDropList() &&
				(Directory.Exists(m_WpfFileTreeView.Path)))
			{
				m_PasteButton.IsEnabled = true;
			}
		}

		#endregion

		/// <summary>
		/// Resets the buttons, then enables them by count: Copy and Delete need at least one item
		/// and Rename exactly one, while New Folder is always on. With three items selected, Copy
		/// and Delete are on and Rename is off.
		/// </summary>
		private void m_WpfListView_SelectionChangedEvent()
		{
			try
			{
				var selectedItems = m_WpfListView.GetSelectedItems();

				m_CopyButton.IsEnabled = false;
				m_RenameButton.IsEnabled = false;
				m_DeleteButton.IsEnabled = false;
				m_NewFolderButton.IsEnabled = true;

				if (selectedItems != null)
				{
					if (selectedItems.Count > 0)
					{
						m_CopyButton.IsEnabled = true;
						m_DeleteButton.IsEnabled = true;
					}
					
					if (selectedItems.Count == 1)
					{
						m_RenameButton.IsEnabled = true;
					}
				}
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		/// <summary>
		/// Reloads the list on any mouse focus on a tree item, even when the tree selection has not
		/// changed.
		/// </summary>
		private void FileTreeViewItem_GotMouseFocusEvent(string fullPath)
		{
			// Select/update the path for the WpfListView
			m_WpfListView.Update(fullPath);
		}

		/// <summary>
		/// Shows the folder in the path box and in the list, and sets the buttons. A drive root
		/// such as "C:\" has no Parent, so Copy, Rename and Delete are disabled for it.
		/// </summary>
		private void m_WpfFileTreeView_SelectedItemChangedEvent(string directoryPath)
		{
			try
			{
				m_NewFolderButton.IsEnabled = true;

				m_FilePathTextBox.Text = directoryPath;

				// Select/update the path for the WpfListView
				m_WpfListView.Update(directoryPath);

				// Is this a root folder? (allow copy?)
				var directoryInfo = new DirectoryInfo(directoryPath);

				if (directoryInfo.Parent != null)
				{
					m_CopyButton.IsEnabled = true;
					m_RenameButton.IsEnabled = true;
					m_DeleteButton.IsEnabled = true;
				}
				else
				{
					m_CopyButton.IsEnabled = false;
					m_RenameButton.IsEnabled = false;
					m_DeleteButton.IsEnabled = false;
				}

				// Just to make sure we have them all turn on...
				foreach (var watcher in m_FileSystemWatchers)
				{
					// The first folder selection starts every watcher; later selections find them
					// already running and change nothing.
					if (watcher.EnableRaisingEvents == false)
					{
						watcher.EnableRaisingEvents = true; 
					}
				}
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		/// <summary>
		/// Reacts only to Enter; an empty box or a path that does not exist is ignored with no
		/// message.
		/// </summary>
		private void m_FilePathTextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				try
				{
					if (string.IsNullOrEmpty(m_FilePathTextBox.Text))
					{
						return;
					}

					if (!Directory.Exists(m_FilePathTextBox.Text))
					{
						return;
					}

					m_WpfFileTreeView.Path = m_FilePathTextBox.Text;

					// Moves the caret to the end of the path so that typing continues after it.
					m_FilePathTextBox.Select(m_FilePathTextBox.Text.Length, 0);
				}
				catch (Exception ex) { WindowsEvent.Log(ex); }
			}
		}

		/// <summary>
		/// Passing nulls is harmless because the click handlers never read sender or e.
		/// </summary>
		private void NewFolderCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			m_NewFolderButton_Click(null, null);
		}

		private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			m_DeleteButton_Click(null, null);
		}

		private void RenameCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			m_RenameButton_Click(null, null);
		}

		private void CopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			m_CopyButton_Click(null, null);
		}

		private void PasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			m_PasteButton_Click(null, null);
		}

		private void RefreshCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			m_RefreshButton_Click(null, null);
		}

		/// <summary>
		/// Steps through 0, 1, 2, 3 and back to 0: from 3 the value becomes 4, which is above 3, so
		/// it wraps to 0.
		/// </summary>
		private void m_DayNightButton_Click(object sender, EventArgs e)
		{
			int colorScheme = ColorScheme;
			colorScheme++;

			if (colorScheme > 3)
			{
				colorScheme = 0;
			}

			ColorScheme = colorScheme;
		}

		#region Copy, paste etc.

		/// <summary>
		/// With the path box focused, copies its text. Otherwise copies the list selection, or the
		/// tree selection when the list has none, as a file-drop list, so Paste here and in other
		/// programs sees real files.
		/// </summary>
		private void m_CopyButton_Click(object sender, EventArgs e)
		{
			try
			{
				// If the "text box" has focus, copy the currently selected directory path...
				if (m_FilePathTextBox.Focused)
				{
					Clipboard.SetText(m_FilePathTextBox.Text);
				}
				else
				{
					StringCollection selectedItems = m_WpfListView.GetSelectedItems();

					if (selectedItems.Count == 0)
					{
						selectedItems = m_WpfFileTreeView.GetSelectedItems();
					}

					Clipboard.SetFileDropList(selectedItems);
				}
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		/// <summary>
		/// With the path box focused, pastes clipboard text into it. Otherwise copies each
		/// file-drop item into the tree's current folder; a failure on one item is logged and the
		/// loop goes on to the next.
		/// </summary>
		private void m_PasteButton_Click(object sender, EventArgs e)
		{
			if (m_FilePathTextBox.Focused)
			{
				if (Clipboard.ContainsText())
				{
					m_FilePathTextBox.Text = Clipboard.GetText();
				}
			}
			else
			{
				// If the clipboard "paste" contains files, do that now...
				if (Clipboard.ContainsFileDropList())
				{
					foreach (var file in Clipboard.GetFileDropList())
					{
						try
						{
							if (Directory.Exists(file))
							{
								// Directories go through DirectoryCopy, which places them under a
								// folder of the same name and does not rename them on a clash.
								DirectoryCopy(file, m_WpfFileTreeView.Path, true);
							}
							else if (File.Exists(file))
							{
								var fileName = Path.GetFileName(file);
								var path = Path.Combine(m_WpfFileTreeView.Path, fileName);

								// The prefix is added until the name is free: if "a.txt" exists
								// the copy is "Copy of a.txt", and if that exists too it is "Copy
								// of Copy of a.txt".
								while (File.Exists(path))
								{
									fileName = "Copy of " + fileName;
									path = Path.Combine(m_WpfFileTreeView.Path, fileName);
								}

								File.Copy(file, path);
							}
							else
							{
								WindowsEvent.Log("Pasting an item that doesn't seem to exist: " + file);
							}
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex);
						}
					}

					// just in case the current directory has had files copied into it
					try { m_WpfListView.Update(m_WpfFileTreeView.Path); }
					catch (Exception ex) { WindowsEvent.Log(ex); }
				}
			}
		}

		/// <summary>
		/// Recreates sourceDirName as a child of destDirName: copying D:\Logs into C:\Data gives
		/// C:\Data\Logs, filled with its files and then each subfolder by recursion. Any exception,
		/// including a file that already exists because CopyTo does not overwrite, is logged here
		/// and ends the copy of that directory's remaining files and subfolders. The caller is
		/// never told.
		/// </summary>
		private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
		{
			try
			{
				// Add the directory name of our source folder into the path
				destDirName = Path.Combine(destDirName, Path.GetFileName(sourceDirName));

				// Get the subdirectories for the specified directory.
				var dir = new DirectoryInfo(sourceDirName);
				var dirs = dir.GetDirectories();

				if (!dir.Exists)
				{
					throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
				}

				// If the destination directory doesn't exist, create it.
				if (!Directory.Exists(destDirName))
				{
					// An existing destination folder is reused, so its contents merge with the
					// copied ones.
					Directory.CreateDirectory(destDirName);
				}

				// Get the files in the directory and copy them to the new location.
				var files = dir.GetFiles();
				foreach (var file in files)
				{
					string temppath = Path.Combine(destDirName, file.Name);
					file.CopyTo(temppath, false);
				}

				// If copying subdirectories, copy them and their contents to new location.
				if (copySubDirs)
				{
					foreach (var subdir in dirs)
					{
						DirectoryCopy(subdir.FullName, destDirName, copySubDirs);
					}
				}
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		/// <summary>
		/// Renames a single list item if one is selected. With an empty list selection it renames
		/// the single selected tree directory instead. With two or more list items selected,
		/// nothing happens.
		/// </summary>
		private void m_RenameButton_Click(object sender, EventArgs e)
		{
			StringCollection selectedItems = m_WpfListView.GetSelectedItems();

			if (selectedItems.Count == 0)
			{
				try
				{
					selectedItems = m_WpfFileTreeView.GetSelectedItems();

					if (selectedItems.Count == 1)
					{
						RenameWindow window = new RenameWindow();

						window.Description = "Rename Directory:";
						window.OldName = Path.GetFileName(selectedItems[0]);

						if (window.ShowDialog().Value == true)
						{
							if (m_WpfFileTreeView.RenameItem(selectedItems[0], window.NewName, true) == false)
							{
								// Error
								WpfMessage.ShowDialog("Failed to rename that directory - do you have permission?", WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);
							}
						}
					}
				}
				catch (Exception ex) { WindowsEvent.Log(ex); }
			}
			else if (selectedItems.Count == 1)
			{
				try
				{
					RenameWindow window = new RenameWindow();

					window.Description = "Rename File:";
					window.OldName = Path.GetFileName(selectedItems[0]);

					if (window.ShowDialog().Value == true)
					{
						if (m_WpfListView.RenameItem(selectedItems[0], window.NewName, true) == false)
						{
							// Error
							WpfMessage.ShowDialog("Failed to rename that file - do you have permission?", WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);
						}
					}
				}
				catch (Exception ex) { WindowsEvent.Log(ex); }
			}
		}

		/// <summary>
		/// Deletes the selected list items after confirmation. With an empty list selection it
		/// offers to delete the single selected tree directory with all its contents instead.
		/// </summary>
		private void m_DeleteButton_Click(object sender, EventArgs e)
		{
			StringCollection selectedItems = m_WpfListView.GetSelectedItems();

			if (selectedItems.Count == 0)
			{
				selectedItems = m_WpfFileTreeView.GetSelectedItems();

				if (selectedItems.Count == 1)
				{
					try
					{
						DeleteWindow window = new DeleteWindow();

						window.Description = "Delete Whole Directory:";
						window.DeletedFileName = Path.GetFileName(selectedItems[0]);

						if (window.ShowDialog().Value == true)
						{
							if (m_WpfFileTreeView.DeleteItem(selectedItems[0], true) == false)
							{
								// Error
								WpfMessage.ShowDialog("Failed to delete that directory - do you have permission?", WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);
							}
						}
					}
					catch (Exception ex) { WindowsEvent.Log(ex); }
				}
			}
			else
			{
				try
				{
					DeleteWindow window = new DeleteWindow();

					// The dialog names up to two files directly: "a.txt" alone, or "a.txt, b.txt"
					// for two.
					if (selectedItems.Count == 1)
					{
						window.Description = "Delete File:";
						window.DeletedFileName = Path.GetFileName(selectedItems[0]);
					}
					else if (selectedItems.Count == 2)
					{
						window.Description = "Delete Files:";
						window.DeletedFileName = Path.GetFileName(selectedItems[0]) + ", " + Path.GetFileName(selectedItems[1]);
					}
					else
					{
						window.Description = "Delete Multiple Files:";

						string text = string.Empty;

						// Joins all the names with a comma and a space but none after the last, so
						// a.txt, b.txt and c.txt give "a.txt, b.txt, c.txt".
						for (int index = 0; index < selectedItems.Count; index++)
						{
							text += Path.GetFileName(selectedItems[index]);

							if (index < selectedItems.Count - 1)
							{
								text += ", ";
							}
						}

						window.DeletedFileName = text;
					}

					if (window.ShowDialog().Value == true)
					{
						if (m_WpfListView.DeleteItem(selectedItems, true) == false)
						{
							// Error
							WpfMessage.ShowDialog("Failed to delete one or more file(s) - do you have permission?", WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);
						}
					}
				}
				catch (Exception ex) { WindowsEvent.Log(ex); }
			}
		}

		/// <summary>
		/// Works only when the tree's current path exists. A name already used by a file or a
		/// folder gets a message. Otherwise the folder is created and the tree moves to it. Any
		/// exception shows the permission message and is logged.
		/// </summary>
		private void m_NewFolderButton_Click(object sender, EventArgs e)
		{
			// Pop up a window to select the new folder name...
			try
			{
				if (Directory.Exists(m_WpfFileTreeView.Path))
				{
					var newFolderWindow = new NewFolderWindow();

					newFolderWindow.NewName = "New Folder";

					if (newFolderWindow.ShowDialog().Value == true)
					{
						var path = System.IO.Path.Combine(m_WpfFileTreeView.Path, newFolderWindow.NewName);

						if (File.Exists(path) || Directory.Exists(path))
						{
							WpfMessage.ShowDialog("Folder already exists", WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);
						}
						else
						{
							Directory.CreateDirectory(path);

							// Not sure if I need this, but it wouldn't refresh(?)...
							m_WpfFileTreeView.Path = path;
						}
					}
				}
			}
			catch (Exception ex)
			{
				WpfMessage.ShowDialog("Cannot create new folder here - do you have permission?", WpfMessageBoxStyle.Ok, Window.GetWindow(this), true);
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Refreshes only the tree; the list is reloaded when a folder is selected.
		/// </summary>
		private void m_RefreshButton_Click(object sender, EventArgs e)
		{
			m_WpfFileTreeView.Refresh();
		}

		#endregion

		#region File system watcher events

		/// <summary>
		/// Called on a watcher thread. BeginInvoke queues the work on the UI thread at Render
		/// priority and returns at once. When the work runs, the new path is checked on disk: a
		/// directory updates the tree, a file updates the list, and an item already gone is
		/// skipped.
		/// </summary>
		private void FileSystemWatcher_Renamed(object sender, RenamedEventArgs ea)
		{
			try
			{
				this.Dispatcher.BeginInvoke(
					new Action<object, RenamedEventArgs>((s, e) =>
					{						
						try
						{
							// Collapses the doubled backslash that the drive-root watcher path
							// creates, so "C:\\Data\a.txt" becomes "C:\Data\a.txt".
							string path = e.FullPath.Replace("\\\\", "\\");

							if (Directory.Exists(path))
							{
								m_WpfFileTreeView.RenameItem(e.OldFullPath.Replace("\\\\", "\\"), Path.GetFileName(path), false);
							}
							else if (File.Exists(path))
							{
								m_WpfListView.RenameItem(e.OldFullPath.Replace("\\\\", "\\"), Path.GetFileName(path), false);
							}
						}
						catch (Exception ex) { WindowsEvent.Log(ex); }
					}),
					DispatcherPriority.Render,
					sender,
					ea);
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		/// <summary>
		/// The deleted item can no longer be tested on disk. So the handler asks whether the tree
		/// knows the path: if it does, the path is removed from the tree. If not, and its parent
		/// folder is the one shown (compared without case), it is removed from the list.
		/// </summary>
		private void FileSystemWatcher_Deleted(object sender, FileSystemEventArgs ea)
		{
			// Ignore Kaspersky...
			if (ea.FullPath.Contains(@"Kaspersky"))
			{
				return;
			}

			try
			{
				this.Dispatcher.BeginInvoke(
					new Action<object, FileSystemEventArgs>((s, e) =>
					{
						try
						{
							string path = e.FullPath.Replace("\\\\", "\\");

							if (m_WpfFileTreeView.PathExists(path))
							{
								m_WpfFileTreeView.DeleteItem(path, false);
							}
							else
							{
								// Which directory held the deleted item?
								var folder = Path.GetDirectoryName(path);

								// Do I need to update the list?
								if (string.Compare(m_WpfFileTreeView.Path, folder, true) == 0)
								{
									StringCollection item = new StringCollection();
									item.Add(path);
									m_WpfListView.DeleteItem(item, false);
								}
							}
						}
						catch (Exception ex) { WindowsEvent.Log(ex); }
					}),
					DispatcherPriority.Render,
					sender,
					ea);
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		/// <summary>
		/// A new directory without the System attribute is added to the tree without changing the
		/// selection. A new file reloads the list only when its folder is the one shown, compared
		/// without case.
		/// </summary>
		private void FileSystemWatcher_Created(object sender, FileSystemEventArgs ea)
		{
			// Ignore Kaspersky...
			if (ea.FullPath.Contains(@"Kaspersky"))
			{
				return;
			}

			try
			{
				this.Dispatcher.BeginInvoke(
					new Action<object, FileSystemEventArgs>((s, e) =>
					{
						// Did a directory get created somewhere? (files are updated via the list view selection)
						try
						{
							string path = e.FullPath.Replace("\\\\", "\\");

							if (Directory.Exists(path))
							{
								var directoryInfo = new DirectoryInfo(path);

								if (!directoryInfo.Attributes.HasFlag(FileAttributes.System))
								{
									m_WpfFileTreeView.SilentlyAddDirectory(path);
								}
							}
							else if (File.Exists(path))
							{
								// Am I the current directory? - if so update the list...
								string folder = Path.GetDirectoryName(path);

								// Do I need to update the list?
								if (string.Compare(m_WpfFileTreeView.Path, folder, true) == 0)
								{
									m_WpfListView.Update(folder);
								}
							}
						}
						catch (Exception ex) { WindowsEvent.Log(ex); }
					}),
					DispatcherPriority.Render,
					sender,
					ea);
			}
			catch (Exception ex) { WindowsEvent.Log(ex); }
		}

		private void FileSystemWatcher_Changed(object sender, FileSystemEventArgs ea)
		{

		}

		#endregion
	}
}

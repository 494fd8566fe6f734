/*
 * Mirrors a Windows Forms menu strip as a WPF tree and reports the time range of the selected
 * entry. Refresh stores the menu and rebuilds the tree from scratch. Each top-level menu item
 * becomes a root header, and its drop-down items are walked recursively. Selecting a node toggles
 * its expansion and raises SelectedItemChangedEvent with a range taken from the node's counter.
 * Errors in building, selecting, searching and expanding are logged instead of reaching the
 * caller.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.Helpers;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Ixmebex.WpfControls
{
	public partial class WpfMenuOptionsTreeView : System.Windows.Controls.UserControl
	{
		#region Member Data

		/// <summary>
		/// Holds the menu last passed to Refresh, which BuildTreeView walks.
		/// </summary>
		System.Windows.Forms.MenuStrip m_MenuStrip = null;

		#endregion Member Data

		#region Events

		/// <summary>
		/// Subscribers get the first and last time of the selected node's counter, or null when the
		/// new selection is not a menu node.
		/// </summary>
		public delegate void SelectedItemChangedDelegate(DateTimeFromTo selectedCounter);
		public event SelectedItemChangedDelegate SelectedItemChangedEvent;
		
		#endregion Events

		#region Properties
		public System.Windows.Controls.TreeView TreeView
		{
			get
			{
				return m_TreeView;
			}
		}
		#endregion Properties

		#region Constructor
		public WpfMenuOptionsTreeView()
		{
			this.InitializeComponent();
		}

		#endregion Constructor

		#region Helper Methods

		public void Refresh(System.Windows.Forms.MenuStrip menuStrip)
		{
			m_MenuStrip = menuStrip;

			// If building fails, the error is logged and whatever part of the tree was added
			// before it stays.
			try
			{
				BuildTreeView();
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		void BuildTreeView()
		{
			m_TreeView.Items.Clear();

			foreach (System.Windows.Forms.ToolStripItem toolStripItem in m_MenuStrip.Items)
			{
				// Separators and other non-menu items give null here and are skipped.
				System.Windows.Forms.ToolStripMenuItem mi = toolStripItem as System.Windows.Forms.ToolStripMenuItem;

				if (mi is System.Windows.Forms.ToolStripMenuItem)
				{
					MenuOptionsTreeViewItem rootItem = new MenuOptionsTreeViewItem();
					// Windows Forms uses '&' to mark the access key, so removing it makes "&File"
					// show as "File".
					rootItem.CreateMenuHeaderItem(mi.Text.Replace("&", ""));
					m_TreeView.Items.Add(rootItem);
					AddNodesToTree(rootItem, mi);
				}
			}
		}
	
		void AddNodesToTree(
			MenuOptionsTreeViewItem treeNodeToAddTo, 
			System.Windows.Forms.ToolStripMenuItem mi)
		{
			foreach (System.Windows.Forms.ToolStripItem ddi in mi.DropDownItems)
			{
				System.Windows.Forms.ToolStripMenuItem subMenuItem = 
					ddi as System.Windows.Forms.ToolStripMenuItem;

				if (subMenuItem is System.Windows.Forms.ToolStripMenuItem)
				{
					MenuOptionsTreeViewItem subTreeItem = new MenuOptionsTreeViewItem();

					// An item with its own drop-downs becomes a sub-menu node, and any other item
					// becomes a leaf. Recursing into a leaf finds no drop-downs and adds nothing.
					if (subMenuItem.DropDownItems != null &&
						subMenuItem.DropDownItems.Count > 0)
					{
						subTreeItem.CreateSubMenuNode(treeNodeToAddTo, subMenuItem.Text.Replace("&", ""));
					}
					else
					{
						subTreeItem.CreateEventLeafNode(treeNodeToAddTo,subMenuItem.Text.Replace("&",""));
					}

					treeNodeToAddTo.Items.Add(subTreeItem);
					AddNodesToTree(subTreeItem, subMenuItem);
				}
			}
		}

		private void m_TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			try
			{
				// The previous node's selected flag is cleared before the new node's flag is set.
				if (e.OldValue != null)
				{
					(e.OldValue as MenuOptionsTreeViewItem).IsSelected = false;
				}
				MenuOptionsTreeViewItem item = e.NewValue as MenuOptionsTreeViewItem;

				if (item != null)
				{
					item.IsSelected = true;

					// Each selection toggles expansion. A collapsed node opens, scrolls into view
					// and takes focus, while an expanded node closes.
					if (item.IsExpanded)
					{
						item.IsExpanded = false;
					}
					else
					{
						item.IsExpanded = true;

						item.BringIntoView();
						item.Focus();
					}

					if (SelectedItemChangedEvent != null)
					{
						try
						{
                            DateTimeFromTo selectedCounter = null;
							// No event is raised when the selected node has no counter.
							if (item.Counter != null)
							{
								selectedCounter = new DateTimeFromTo(item.Counter.FirstTime, item.Counter.LastTime);
								SelectedItemChangedEvent(selectedCounter);
							}
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex);
						}
					}
				}
				else
				{
					if (SelectedItemChangedEvent != null)
					{
						try
						{
							// A selection that is not a menu node, including no selection at all,
							// is reported as null.
							SelectedItemChangedEvent(null);
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex);
						}
					}
					
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		MenuOptionsTreeViewItem FindRootNode(string rootNodeName)
		{
			MenuOptionsTreeViewItem rootNode = null;

			try
			{
				foreach (MenuOptionsTreeViewItem treeViewItem in m_TreeView.Items)
				{
					// Names are matched without regard to case and the first match wins. The
					// method returns null when no root has that name.
					if (String.Compare(treeViewItem.Text, rootNodeName, true) == 0)
					{
						rootNode = treeViewItem;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
			
			return rootNode;
		}

		MenuOptionsTreeViewItem FindImmediateChildNode(MenuOptionsTreeViewItem parent, string childNodeName)
		{
			// A null parent gives null, so this lookup can take FindRootNode's result directly.
			if (parent == null)
			{
				return null;
			}

			try
			{
				foreach (MenuOptionsTreeViewItem treeNode in parent.Items)
				{
					if (String.Compare(treeNode.Text, childNodeName, true) == 0)
					{
						return treeNode;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return null;
		}

		#endregion Helper Methods

		#region Event Handlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

		#endregion Event Handlers

		#region Expand/Collapse Functions
		public void ExpandAll()
		{
			try
			{
				foreach (var item in m_TreeView.Items)
				{
					var rootItem = item as MenuOptionsTreeViewItem;

					if (rootItem != null)
					{
						// Children are expanded depth-first before their parent, and items that
						// are not menu nodes are skipped.
						ExpandAllNodes(rootItem);
						rootItem.IsExpanded = true;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		void ExpandAllNodes(MenuOptionsTreeViewItem rootItem)
		{
			try
			{
				foreach (var item in rootItem.Items)
				{
					var subItem = item as MenuOptionsTreeViewItem;
					if (subItem != null)
					{
						ExpandAllNodes(subItem);
						subItem.IsExpanded = true;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		#endregion Expand/Collapse Functions
	}
}

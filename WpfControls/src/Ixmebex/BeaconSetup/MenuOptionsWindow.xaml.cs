/*
 * Mirrors a Windows Forms menu strip as a WPF menu so the user can tick which main menu entries
 * stay shown. Initialize must supply the host, the log and the strip before the window loads,
 * because loading reads the strip. Loading rebuilds the WPF menu recursively, and each node's Tag
 * holds a WpfMenuData pointing back to its Forms item and its toolbar button. Ticking or unticking
 * an editable leaf sets Visible on that item and its button, logs both, and re-derives the
 * parent's visibility from its children. It then asks the host to tidy separators and save the
 * menu states.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;

using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;

using WinForms = System.Windows.Forms;

namespace Ixmebex.BeaconSetup
{
    //-----------------------------------------------------

    public partial class MenuOptionsWindow : BaseWindow
    {
        //-----------------------------------------------------

        IMainUIHost m_IMainUIHost;
        /// <summary>
        /// Receives one transaction line for each menu item or toolbar button whose visibility is
        /// changed.
        /// </summary>
        IUserTransactionLog m_Log;
        
        /// <summary>
        /// Source strip, read when the window loads; its items are the objects whose Visible flag
        /// the checkboxes change.
        /// </summary>
        WinForms.MenuStrip m_MenuStrip;
        
        //--------------------

        /// <summary>Constructor</summary>
        public MenuOptionsWindow()
        {
            InitializeComponent();
            
            //--------------------
            
            ProductType = ProductSettings.GetProductName();
            
            //--------------------

            HideMaximizeButton = true;
            HideMinimizeButton = true;
        }

        //--------------------
        
        /// <summary>Interface method to pass information to the window as we cannot use a constructor with parameters</summary>
        public void Initialize(IMainUIHost imuih, IUserTransactionLog log, WinForms.MenuStrip ms)
        {
            // These are only stored; the menu is built from them in Window_Loaded, so a call made
            // after loading has no effect on the menu shown.
            m_IMainUIHost = imuih;
            m_Log = log;
            
            m_MenuStrip = ms;
        }
        
        //--------------------

        /// <summary>When the window is loaded, create one tree node for each of the top-level menus</summary>
        void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            WindowInteropHelper owner = new WindowInteropHelper(this);
            WinForms.Control selectedWindow = WinForms.Control.FromHandle(owner.Owner);
            
            //--------------------

			BuildWpfMenuFromWinFormsMenu();
        }

        void BuildWpfMenuFromWinFormsMenu()
        {
			try
				{
				// Clearing first stops a second load from adding the top-level nodes twice.
				m_WpfMenu.Items.Clear();
				
				foreach (Object o in m_MenuStrip.Items)
					{
					// Separators and other entries that are not menu items fail this cast and are
					// skipped.
					WinForms.ToolStripMenuItem mi = o as WinForms.ToolStripMenuItem;
					if (mi != null)
						{
		                MenuItem node = new MenuItem();

						// The Forms item's Tag is read as a FormsMenuData, and its flags are
						// copied into the node so the check handlers can work without looking back
						// at the Tag.
						FormsMenuData fmd = mi.Tag as FormsMenuData;
	                	
						node.Tag = new WpfMenuData(mi, fmd.IsEditable, fmd.FixedIdentifier, fmd.AssociatedButton);
		                // Removes access-key markers, so "&File" is shown as "File".
		                node.Header = mi.Text.Replace("&", "");
		                node.Foreground = Brushes.SteelBlue;
		                node.BorderBrush = Brushes.SteelBlue;
		                node.BorderThickness = new Thickness(1);
		                node.Padding = new Thickness(20, 5, 20, 5);
		                // Keeps the dropdown open after a click so several entries can be toggled
		                // in one visit.
		                node.StaysOpenOnClick = true;
		                m_WpfMenu.Items.Add(node);

						AddNodesToWpfMenu(node, mi);
			            }
					}
				}
			catch (Exception ex)
				{
				// A failure is logged, and whatever part of the menu was already built stays in
				// place.
				WindowsEvent.Log(ex);
				}
        }

        void AddNodesToWpfMenu(MenuItem wpfMenuNodeToAddTo, WinForms.ToolStripMenuItem mi)
        {
			try
				{
				foreach (Object o in mi.DropDownItems)
					{
					WinForms.ToolStripMenuItem miSub = o as WinForms.ToolStripMenuItem;
					if (miSub != null)
						{
		                MenuItem node = new MenuItem();

		                node.Header = miSub.Text.Replace("&", "");

						FormsMenuData fmd = miSub.Tag as FormsMenuData;
						
						// Stash our menu away in the tag
						node.Tag = new WpfMenuData(miSub, fmd.IsEditable, fmd.FixedIdentifier, fmd.AssociatedButton);

						// There are three cases. An editable leaf becomes a live checkbox. A
						// non-editable item with children stays enabled only so its submenu can
						// open. Anything else, such as a non-editable leaf or an editable item
						// with children, is shown greyed out and disabled, ticked according to its
						// current Available state.
						if (fmd.IsEditable && (miSub.DropDownItems == null || miSub.DropDownItems.Count == 0))
							{
							node.Foreground = Brushes.DarkBlue;
							node.IsEnabled = true;
						    node.IsCheckable = true;
						    // The tick is set before the handlers are attached, so building the
						    // menu does not raise Checked and change anything.
						    node.IsChecked = miSub.Available;
						    node.StaysOpenOnClick = true;
						    node.Checked += new RoutedEventHandler(menuNode_Checked);
							node.Unchecked += new RoutedEventHandler(menuNode_Unchecked);
							}
						else if (!fmd.IsEditable && miSub.DropDownItems != null && miSub.DropDownItems.Count > 0)
							{
							node.Foreground = Brushes.DarkBlue;
							node.IsEnabled = true;
							}
						else
							{
							node.Foreground = Brushes.DimGray;
							node.IsCheckable = true;
							node.IsChecked = miSub.Available;
						    node.IsEnabled = false;
							}
		
		                wpfMenuNodeToAddTo.Items.Add(node);

						// Recursing on a leaf is harmless, because its loop finds no items.
						AddNodesToWpfMenu(node, miSub);
		                }
					}
				}
			catch (Exception ex) 
				{
				WindowsEvent.Log(ex);
				}
        }

        //--------------------
        
        void menuNode_Unchecked(object sender, RoutedEventArgs e)
        {
			MenuItemCheckChange(sender, e, false);
        }

        void menuNode_Checked(object sender, RoutedEventArgs e)
        {
			MenuItemCheckChange(sender, e, true);
        }
                
        /// <summary>
        /// Returns true as soon as one menu item child is Available. Separators are ignored, so a
        /// parent with only separators counts as empty. On error it logs and returns false.
        /// </summary>
        bool HasVisibleChildItems(WinForms.ToolStripMenuItem menuItem)
        {
			bool hasVisibleChildItems = false;
			
			try
				{
	            if (menuItem.DropDownItems.Count > 0)
					{
					foreach (Object o in menuItem.DropDownItems) 
						{
						WinForms.ToolStripMenuItem item = o as WinForms.ToolStripMenuItem;
						if (item != null && item.Available) 
							{
							hasVisibleChildItems = true; // at least one item has Available as true
							break;
							}
						}
					}
				}
			catch (Exception ex)
				{
				WindowsEvent.Log(ex);
				}

			return hasVisibleChildItems;
		}

        void MenuItemCheckChange(object sender, RoutedEventArgs e, Boolean bChecked)
        {
			try
				{
				bool didSomething = false;
				
				MenuItem mi = sender as MenuItem;
				string sMenuName = mi.Header as string;
				WpfMenuData wmd = mi.Tag as WpfMenuData;
				// Only editable nodes that have a Forms item act; for anything else didSomething
				// stays false and the host is not called.
				if (wmd != null && wmd.IsEditable && wmd.AssociatedMenu != null)
					{
					wmd.AssociatedMenu.Visible = bChecked;
					didSomething = true;
					
					//Log
		            m_Log.LogUserTransaction("Menu Options: Main Menu Item : \"" + sMenuName + "\" : was " + (bChecked ? "Added" : "Removed"));
		            
					if (wmd.AssociatedButton != null)
						{
						wmd.AssociatedButton.Visible = bChecked;
					
						//Log
			            m_Log.LogUserTransaction("Menu Options: Main ToolBar Button Item : \"" + wmd.AssociatedButton.Text + "\" : was " + (bChecked ? "Added" : "Removed"));
			            }

                                        // After a child changes, the parent Forms item is shown
                                        // only while at least one child is Available. For example,
                                        // unticking the last shown entry of a submenu hides the
                                        // submenu itself.
                                        MenuItem pmi = mi.Parent as MenuItem;
                                        if (pmi != null) {
                                            var pwmd = pmi.Tag as WpfMenuData;
                                            if (pwmd != null) {
                                                var parentItem = pwmd.AssociatedMenu as WinForms.ToolStripMenuItem;
                                                if (parentItem != null) {
                                                    pwmd.AssociatedMenu.Visible = HasVisibleChildItems(parentItem);
                                                }
                                            }
                                        }
					}
					
				// Separators are tidied and states saved only after a real change, so each toggle
				// is persisted immediately.
				if (didSomething) 
					{
					m_IMainUIHost.ShowHideSeparators();
					m_IMainUIHost.SaveMenuStates();
					}
				}
			catch (Exception ex)
				{
				WindowsEvent.Log(ex);
				}
        }
        
		//--------------------

        void m_CancelButton_Click(object sender, EventArgs e)
        {
			// Closing undoes nothing, because each toggle was already applied and saved when it
			// was made.
			Close();
        }
    }
}

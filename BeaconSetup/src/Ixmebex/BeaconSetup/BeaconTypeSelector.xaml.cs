/*
 * Hosts BeaconTypeItem tiles and separators in a horizontal StackPanel inside a ScrollViewer that
 * two repeat buttons move. AddItem subscribes to each tile's SelectedEvent, and the handler keeps
 * at most one tile selected through m_SelectedItem, clears the selection on a second click, and
 * reports the result through BeaconSelectedEvent. Clear, which also runs on Unloaded, detaches
 * those handlers, returns tiles to unselected omni view and empties the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.Helpers;

namespace Ixmebex.BeaconSetup
{
	/// <summary>
	/// Interaction logic for BeaconTypeSelector.xaml
	/// </summary>
	public partial class BeaconTypeSelector : UserControl
	{
		private BeaconTypeItem m_SelectedItem = null;

		public event BeaconSelectedDelegate BeaconSelectedEvent;

		public UIElementCollection Items
		{
			get { return (this.m_StackPanel.Children); }
		}

		public BeaconTypeItem SelectedItem
		{
			get { return (this.m_SelectedItem); }
			// This sets Selected on the new item only; it does not clear the previous item and
			// raises no BeaconSelectedEvent.
			set
			{
				this.m_SelectedItem = value;

				if (this.m_SelectedItem != null)
				{
					this.m_SelectedItem.Selected = true;
				}
			}
		}
		public BeaconTypeSelector()
		{
			this.InitializeComponent();

			this.Unloaded+=new RoutedEventHandler(BeaconTypeSelector_Unloaded);
		}

		private void BeaconTypeSelector_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Clear();
		}

		public void ShowOmni(bool bShowOmni)
		{
			try
			{
				foreach (UIElement element in this.m_StackPanel.Children)
				{
					// The `as` cast skips separators mixed in among the tiles.
					BeaconTypeItem item = element as BeaconTypeItem;

					if (item != null)
					{
						item.ShowOmni = bShowOmni;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public void AddItem(BeaconTypeItem item)
		{
			try
			{
				item.SelectedEvent += new BeaconTypeItem.SelectedDelegate(BeaconTypeItem_SelectedEvent);
				this.m_StackPanel.Children.Add(item);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public void Clear()
		{
			try
			{
				foreach (UIElement element in this.m_StackPanel.Children)
				{
					BeaconTypeItem item = element as BeaconTypeItem;

					if (item != null)
					{
						// A new delegate instance still removes the earlier subscription, because
						// removal compares target and method.
						item.SelectedEvent -= new BeaconTypeItem.SelectedDelegate(BeaconTypeItem_SelectedEvent);
						item.Selected = false;
						item.ShowOmni = true;
					}
				}

				this.m_StackPanel.Children.Clear();
				this.m_SelectedItem = null;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public void AddSeparator()
		{
			try
			{
				this.m_StackPanel.Children.Add(new BeaconTypeSelectorSeparator());
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Example: A is selected and B is clicked, so A is deselected, B is selected and B's Type,
		/// Label and support are reported. If A is clicked again, A is deselected and null, null,
		/// None is reported.
		/// </summary>
		private void BeaconTypeItem_SelectedEvent(object sender, EventArgs args)
		{
			try
			{
				BeaconTypeItem beaconTypeItem = sender as BeaconTypeItem;
				BeaconTypeItem selectedItem = this.m_SelectedItem;

				if (selectedItem != null)
				{
					selectedItem.Selected = false;
				}

				if (beaconTypeItem != selectedItem)
				{
					this.m_SelectedItem = beaconTypeItem;

					if (this.m_SelectedItem != null)
					{
						this.m_SelectedItem.Selected = true;

						if (this.BeaconSelectedEvent != null)
						{
							this.BeaconSelectedEvent(this, this.m_SelectedItem.Type, this.m_SelectedItem.Label,
								this.m_SelectedItem.BeaconTransducerSupport);
						}
					}
				}
				else
				{
					this.m_SelectedItem = null;

					if (this.BeaconSelectedEvent != null)
					{
						this.BeaconSelectedEvent(this, null, null, BeaconTransducerSupport.None);
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		private void m_Left_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Each RepeatButton tick moves 50 device-independent units, and the ScrollViewer
				// clamps the offset to its scrollable range.
				this.m_ScrollViewer.ScrollToHorizontalOffset(this.m_ScrollViewer.HorizontalOffset - 50);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		private void m_Right_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				this.m_ScrollViewer.ScrollToHorizontalOffset(this.m_ScrollViewer.HorizontalOffset + 50);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}
	}
}

/*
 * Shows one line of text as a tree entry and turns mouse releases on that text into OnClickEvent.
 * IsSelected carries the highlight state to bindings through PropertyChanged. The control is its
 * own DataContext, so bindings in its markup read these properties directly. Every event raise is
 * wrapped so that an exception thrown by a subscriber is logged instead of escaping into WPF input
 * or property handling.
 */
namespace CASIUS6 {
	// Tree item classes
	public partial class CASIUSTreeViewItem : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged {
		public delegate void CheckChangedDelegate(object sender, bool bNewState);
		public delegate void OnClickDelegate(object sender, System.EventArgs eventArgs);

		public event CheckChangedDelegate? CheckChangedEvent;
		public event OnClickDelegate? OnClickEvent;
		public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

		// Private data
		private bool m_Selected;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public CASIUSTreeViewItem() {
			InitializeComponent();

			// Set after InitializeComponent so that bindings resolve against this control's own
			// properties, such as IsSelected.
			DataContext = this;
		}

		/// <summary>
		/// Forwards a check change with this item, not the inner control, as sender, and passes the
		/// new state through unchanged.
		/// </summary>
		private void m_CheckBox_CheckChanged(object sender, bool bnewstate) {
			if (CheckChangedEvent != null) {
				try { CheckChangedEvent(this, bnewstate); } catch (System.Exception ex) {
					Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81052);
				}
			}
		}

		/// <summary>
		/// Text displayed by the item
		/// </summary>
		public string Text {
			get {
				return m_TextBlock.Text;
			}
			set {
				m_TextBlock.Text = value;
			}
		}

		/// <summary>
		/// Always false, changes are ignored
		/// </summary>
		public bool IsChecked {
			get {
				return false;
			}
			set {
			}
		}

		/// <summary>
		/// Highlight state
		/// </summary>
		public bool IsSelected {
			get {
				return m_Selected;
			}
			set {
				m_Selected = value;

				// Raised on every set, even when the value is unchanged, so listeners may get
				// repeated notifications.
				RaisePropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// Used by the View to fire the changed event
		/// </summary>
		public void RaisePropertyChanged(string propertyname) {
			if (PropertyChanged != null) {
				try { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyname)); } catch (System.Exception ex) {
					Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81053);
				}
			}
		}

		/// <summary>
		/// PreviewMouseUp tunnels before the TextBlock's own handling and fires for any mouse
		/// button, so releasing any button over the text counts as a click.
		/// </summary>
		private void m_TextBlock_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			if (OnClickEvent != null) {
				try { OnClickEvent(this, System.EventArgs.Empty); } catch (System.Exception ex) {
					Ixmebex.Helpers.WindowsEvent.Log(ex, "CASIUS Exception", 81054);
				}
			}
		}
	}
}

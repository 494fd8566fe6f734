/*
 * Event data for two popup notifications. PopupClosedEventArgs carries the form that closed.
 * PopupCancelEventArgs carries the form and the cursor position, plus a Cancel flag that handlers
 * may set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
	/// <summary>
	/// The EventArg class for the popup closed event.
	/// </summary>
	public class PopupClosedEventArgs : EventArgs
	{
		private readonly Form m_popup;

		public Form Popup { get { return m_popup; } }

		/// <summary>
		/// Construct a PopupClosedEventArgs object.
		/// </summary>
		/// <param name="popup"></param>
		public PopupClosedEventArgs(Form popup)
		{
			m_popup = popup;
		}
	}

	public class PopupCancelEventArgs : EventArgs
	{
		private bool cancel;
		private readonly Point location;
		private readonly Form popup;

		/// <summary>
		/// Normal contructor.
		/// </summary>
		/// <param name="popup">The popup to cancel.</param>
		/// <param name="location">The cursor location.</param>
		public PopupCancelEventArgs(Form popup, Point location)
		{
			this.popup = popup;
			this.location = location;
			// The flag starts false, so the popup is cancelled unless some handler sets it to
			// true.
			cancel = false;
		}

		/// <summary>
		/// The popup to cancel.
		/// </summary>
		public Form Popup
		{
			get { return popup; }
		}

		/// <summary>
		/// The mouse/touch screen position.
		/// </summary>
		public Point CursorLocation
		{
			get { return location; }
		}

		/// <summary>
		/// Set to true to prevent the popup being cancelled.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			// Cancel is the only mutable member, and it is the value the raiser reads back after
			// the handlers run.
			set { cancel = value; }
		}
	}
}

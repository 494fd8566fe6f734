/*
 * Shows a small popup form (a confirmation, a picker) at a screen position over its owner and
 * reports how it ended. When the popup closes itself (the user chose something) PopupClosed is
 * raised with the popup. When the user clicks away from it, PopupCancel is raised with the popup
 * and the cursor position; unless a handler sets Cancel to keep it open, the popup is then closed
 * without PopupClosed being raised.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);

    public delegate void PopupCancelEventHandler(object sender, PopupCancelEventArgs e);

    public class PopupWindowHelper
    {
        private Form m_Popup;
        private bool m_bCancelling;

        public event PopupClosedEventHandler PopupClosed;

        public event PopupCancelEventHandler PopupCancel;

        /// <summary>
        /// Shows the popup with its top-left corner at the given screen position, owned by the
        /// owner's window. A popup already showing from this helper is cancelled first.
        /// </summary>
        public void ShowPopup(Control owner, Form popup, Point location)
        {
            if (m_Popup != null && !m_Popup.IsDisposed)
            {
                m_bCancelling = true;
                m_Popup.Close();
            }

            m_Popup = popup;
            m_bCancelling = false;
            popup.StartPosition = FormStartPosition.Manual;
            popup.Location = location;
            popup.ShowInTaskbar = false;
            popup.Deactivate += Popup_Deactivate;
            popup.FormClosed += Popup_FormClosed;

            Form ownerForm = (owner != null) ? owner.FindForm() : null;
            if (ownerForm != null)
            {
                popup.Show(ownerForm);
            }
            else
            {
                popup.Show();
            }
            popup.Activate();
        }

        private void Popup_Deactivate(object sender, EventArgs e)
        {
            Form popup = (Form)sender;
            if (popup.IsDisposed || m_bCancelling)
            {
                return;
            }

            PopupCancelEventArgs args = new PopupCancelEventArgs(popup, Cursor.Position);
            PopupCancelEventHandler handler = PopupCancel;
            if (handler != null)
            {
                handler(this, args);
            }

            if (!args.Cancel)
            {
                m_bCancelling = true;
                popup.Close();
            }
        }

        private void Popup_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form popup = (Form)sender;
            popup.Deactivate -= Popup_Deactivate;
            popup.FormClosed -= Popup_FormClosed;

            bool bCancelled = m_bCancelling && popup == m_Popup;
            if (popup == m_Popup)
            {
                m_Popup = null;
                m_bCancelling = false;
            }

            if (!bCancelled)
            {
                PopupClosedEventHandler handler = PopupClosed;
                if (handler != null)
                {
                    handler(this, new PopupClosedEventArgs(popup));
                }
            }
        }
    }
}

/*
 * Marshals calls onto a control's UI thread. A control whose window handle does not exist yet
 * (or no longer exists) cannot tell which thread owns it, so the main UI window registered with
 * SetMainUIWindow answers and receives the call instead.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.Helpers
{
    public static class FormHelper
    {
        private static Control s_MainUIWindow;

        public static void SetMainUIWindow(Control mainUIWindow)
        {
            s_MainUIWindow = mainUIWindow;
        }

        public static bool InvokeRequired(Control control)
        {
            Control target = GetTarget(control);
            return target != null && target.InvokeRequired;
        }

        /// <summary>
        /// Queues the delegate on the UI thread and returns at once.
        /// </summary>
        public static IAsyncResult BeginInvoke(Control control, Delegate method, params object[] args)
        {
            Control target = GetTarget(control);
            return target != null ? target.BeginInvoke(method, args) : null;
        }

        private static Control GetTarget(Control control)
        {
            if (control != null && control.IsHandleCreated && !control.IsDisposed)
            {
                return control;
            }
            Control main = s_MainUIWindow;
            return main != null && main.IsHandleCreated && !main.IsDisposed ? main : null;
        }
    }
}

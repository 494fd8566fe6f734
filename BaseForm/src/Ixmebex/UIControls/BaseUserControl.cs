/*
 * The base of the suite's Windows Forms user controls. Like BaseForm it follows the day/night
 * colour scheme: SettingDayTimeColorsChanged runs on the UI thread whenever the ColourScheme
 * setting changes, and by default recolours the control and its children for the new scheme.
 * UnSubscribe drops the settings subscription; controls override it to drop their own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public class BaseUserControl : UserControl
    {
        private bool m_bSubscribedToSettings;

        public BaseUserControl()
        {
            Ixmebex.UIControls.Properties.Settings.Default.PropertyChanged += Settings_PropertyChanged;
            m_bSubscribedToSettings = true;
        }

        /// <summary>
        /// The product icon; set once by the main window at start-up.
        /// </summary>
        public static Icon GlobalIcon { get; set; }

        /// <summary>
        /// The product name, used in printed headers; set once by the main window at start-up.
        /// </summary>
        public static string GlobalName { get; set; }

        public virtual void UnSubscribe()
        {
            UnSubscribeFromSettings();
        }

        /// <summary>
        /// Recolours the control and its children for the current scheme. Controls override it to
        /// recolour what they draw themselves, calling this first.
        /// </summary>
        protected virtual void SettingDayTimeColorsChanged()
        {
            ApplicationColours.SetContainerControlColours(this);
            Invalidate(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnSubscribeFromSettings();
            }
            base.Dispose(disposing);
        }

        private void UnSubscribeFromSettings()
        {
            if (m_bSubscribedToSettings)
            {
                Ixmebex.UIControls.Properties.Settings.Default.PropertyChanged -= Settings_PropertyChanged;
                m_bSubscribedToSettings = false;
            }
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ColourScheme" || IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(SettingDayTimeColorsChanged));
                }
                return;
            }
            SettingDayTimeColorsChanged();
        }
    }
}

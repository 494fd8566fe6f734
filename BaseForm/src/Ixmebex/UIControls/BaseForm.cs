/*
 * The base of every Windows Forms screen of the suite. It follows the day/night colour scheme
 * (SettingDayTimeColorsChanged runs on the UI thread whenever the ColourScheme setting changes),
 * takes the product icon and name set once at start-up, can refuse to close (AllowedToClose),
 * saves and restores its place on the screen in the job's UI settings (SaveXML / LoadXML), can be
 * brought to the front without blocking (ShowModeless) and resolves services from the provider it
 * was built with. Changes of the program-wide UI lock reach UILockChange on the UI thread, which
 * closes a form marked to close when the UI locks.
 * UnSubscribe drops the settings and UI-lock subscriptions; screens override it to drop theirs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Colours;
using Ixmebex.SystemManager;

namespace Ixmebex.UIControls
{
    public class BaseForm : Form
    {
        private readonly IServiceProvider m_ServiceProvider;
        private bool m_bSubscribedToSettings;
        private bool m_bSubscribedToUILock;
        private bool m_bRestrictedMaximizeRequired;

        /// <summary>
        /// When the form closes itself: Locked (ON_ZERO_BEACONS is the riser profiling settings'
        /// name for it) closes it as soon as the UI lock takes hold. TimerOrMouseClickNotOnToolTip,
        /// which the new-report dialog sets, is not acted on here: that dialog closes by its buttons.
        /// </summary>
        public enum AutoCloseWindowCondition
        {
            Never,
            Locked,
            ON_ZERO_BEACONS = Locked,
            TimerOrMouseClickNotOnToolTip
        }

        protected AutoCloseWindowCondition m_eAutoCloseCondition = AutoCloseWindowCondition.Never;

        public BaseForm()
            : this(null)
        {
        }

        public BaseForm(IServiceProvider serviceProvider)
        {
            m_ServiceProvider = serviceProvider;
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;

            Ixmebex.UIControls.Properties.Settings.Default.PropertyChanged += Settings_PropertyChanged;
            m_bSubscribedToSettings = true;
            UILockState.LockChangedEvent += UILockState_LockChanged;
            m_bSubscribedToUILock = true;
        }

        /// <summary>
        /// The product icon every form shows; set once by the main window at start-up.
        /// </summary>
        public static Icon GlobalIcon { get; set; }

        /// <summary>
        /// The product name, used in printed headers; set once by the main window at start-up.
        /// </summary>
        public static string GlobalName { get; set; }

        /// <summary>
        /// The index of the current day/night colour scheme.
        /// </summary>
        public int ColourScheme
        {
            get { return Ixmebex.UIControls.Properties.Settings.Default.ColourScheme; }
        }

        /// <summary>
        /// False while the screen is busy (recording, calibrating...); a user close is then refused.
        /// </summary>
        [Browsable(false)]
        public virtual bool AllowedToClose
        {
            get { return true; }
        }

        /// <summary>
        /// Set on a screen that normally stays open (hidden when closed) to make its next close a
        /// real one, after which its subscriptions are dropped.
        /// </summary>
        [Browsable(false)]
        public bool ForceCloseAlwaysOpenForm { get; set; }

        /// <summary>
        /// When set, a maximised form fills only the working area of its screen, leaving the
        /// task bar and the main window's status bar visible.
        /// </summary>
        protected bool RestrictedMaximizeRequired
        {
            get { return m_bRestrictedMaximizeRequired; }
            set
            {
                m_bRestrictedMaximizeRequired = value;
                ApplyMaximizedBounds();
            }
        }

        /// <summary>
        /// Shows the form without blocking, restoring it if minimised and bringing it to the front.
        /// </summary>
        public virtual void ShowModeless()
        {
            if (!Visible)
            {
                Show();
            }
            FocusTool();
        }

        public virtual void UnSubscribe()
        {
            UnSubscribeFromSettings();
        }

        /// <summary>
        /// Writes the form's position, size, window state and visibility as attributes of its
        /// element in the job's UI settings.
        /// </summary>
        public virtual void SaveXML(ref XmlDocument doc, ref XmlElement formElement, bool bVisible)
        {
            if (formElement == null)
            {
                return;
            }

            Rectangle bounds = (WindowState == FormWindowState.Normal) ? Bounds : RestoreBounds;
            formElement.SetAttribute("Visible", bVisible.ToString(CultureInfo.InvariantCulture));
            formElement.SetAttribute("WindowState", WindowState.ToString());
            formElement.SetAttribute("Left", bounds.Left.ToString(CultureInfo.InvariantCulture));
            formElement.SetAttribute("Top", bounds.Top.ToString(CultureInfo.InvariantCulture));
            formElement.SetAttribute("Width", bounds.Width.ToString(CultureInfo.InvariantCulture));
            formElement.SetAttribute("Height", bounds.Height.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Restores what SaveXML wrote. A missing element or attribute leaves the form as it is,
        /// and a saved place that is no longer on any screen is ignored.
        /// </summary>
        public virtual void LoadXML(XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }

            int nLeft, nTop, nWidth, nHeight;
            if (TryGetInt(formElement, "Left", out nLeft) && TryGetInt(formElement, "Top", out nTop) &&
                TryGetInt(formElement, "Width", out nWidth) && TryGetInt(formElement, "Height", out nHeight) &&
                nWidth > 0 && nHeight > 0)
            {
                Rectangle saved = new Rectangle(nLeft, nTop, nWidth, nHeight);
                foreach (Screen screen in Screen.AllScreens)
                {
                    if (screen.WorkingArea.IntersectsWith(saved))
                    {
                        StartPosition = FormStartPosition.Manual;
                        if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
                        {
                            Bounds = saved;
                        }
                        else
                        {
                            Location = saved.Location;
                        }
                        break;
                    }
                }
            }

            FormWindowState state;
            if (Enum.TryParse(formElement.GetAttribute("WindowState"), out state) && state != FormWindowState.Minimized)
            {
                WindowState = state;
            }
        }

        /// <summary>
        /// Recolours the form and everything on it for the current scheme. Screens override it to
        /// recolour what they draw themselves, calling this first.
        /// </summary>
        protected virtual void SettingDayTimeColorsChanged()
        {
            ApplicationColours.SetContainerControlColours(this);
            Invalidate(true);
        }

        /// <summary>
        /// Called on the UI thread when the UI lock changes, with the reasons (Unlocked when free)
        /// and the lock text. Screens override it to follow the lock, calling this last.
        /// </summary>
        protected virtual void UILockChange(UiLockReason reason, string sMsg)
        {
            if (m_eAutoCloseCondition == AutoCloseWindowCondition.Locked && reason != UiLockReason.Unlocked)
            {
                Close();
            }
        }

        /// <summary>
        /// Called when the full-screen setting of the main window changes.
        /// </summary>
        protected virtual void SettingFullScreenChanged()
        {
        }

        /// <summary>
        /// Brings the tool to the front, restoring it if it was minimised.
        /// </summary>
        protected void FocusTool()
        {
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            BringToFront();
            Activate();
        }

        protected T GetService<T>() where T : class
        {
            return (m_ServiceProvider != null) ? m_ServiceProvider.GetService(typeof(T)) as T : null;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (GlobalIcon != null)
            {
                Icon = GlobalIcon;
            }
            ApplyMaximizedBounds();
            base.OnLoad(e);
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            ApplyMaximizedBounds();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && !AllowedToClose)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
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
            if (m_bSubscribedToUILock)
            {
                UILockState.LockChangedEvent -= UILockState_LockChanged;
                m_bSubscribedToUILock = false;
            }
        }

        private void UILockState_LockChanged(UiLockReason reason, string sMsg)
        {
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new Action<UiLockReason, string>(UILockChange), reason, sMsg);
                }
                return;
            }
            UILockChange(reason, sMsg);
        }

        private void ApplyMaximizedBounds()
        {
            if (m_bRestrictedMaximizeRequired)
            {
                Screen screen = Screen.FromControl(this);
                Rectangle area = screen.WorkingArea;
                MaximizedBounds = new Rectangle(area.X - screen.Bounds.X, area.Y - screen.Bounds.Y, area.Width, area.Height);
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

        private static bool TryGetInt(XmlElement element, string name, out int value)
        {
            return int.TryParse(element.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }
    }
}

/*
 * The base of the product's WPF windows, the counterpart of BaseForm. It draws the window in the
 * chosen colour scheme, can take the minimise and maximise boxes off the title bar, and can close
 * itself automatically: on an Escape key that nothing in the window has used, or when its owner
 * window comes back to the front. OnLoaded runs
 * once the window has loaded. The main form saves and restores each child window through SaveXML
 * and LoadXML (position, size, state, and whether it is reopened with the job), asks AllowedToClose
 * before a child may close, and calls UnSubscribe as it goes. GammaFilter is the effect the windows
 * put on content drawn at normal brightness; while it is null the content is drawn unchanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    public class BaseWindow : Window
    {
        /// <summary>
        /// When the window closes itself. ESC and ESCKeyPress close it on the Escape key;
        /// OwnerActivated closes it when the owner window becomes the active one. All other
        /// conditions leave closing to the window's own buttons.
        /// </summary>
        public enum AutoCloseWindowCondition
        {
            Never,
            DontAutoCloseWindow = Never,
            NoTimeout = Never,
            X = Never,
            OnlyCloseByClickingOnButton = Never,
            OnApplyClick = Never,
            OnUnload = Never,
            WizardShouldAutoClose = Never,

            ESC,
            ESCKeyPress = ESC,

            OwnerActivated
        }

        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;

        public static Effect GammaFilter = null;

        protected AutoCloseWindowCondition m_eAutoCloseCondition = AutoCloseWindowCondition.Never;

        private bool m_bHideMaximizeButton;
        private bool m_bHideMinimizeButton;
        private ColorSchemeId m_ColorScheme = ColorSchemeId.Standard;

        public BaseWindow()
        {
            ApplyColorScheme();
            Loaded += BaseWindow_Loaded;
        }

        public string ProductType { get; set; }

        public bool HideMaximizeButton
        {
            get { return m_bHideMaximizeButton; }
            set
            {
                m_bHideMaximizeButton = value;
                ApplyTitleBarButtons();
            }
        }

        public bool HideMinimizeButton
        {
            get { return m_bHideMinimizeButton; }
            set
            {
                m_bHideMinimizeButton = value;
                ApplyTitleBarButtons();
            }
        }

        public ColorSchemeId ColorScheme
        {
            get { return m_ColorScheme; }
            set
            {
                m_ColorScheme = value;
                ApplyColorScheme();
            }
        }

        public virtual bool AllowedToClose
        {
            get { return true; }
        }

        public virtual void UnSubscribe()
        {
        }

        /// <summary>
        /// Writes the window's class, whether it is to be reopened with the job, and its position,
        /// size and state into formElement.
        /// </summary>
        public virtual void SaveXML(ref XmlDocument doc, ref XmlElement formElement, bool bRestoreOnStartup)
        {
            if (formElement == null)
            {
                return;
            }

            XMLHelper.SaveAttribute(ref doc, ref formElement, "ClassName", GetType().ToString());
            XMLHelper.SaveAttribute(ref doc, ref formElement, "RestoreOnStartup", bRestoreOnStartup);

            Rect bounds = WindowState == WindowState.Normal ? new Rect(Left, Top, ActualWidth, ActualHeight) : RestoreBounds;
            if (!bounds.IsEmpty)
            {
                XMLHelper.SaveAttribute(ref doc, ref formElement, "Left", bounds.Left);
                XMLHelper.SaveAttribute(ref doc, ref formElement, "Top", bounds.Top);
                XMLHelper.SaveAttribute(ref doc, ref formElement, "Width", bounds.Width);
                XMLHelper.SaveAttribute(ref doc, ref formElement, "Height", bounds.Height);
            }
            XMLHelper.SaveAttribute(ref doc, ref formElement, "WindowState", WindowState == WindowState.Maximized ? WindowState.Maximized.ToString() : WindowState.Normal.ToString());
        }

        /// <summary>
        /// Puts the window back where SaveXML found it. A missing element, or missing attributes,
        /// leave the window as its markup made it; the size is only restored on a window the user
        /// can resize.
        /// </summary>
        public virtual void LoadXML(XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }

            double dLeft = XMLHelper.LoadAttribute(formElement, "Left", double.NaN, false);
            double dTop = XMLHelper.LoadAttribute(formElement, "Top", double.NaN, false);
            if (!double.IsNaN(dLeft) && !double.IsNaN(dTop))
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = dLeft;
                Top = dTop;
            }

            double dWidth = XMLHelper.LoadAttribute(formElement, "Width", double.NaN, false);
            double dHeight = XMLHelper.LoadAttribute(formElement, "Height", double.NaN, false);
            if (SizeToContent == SizeToContent.Manual && ResizeMode != ResizeMode.NoResize && dWidth > 0 && dHeight > 0)
            {
                Width = dWidth;
                Height = dHeight;
            }

            if (XMLHelper.LoadAttribute(formElement, "WindowState", string.Empty, false) == WindowState.Maximized.ToString())
            {
                WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Runs when the window has loaded; derived windows fill their controls here.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            ApplyTitleBarButtons();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!AllowedToClose)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.Key == Key.Escape && m_eAutoCloseCondition == AutoCloseWindowCondition.ESC)
            {
                e.Handled = true;
                Close();
            }
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            if (m_eAutoCloseCondition == AutoCloseWindowCondition.OwnerActivated)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(CloseIfOwnerIsActive));
            }
        }

        private void CloseIfOwnerIsActive()
        {
            IntPtr hOwner = Owner != null ? new WindowInteropHelper(Owner).Handle : new WindowInteropHelper(this).Owner;
            if (hOwner != IntPtr.Zero && hOwner == GetForegroundWindow() && IsVisible)
            {
                Close();
            }
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            OnLoaded();
        }

        private void ApplyColorScheme()
        {
            if (m_ColorScheme == ColorSchemeId.Earth)
            {
                Background = Brushes.WhiteSmoke;
                Foreground = Brushes.Black;
            }
            else if (m_ColorScheme == ColorSchemeId.Orange)
            {
                Background = Brushes.Black;
                Foreground = Brushes.Orange;
            }
            else
            {
                Background = Brushes.Black;
                Foreground = Brushes.SteelBlue;
            }
        }

        private void ApplyTitleBarButtons()
        {
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            if (hWnd == IntPtr.Zero)
            {
                return;
            }

            int nStyle = GetWindowLong(hWnd, GWL_STYLE);
            if (m_bHideMaximizeButton)
            {
                nStyle &= ~WS_MAXIMIZEBOX;
            }
            if (m_bHideMinimizeButton)
            {
                nStyle &= ~WS_MINIMIZEBOX;
            }
            SetWindowLong(hWnd, GWL_STYLE, nStyle);
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
    }
}

/*
 * Shows the signal table as a dialog with OK and Cancel buttons. On load it picks an icon from
 * ProductType, subscribes to UI lock changes and to table selection changes, and sets the OK
 * button. Each table change re-checks the button, so OK is enabled only while exactly two cells
 * are in an active interrogate or reply state. An ApUpdate or TransceiverUpdate lock shows the
 * lock message and closes the dialog with a false result, and unloading removes the subscriptions.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

using Ixmebex.Helpers;
using Ixmebex.WpfControls;
using Ixmebex.SystemManager;
using System.IO;
using WindowsEvent = Ixmebex.Helpers.WindowsEvent;

namespace WpfControlGrid
{
    #region WPF window/dialog
    public partial class WpfNAVInterrogateReplyWindow : Window
    {
        /// <summary>
        /// Used to build pack URIs for images inside this assembly from its file name.
        /// </summary>
        private static string s_ModuleName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
        private static string s_ImageURIbase = "pack://application:,,,/" + s_ModuleName + ";component/WpfImages/";

        #region Properties

        public bool AutoCloseWindowOnMasterToSlaveChange { get; set; }

        public string ProductType { get; set; }

        // True by default: the dialog is shown modal and has no minimize button unless cleared.
        public bool HideMinimizeButton { get; set; } = true;

        public bool HideMaximizeButton { get; set; }

        #endregion


        #region Construction

        public WpfNAVInterrogateReplyWindow()
        {
            InitializeComponent();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.SourceInitialized += new EventHandler(WpfNAVInterrogateReplyWindow_SourceInitialized);
        }
        /// <summary>
        /// The window handle exists from SourceInitialized on, so the style change can be made
        /// here.
        /// </summary>
        void WpfNAVInterrogateReplyWindow_SourceInitialized(object sender, EventArgs e)
        {
            if (HideMinimizeButton)
            {
                WindowExtensions.HideMinimizeButton(this);
            }
            if (HideMaximizeButton)
            {
                WindowExtensions.HideMaximizeButton(this);
            }
        }

        #endregion

        #region UI control event handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only two product types set an icon; any other keeps the default.
            if (ProductType == "Marksman")
            {
                Icon = BitmapFrame.Create(new Uri(s_ImageURIbase + "MarksmanLUSBL.ico"));
            }
            else if (ProductType == "Ranger2")
            {
                Icon = BitmapFrame.Create(new Uri(s_ImageURIbase + "Ranger2.ico"));
            }
            // Static event; the handler is removed on unload, otherwise the static event would
            // keep this window reachable.
            UILockState.LockChangedEvent += new Action<UiLockReason, string>(UILockChangedHandler);

            m_Table.SubscribeToSelectionChanged(new SignalCell.SelectionChangedDelegate(TableSelectionChangedHandler));

            EnableDisableOKButton();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate removes the one added on load because delegates compare by target and
            // method.
            UILockState.LockChangedEvent -= new Action<UiLockReason, string>(UILockChangedHandler);
            this.SourceInitialized -= new EventHandler(WpfNAVInterrogateReplyWindow_SourceInitialized);

            m_Table.UnSubscribeToSelectionChanged(new SignalCell.SelectionChangedDelegate(TableSelectionChangedHandler));

        }

        public void UILockChangedHandler(UiLockReason reason, string sMsg)
        {
            try
            {
                // Queued to the window's dispatcher so the check and close run on the UI thread
                // whatever thread raised the event; only ApUpdate or TransceiverUpdate flags close
                // the dialog.
                this.Dispatcher.BeginInvoke(new Action<UiLockReason, string>((_reason, s) =>
                {
                    if (_reason.HasFlag(UiLockReason.ApUpdate) || _reason.HasFlag(UiLockReason.TransceiverUpdate))
                    {
                        CloseWindowWithLockMessage(sMsg);
                    }
                }), System.Windows.Threading.DispatcherPriority.Render, new object[] { reason, sMsg });
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        private void CloseWindowWithLockMessage(string sMsg)
        {
            try
            {
                WpfMessage.ShowDialog(sMsg, WpfMessageBoxStyle.Ok, this, true);

                // WPF accepts DialogResult only on a window opened with ShowDialog, so it is set
                // only when the thread is modal.
                if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                {
                    DialogResult = false;
                }

                Close();
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// The table returns only ActiveInterrogate or ActiveReply cells, so the count of two
        /// decides and the state checks repeat that filter. Example: one interrogate and one reply
        /// cell enable OK, while a single cell or three cells disable it.
        /// </summary>
        private void EnableDisableOKButton()
        {
            // get the cells with the active states 
            List<SignalCell> pairCells = m_Table.GetSelectedActiveInterrogateReplyCells();
            if (pairCells.Count == 2)
            {
                if (pairCells[0].State == Status.ActiveReply || pairCells[0].State == Status.ActiveInterrogate)
                {
                    if (pairCells[1].State == Status.ActiveReply || pairCells[1].State == Status.ActiveInterrogate)
                    {
                        m_OKButton.IsEnabled = true;
                    }
                    else
                    {
                        m_OKButton.IsEnabled = false;
                    }
                }
                else
                {
                    m_OKButton.IsEnabled = false;
                }
            }
            else
            {
                m_OKButton.IsEnabled = false;
            }
        }

        #region Table Methods 
        /// <summary>
        /// Set the grid Band type
        /// </summary>
        public NavSignalType NavSignalType
        {
            get { return m_Table.NavSignalType; }
            set { m_Table.NavSignalType = value; }
        }

        public string ActiveBeacon
        {
            get { return m_Table.ActiveBeacon; }
            set { m_Table.ActiveBeacon = value; }
        }

        /// <summary>
        /// Assign the state to the cell containing the specified signal 
        /// </summary>
        public bool AssignCellState(string sSignal, string sAssignedBeacon, Status state)
        {
            return m_Table.AssignCellState(sSignal, sAssignedBeacon,  state);
        }

        private void TableSelectionChangedHandler(object sender, SignalCell selection)
        {
            EnableDisableOKButton();
        }

        #endregion

        #endregion
        public List<SignalCell> GetSelectedActiveInterrogateReplyCells()
        {
           return m_Table.GetSelectedActiveInterrogateReplyCells();
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
    #endregion

    }

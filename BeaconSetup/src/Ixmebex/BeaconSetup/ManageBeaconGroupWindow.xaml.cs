/*
 * Runs a modal dialog that lists the user-defined beacon groups from the reference frame manager,
 * checks each edit as the table reports it, and writes accepted changes back only when OK is
 * pressed. Initialize must supply the manager and the log before the window loads. Window_Loaded
 * fills the table, cell-change events check names and switch the OK button on or off, and a
 * five-second one-shot timer swaps a red warning back to the help text. OK walks every row,
 * applies user-modified name and range gate cells, clears their flags and closes with a true
 * result; Cancel closes with false and applies nothing. Both exits detach the timer and table
 * handlers first.
 */
using System;
using System.Xaml; 
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Ixmebex.UI;
using Ixmebex.Geodesy;
using Ixmebex.NReferenceFrame;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for ManageBeaconGroupWindow.xaml
    /// </summary>
    public partial class ManageBeaconGroupWindow : Ixmebex.UIControls.BaseWindow
    {
          
        #region Private Members
        /// <summary>
        /// Supplied by Initialize and read for the group list, the duplicate-name check and every
        /// name or range gate write, so it must be set before the window loads.
        /// </summary>
        private Ixmebex.NReferenceFrame.IReferenceFrameManager m_ReferenceFrameManager = null;

        /// <summary>
        /// One-shot warning timer: it is started when a duplicate-name warning is shown and stopped
        /// on its first tick. Its IsEnabled flag also serves as the "warning currently visible"
        /// test in the cell-change handler.
        /// </summary>
        private DispatcherTimer m_WarningTimeoutTimer = new DispatcherTimer();
        private const int MaxUserDefinedMobileGroups = 20;

        /// <summary>
        /// Receives one line per user action: the OK and Cancel presses, each applied change and
        /// each rejected rename.
        /// </summary>
        private IUserTransactionLog m_UserTransactionLog = null;

        #endregion

        #region Commands
        /// <summary>
        /// Static so that the XAML can bind it through x:Static; the commands and their input
        /// gestures are shared by every instance of the window.
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();
        #endregion


        #region Constructor
        public ManageBeaconGroupWindow()
        {
            InitializeComponent();
            // Setup after InitializeComponent is wrapped so that a failure is logged through
            // Helpers.WindowsEvent instead of aborting construction.
            try
            {
                m_eAutoCloseCondition = AutoCloseWindowCondition.OnApplyClick;
                 

                base.ProductType = Ixmebex.ProductSettings.GetProductName();

                HideMaximizeButton = true;
                HideMinimizeButton = true;

                //Add a timeout to the warning text
                m_WarningTimeoutTimer.Interval = TimeSpan.FromSeconds(5);
                m_WarningTimeoutTimer.Tick += m_WarningTimeoutTimer_Tick;

                //Selection events
                m_GroupsTable.CellStateChangedEvent += new ManageBeaconGroupsTable.CellStateChangedDelegate(m_GroupsTable_CellStateChangedEvent);

                //The following gives the ability use the enter and escape key from the keyboard to operate the actions
                if (OKCommand.InputGestures.Count == 0)
                {
                    OKCommand.InputGestures.Add(new KeyGesture(Key.Enter));
                    OKCommand.InputGestures.Add(new KeyGesture(Key.Return));
                }
                if (CancelCommand.InputGestures.Count == 0)
                {
                    CancelCommand.InputGestures.Add(new KeyGesture(Key.Escape));
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Another constructor type function that is called after the constructor to initialize the table's members
        /// </summary>
        public void Initialize(IReferenceFrameManager rfm, IUserTransactionLog iLog)
        {
            // Called after the constructor and before the window is shown. Neither reference is
            // checked for null, and the handlers call both directly.
            m_ReferenceFrameManager = rfm;
            m_UserTransactionLog = iLog;
        }
        #endregion
        
        #region Controls
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // OK stays disabled until a cell change passes the checks in
                // m_GroupsTable_CellStateChangedEvent.
                m_OKButton.IsEnabled = false;

                List<UIGroupCategoryTuple> list = UICategoryHelper.GetUserDefinedCategoryTupleList(m_ReferenceFrameManager);

                m_GroupsTable.AddGroups(list);
                ShowHelpMessage();
            }
            catch (Exception ex) 
            {
                Helpers.WindowsEvent.Log(ex);
            }            
        }
        #endregion

        #region Private Functions

        private void m_WarningTimeoutTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes the timer fire once per Start, so a warning stays for five
            // seconds and then the help text returns.
            m_WarningTimeoutTimer.Stop();
            ShowHelpMessage();
        }

        private void ShowHelpMessage()
        {
            // Both branches use SteelBlue, which also resets the red colour a warning left behind.
            // With no rows there is nothing to edit, so the hint text is cleared.
            if (m_GroupsTable.GetDataRows().Count > 0)
            {
                m_WarningTextBlock.Foreground = Brushes.SteelBlue;
                m_WarningTextBlock.Text = "To edit a group name, click on it in the list above.";
            }
            else
            {
                m_WarningTextBlock.Foreground = Brushes.SteelBlue;
                m_WarningTextBlock.Text = string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Called by the table with the cells that just changed, and only UserModified cells count.
        /// The OK button ends enabled if one of these cells is an accepted rename or a range gate
        /// toggle, or if any cell in the table still holds a user edit.
        /// </summary>
        private void m_GroupsTable_CellStateChangedEvent(List<Ixmebex.WpfControls.DataCellState> listOfChangedCells)
        {
            bool bEnableOK = false;
            foreach (Ixmebex.WpfControls.DataCellState dcs in listOfChangedCells)
            {
                if (dcs.CurrentState == ModificationState.UserModified)
                {
                    string columnIdentifier = dcs.GetColumnIdentifier();
                    long nGroupID = dcs.DataRowState.ID;
                    if (columnIdentifier == ColumnIdentifiers.UserDefinedMobileGroups)
                    {
                        //Check for duplicate names
                        string oldname = m_ReferenceFrameManager.GetUICategoryName(nGroupID);
                        string newname = dcs.GetData() as string;

                        string msg = string.Empty;
                        // A name that NameAlreadyExists reports as taken is always rolled back
                        // with UndoChanges, even while the timer runs; in that case only the red
                        // message and the log entry are skipped. Example: two clashing renames
                        // within five seconds give one message and one log line, but both renames
                        // are undone. A name another row already holds as an edit not yet
                        // applied counts as taken too.
                        bool bTaken = UICategoryHelper.NameAlreadyExists(m_ReferenceFrameManager, newname, out msg);
                        if (!bTaken && m_GroupsTable.GetModifiedCells().Exists(c => c != dcs && c.GetColumnIdentifier() == ColumnIdentifiers.UserDefinedMobileGroups && string.Compare(c.GetData() as string, newname, true) == 0))
                        {
                            bTaken = true;
                            msg = "That user defined category name already exists.";
                        }
                        if (bTaken)
                        {
                            //Only update warning if the old timer has expired
                            if (!m_WarningTimeoutTimer.IsEnabled)
                            {
                                m_WarningTextBlock.Foreground = Brushes.Red;
                                m_WarningTextBlock.Text = msg;

                                m_WarningTimeoutTimer.Start();
                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Manage Groups : Renaming User Defined Mobile Group failed because name already exists. Original name : " + oldname+ " : Wanted new name : "+newname + " : Name has been rolled back to original.");
                            }

                            dcs.UndoChanges();
                        }
                        else
                        {
                            bEnableOK = true;
                        }
                    }
                    else if (columnIdentifier == ColumnIdentifiers.RangeGateSync)
                    {
                        bEnableOK = true;
                    }
                }
            }
            m_OKButton.IsEnabled = bEnableOK || m_GroupsTable.GetModifiedCells().Count > 0;
        }

        #region Controls
        /// <summary>
        /// No CanExecute is bound, so the Enter gesture runs the OK path whatever the button's
        /// enabled state. The click handler does not use the null sender or args.
        /// </summary>
        private void OKCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            m_OKButton_Click(null, null);
        }

        private void CancelCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            m_CancelButton_Click(null, null);
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            m_UserTransactionLog.LogUserTransaction("Beacon Table : Manage Groups : User Pressed OK");
            // Scans every row rather than only the last event's cells, so all pending user edits
            // are applied together.
            foreach (DataRowState drs in m_GroupsTable.GetDataRows())
            {
                foreach (DataCellState dcs in drs.DataCells)
                {
                    if (dcs.CurrentState == ModificationState.UserModified)
                    {
                        string columnIdentifier = dcs.GetColumnIdentifier();
                        long nGroupID = dcs.DataRowState.ID;
                        if (columnIdentifier == ColumnIdentifiers.UserDefinedMobileGroups)
                        {
                            // The old name is read before SetUICategoryName so that the log line
                            // shows both names.
                            string oldname = m_ReferenceFrameManager.GetUICategoryName(nGroupID);
                            string newname = dcs.GetData() as string;
                            m_ReferenceFrameManager.SetUICategoryName(nGroupID, newname);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Manage Groups : Renaming User Defined Mobile Group from : " + oldname + " : to : " + newname);
                        }
                        else if (columnIdentifier == ColumnIdentifiers.RangeGateSync)
                        {
                            bool isChecked = dcs.GetChecked();
                            m_ReferenceFrameManager.SetUICategorySharedRangeGate(nGroupID, isChecked);
                            // The name is read from the manager after the write, and it is used
                            // only for the log line.
                            string groupname = m_ReferenceFrameManager.GetUICategoryName(nGroupID);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Manage Groups : SharedRangeGate changed for : " + groupname + " : to : " + isChecked.ToString());
                        }
                        // Clearing the flag marks the cell as applied, so it is not treated as a
                        // pending edit again.
                        dcs.ClearUserModified();
                    }
                }
            }

            // Detaching the timer and table handlers before closing keeps late ticks or cell
            // events from touching the closed window's controls.
            m_WarningTimeoutTimer.Stop();
            m_WarningTimeoutTimer.Tick -= m_WarningTimeoutTimer_Tick;
            m_GroupsTable.CellStateChangedEvent -= m_GroupsTable_CellStateChangedEvent;
            m_OKButton.IsEnabled = false;
            this.DialogResult = true;
            this.Close();
        }


        private void m_CancelButton_Click(object sender, EventArgs e)
        {            
            m_WarningTimeoutTimer.Stop();
            m_WarningTimeoutTimer.Tick -= m_WarningTimeoutTimer_Tick;
            m_GroupsTable.CellStateChangedEvent -= m_GroupsTable_CellStateChangedEvent;
            m_UserTransactionLog.LogUserTransaction("Beacon Table : Manage Groups : User Cancelled");
            // Cancel writes nothing to the reference frame manager; table edits that were not
            // applied are dropped along with the window.
            this.DialogResult = false;
            this.Close();
        }
       #endregion
    }
}

/*
 * Lets the user tick saved jobs in the embedded table and delete them after confirmation.
 * Initialize must supply the job file manager and the log before the table is populated or a
 * button is clicked, since both are used without null checks. PopulateJobTable fills the table
 * newest first behind a wait form. Each selection change from the table may prompt about the
 * current job and then enables or disables Delete. Delete asks for confirmation, removes the
 * ticked jobs one by one while the wait form shows progress, and closes the hosting window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.SystemManager;
using WindowsFormsCursor = System.Windows.Forms.Cursor;
using WindowsFormsCursors = System.Windows.Forms.Cursors;
using WindowsFormsKeys = System.Windows.Forms.Keys;
using WindowsFormsMouseButtons = System.Windows.Forms.MouseButtons;
using FormStartPosition = System.Windows.Forms.FormStartPosition;
using FormBorderStyle = System.Windows.Forms.FormBorderStyle;
using WpfKeyboard = System.Windows.Input.Keyboard;
using WpfKeyStates = System.Windows.Input.KeyStates;
using WpfMouse = System.Windows.Input.Mouse;
using SWF = System.Windows.Forms;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfDeleteJobs.xaml
    /// </summary>
    public partial class WpfDeleteJobs : UserControl
    {
        private IUserTransactionLog m_Log;
        /// <summary>
        /// Supplies the job list, the name of the current job and the synchronous delete; set only
        /// by Initialize.
        /// </summary>
        IJobFileManager m_JobFileManager;

        //-------------------------------------------------------------------------------------
        // UI Lifecycle and Event Handling
        //-------------------------------------------------------------------------------------
        /// <summary>
        /// Standard init function.
        /// </summary>
        public WpfDeleteJobs()
        {
            try
            {
                InitializeComponent();
                // The table raises this event only after its own Loaded handler has subscribed to
                // the underlying grid.
                m_WpfDeleteJobsTable.DataRowStateSelectionChangedEvent += new WpfDeleteJobsTable.DataRowStateSelectionChangedDelegate(m_WpfDeleteJobsTable_DataRowStateSelectionChangedEvent);
                // Delete starts disabled because no row is ticked yet; the selection handler is
                // the only place that enables it.
                m_DeleteButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        //-------------------------------------------------------------------------------------
        // UI Lifecycle and Event Handling
        //-------------------------------------------------------------------------------------
        private void UserControl_Loaded(object sender, RoutedEventArgs ea)
        {
        }


        /// <summary>
        /// Runs on every tick or untick; only ticking the job that the manager reports as the last
        /// job asks for confirmation, and answering No unticks it again.
        /// </summary>
        private void m_WpfDeleteJobsTable_DataRowStateSelectionChangedEvent(DataRowState drs)
        {
            if(drs.Selected == true)
            {
                String selectedJobName = drs.GetCell(ColumnIdentifiers.Name).GetData() as String;
                if(selectedJobName == m_JobFileManager.LastJobName)
                {
                    //We want to warn user that they are about to delete the current job
                    if (WpfMessage.ShowDialog("Are you sure you want to delete the current job:    \r\n\r\n        \"" + selectedJobName + "\" ?", WpfMessageBoxStyle.YesNo, Window.GetWindow(this), true) == false)
                    {
                        drs.Selected = false;
                    }
                }
            }
            // Checked after the possible untick above, so refusing the warning for the only ticked
            // row leaves Delete disabled.
            if(m_WpfDeleteJobsTable.IsAtLeastOneRowSelected())
            {
                m_DeleteButton.IsEnabled = true;
            }
            else
            {
                m_DeleteButton.IsEnabled = false;
            }
        }


        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            m_Log.LogUserTransaction("Delete Jobs Tool : Close button clicked");

            // GetWindow returns null when the control is not hosted in a window, in which case
            // nothing is closed.
            Window parentWindow = Window.GetWindow(this);

            if (parentWindow != null)
            {
                parentWindow.Close();
            }
        }


        private void m_DeleteButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_Log.LogUserTransaction("Delete Jobs Tool : Delete button clicked");
                List<DataRowState> drsList = m_WpfDeleteJobsTable.GetSelectedRows();
                
                String message = String.Empty;
                if (drsList.Count > 1)
                {
                    message = "Are you sure you want to delete the " + drsList.Count.ToString() + " selected jobs?    ";
                }
                else if (drsList.Count == 1)
                {
                    // A null name cell gives an empty name between the quotes because of the
                    // null-conditional call.
                    message = "Are you sure you want to delete job:    \r\n\r\n        \"" + drsList[0].GetCell(ColumnIdentifiers.Name).GetData()?.ToString() + "\" ?";
                }
                else
                {
                    // With nothing ticked, no question is asked and nothing is deleted; only the
                    // click itself has been logged.
                    return;
                }

                if (WpfMessage.ShowDialog(message, WpfMessageBoxStyle.YesNo, Window.GetWindow(this), true) == true)
                {
                    // The wait cursor is set before the wait form appears and is cleared only
                    // after the form is closed, so it covers every deletion in the loop.
                    WpfMouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    System.Drawing.Size formSize = WaitForCompletionForm.GetSizeThreaded();

                    Window parentWindow = Window.GetWindow(this);
                    // Centres the wait form over the parent window: with Left 100, Width 800 and a
                    // form 300 wide, X is 100 + (800 - 300) / 2 = 350; Y is worked out the same
                    // way from Top and Height.
                    System.Drawing.Point splashScreenCentre = new System.Drawing.Point((int)(parentWindow.Left + (parentWindow.Width - formSize.Width) / 2), (int)(parentWindow.Top + (parentWindow.Height - formSize.Height) / 2));
                    WaitForCompletionForm.ShowWaitForCompletionFormThreaded(System.Windows.Forms.FormStartPosition.Manual, splashScreenCentre);

                    try
                    {
                        foreach (DataRowState drs in drsList)
                        {
                            String jobName = drs.GetCell(ColumnIdentifiers.Name).GetData() as String;
                            WaitForCompletionForm.UpdateStatusStringThreaded("Deleting Job: " + jobName);

                            // Jobs are deleted in the order the table returned them, and each is
                            // logged only after its delete call returns.
                            m_JobFileManager.DeleteJobSynchronous(jobName);
                            m_Log.LogUserTransaction("Delete Jobs Tool: Deleted: " + jobName);
                        }
                    }
                    finally
                    {
                        WaitForCompletionForm.CloseSplashScreenThreaded();
                        WpfMouse.OverrideCursor = null;
                    }
                    Window parentWindow2 = Window.GetWindow(this);
                    if (parentWindow2 != null)
                    {
                        parentWindow2.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        //-------------------------------------------------------------------------------------
        // Control Population
        //-------------------------------------------------------------------------------------

        public void Initialize(IJobFileManager iJFM, IUserTransactionLog iLog)
        {
            // Only stores the two references; nothing is loaded until PopulateJobTable is called.
            m_JobFileManager = iJFM;
            m_Log = iLog;
        } // End public void Initialize(IJobFileManager iJFM, IUserTransactionLog iLog)


        /// <summary>
        /// Needs the control to sit inside a window with a settled size, because it centres the
        /// wait form on that window; the hosting window calls it once its content has rendered.
        /// </summary>
        public void PopulateJobTable()
        {
            try
            {
                WpfMouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                System.Drawing.Size formSize = WaitForCompletionForm.GetSizeThreaded();

                Window parentWindow = Window.GetWindow(this);
                System.Drawing.Point splashScreenCentre = new System.Drawing.Point((int)(parentWindow.Left + (parentWindow.Width - formSize.Width) / 2), (int)(parentWindow.Top + (parentWindow.Height - formSize.Height) / 2));
                WaitForCompletionForm.ShowWaitForCompletionFormThreaded(System.Windows.Forms.FormStartPosition.Manual, splashScreenCentre);
                try
                {
                    WaitForCompletionForm.UpdateStatusStringThreaded("Please wait...");

                    // The job list is fetched before the table is cleared, so a failure here leaves
                    // the old rows in place and is only logged.
                    List<IJobFileDetails> jobList = m_JobFileManager.GetAvailableJobs();

                    // Ticks are cleared before the rows are removed, and the table is rebuilt from
                    // scratch on every call.
                    m_WpfDeleteJobsTable.DeselectAllRows();
                    m_WpfDeleteJobsTable.Clear();

                    for (int n = 0; n < jobList.Count; n++)
                    {
                        IJobFileDetails ijfd = jobList[n];
                        m_WpfDeleteJobsTable.AddJobRow(ijfd);
                    }
                    m_WpfDeleteJobsTable.SortOnField(ColumnIdentifiers.LastModified);
                    m_WpfDeleteJobsTable.SortOnField(ColumnIdentifiers.LastModified); //Do it twice to force a decending sort becuase it defaults to ascending.
                }
                finally
                {
                    WaitForCompletionForm.CloseSplashScreenThreaded();
                    WpfMouse.OverrideCursor = null;
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


    } // End public partial class WpfDeleteJobs : UserControl
} // End namespace Ixmebex.WpfControls

/*
 * Hosts the alarm and event table beside an animated properties panel and routes the table's
 * events into that panel. Selecting an alarm shows its details and, if it is unacknowledged,
 * acknowledges it and logs the action; selecting an event shows event details; clearing the
 * selection hides both. The severity filter decides which alarms the table loads, both on load and
 * on each refresh request. Subscribe must supply the time provider and transaction log before
 * selections arrive, because timestamps are converted and acknowledgements logged through them.
 * Resize and panel animation keep the table laid out to the right of the panel.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using XPTable.Models;

using Ixmebex.Helpers;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.Observations;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
    public partial class AlarmsViewerForm : PrintableForm
    {
        /// <summary>
        /// Set only by Subscribe and used only when selecting an alarm acknowledges it.
        /// </summary>
        private IUserTransactionLog m_UserTransactionLog = null;
        /// <summary>
        /// Set only by Subscribe; converts item timestamps to CommonTime for the detail and history
        /// views.
        /// </summary>
        private ITimeProvider m_TimeProvider = null;

        /// <summary>
        /// OnFormClosing raises this with a null sender and a list holding one empty EventArgs.
        /// </summary>
        public delegate void FormCloseDelegate(object sender, IList<EventArgs> ea);
        public event FormCloseDelegate FormClose;

        /// <summary>
        /// Each table handler wired here is removed again in OnFormClosing, so a handler added here
        /// needs a matching removal there.
        /// </summary>
        public AlarmsViewerForm()
        {
            InitializeComponent();
            tbAlarms.TouchScreen = true;

            tbAlarms.AlarmSelected += new AlarmsTableControl.AlarmSelectedHandler(tbAlarms_AlarmSelected);
            tbAlarms.EventSelected += new AlarmsTableControl.EventSelectedHandler(tbAlarms_EventSelected);
            tbAlarms.NoItemSelected += new EventHandler(tbAlarms_NoItemSelected);
            tbAlarms.NumberAlarmsSelected += new AlarmsTableControl.ItemsCountChangedHandler(tbAlarms_NumberAlarmsSelected);
            tbAlarms.ReceivedSingleAlarmStateChange += new AlarmsTableControl.AlarmStateChangeHandler(tbAlarms_ReceivedSingleAlarmStateChange);
            tbAlarms.ReceivedAlarmStateChanges += new AlarmsTableControl.IDataItemsDelegate(tbAlarms_ReceivedAlarmStateChanges);

            propertiesPanel.AlarmsFilterControl.RefreshRequested += new EventHandler(AlarmsFilterControl_RefreshRequested);

            this.SettingDayTimeColorsChanged();
        }
        #region Overrides

        /// <summary>
        /// Reset runs first so the first load matches the checkboxes: High and Low checked gives
        /// CRITICAL, HIGH, LOW. Reset raises no selection events. The table is filled before
        /// base.OnLoad, so Load subscribers already see rows.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            propertiesPanel.AlarmsFilterControl.Reset();
            tbAlarms.RePopulate(propertiesPanel.AlarmsFilterControl.GetSelectedAlarmSeverities());
            
            base.OnLoad(e);
        }
        /// <summary>
        /// FormClose fires before the handlers are detached. Removing with new delegate instances
        /// works because delegate equality compares target and method.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this.FormClose != null)
            {
                List<EventArgs> ea = new List<EventArgs> { new EventArgs() };
                this.FormClose(null, ea);
            }

            tbAlarms.AlarmSelected -= new AlarmsTableControl.AlarmSelectedHandler(tbAlarms_AlarmSelected);
            tbAlarms.EventSelected -= new AlarmsTableControl.EventSelectedHandler(tbAlarms_EventSelected);
            tbAlarms.NoItemSelected -= new EventHandler(tbAlarms_NoItemSelected);
            tbAlarms.NumberAlarmsSelected -= new AlarmsTableControl.ItemsCountChangedHandler(tbAlarms_NumberAlarmsSelected);
            tbAlarms.ReceivedSingleAlarmStateChange -= new AlarmsTableControl.AlarmStateChangeHandler(tbAlarms_ReceivedSingleAlarmStateChange);
            tbAlarms.ReceivedAlarmStateChanges -= new AlarmsTableControl.IDataItemsDelegate(tbAlarms_ReceivedAlarmStateChanges);

            base.OnFormClosing(e);
        }

        #endregion Overrides
        /// <summary>
        /// The panel, print and close buttons all follow the panel's options visibility, and the
        /// table takes the space the panel leaves.
        /// </summary>
        private void AlarmsViewerForm_Resize(object sender, EventArgs e)
        {
            if (this.propertiesPanel != null)
            {
                bool bPanelVisible = this.propertiesPanel.IsOptionsPanelVisible();
                this.propertiesPanel.Visible = bPanelVisible;
                this.m_PrintButton.Visible = bPanelVisible;
                this.m_CloseButton.Visible = bPanelVisible;
                // Position parameters panel
                if (!bPanelVisible)
                {
                    // With the panel hidden, a 1040x730 client area gives a table at (10,10) sized
                    // 1010x710: a 30 pixel width margin and 20 pixels of height.
                    this.tbAlarms.Location = new Point(10, 10);
                    this.tbAlarms.Size = new Size(this.ClientSize.Width - this.tbAlarms.Location.X * 3, this.ClientSize.Height - this.tbAlarms.Location.Y * 2);
                }
                else
                {
                    // The gap left of the panel is repeated to its right: with the panel at X=6
                    // and width 354, the table starts at 6+354+6=366 and on a 1040 wide client is
                    // 1040-366-6=668 wide, as tall as the panel.
                    this.tbAlarms.Location = new Point(this.propertiesPanel.Location.X + this.propertiesPanel.Width + this.propertiesPanel.Location.X, this.tbAlarms.Location.Y);
                    this.tbAlarms.Size = new Size(this.ClientRectangle.Width - this.tbAlarms.Location.X - this.propertiesPanel.Location.X, this.propertiesPanel.Height);
                }
            }
        }
        /// <summary>
        /// Without a time provider the details show CommonTime.MinValue. Only NOTACK alarms are
        /// acknowledged, so reselecting an acknowledged alarm logs nothing. The log entry is read
        /// from the table's selection after the acknowledge call.
        /// </summary>
        private void tbAlarms_AlarmSelected(IAlarm alarm)
        {
            CommonTime ct = CommonTime.MinValue;
            if (this.m_TimeProvider != null)
            {
                ct = this.m_TimeProvider.ConvertToCommonTime(alarm.TimeStamp);
            }

            this.propertiesPanel.SelectedEventType = PropertiesPanelControl.eSelectedEventType.Alarm;
            this.propertiesPanel.AlarmPropertiesControl.Visible = true;
            this.propertiesPanel.EventPropertiesControl.Visible = false;
            this.propertiesPanel.AlarmPropertiesControl.PopulateDetails(alarm, this.tbAlarms.GetSourceName(alarm.SourceUID), ct);

            //Acknowledge the Alarm if it is not acked
            if (alarm.State == eState.Active)
            {
                this.tbAlarms.AcknowledgeSelectedAlarm();
                this.m_UserTransactionLog.LogUserTransaction("Acknowledge Alarm", this.tbAlarms.GetSelectedAlarmText());
            }
        }
        /// <summary>
        /// The event's timestamp is converted and wrapped in a LoggerDataItem, the form the event
        /// properties control expects.
        /// </summary>
        private void tbAlarms_EventSelected(IEvent evt)
        {
            this.propertiesPanel.SelectedEventType = PropertiesPanelControl.eSelectedEventType.System;
            this.propertiesPanel.AlarmPropertiesControl.Visible = false;
            this.propertiesPanel.EventPropertiesControl.Visible = true;

            ILoggerDataItem ldi = new LoggerDataItem(evt, this.m_TimeProvider.ConvertToCommonTime(evt.TimeStamp));

            this.propertiesPanel.EventPropertiesControl.PopulateDetails(ldi);
        }
        private void tbAlarms_NoItemSelected(object sender, EventArgs e)
        {
            this.propertiesPanel.SelectedEventType = PropertiesPanelControl.eSelectedEventType.None;
            this.propertiesPanel.AlarmPropertiesControl.Visible = false;
            this.propertiesPanel.EventPropertiesControl.Visible = false;
        }
        private void tbAlarms_NumberAlarmsSelected(int count)
        {

        }
        /// <summary>
        /// With no time provider this returns, leaving the previous history on screen. Otherwise
        /// each item keeps its order and gets its timestamp converted.
        /// </summary>
        private void tbAlarms_ReceivedAlarmStateChanges(List<IDataItem> dataset)
        {
            if (this.m_TimeProvider == null)
            {
                return;
            }

            List<ILoggerDataItem> dataItems = new List<ILoggerDataItem>();
            foreach (IDataItem dataItem in dataset)
            {
                dataItems.Add(new LoggerDataItem(dataItem, this.m_TimeProvider.ConvertToCommonTime(dataItem.TimeStamp)));
            }
            this.propertiesPanel.AlarmPropertiesControl.PopulateAlarmHistory(dataItems);
        }
        private void tbAlarms_ReceivedSingleAlarmStateChange(eState state)
        {
            this.propertiesPanel.AlarmPropertiesControl.UpdateAlarmState(state);
        }

        /// <summary>
        /// The offset is added to the panel's current X, then the table is placed with the same
        /// formula as the visible case in the resize handler, so the table follows the panel frame
        /// by frame.
        /// </summary>
        private void propertiesPanel_PanelAnimationFrame(int requestedXOffset, int requestedWidth)
        {
            this.propertiesPanel.Location = new Point(this.propertiesPanel.Location.X + requestedXOffset, this.propertiesPanel.Location.Y);
            this.propertiesPanel.Width = requestedWidth;
            this.tbAlarms.Location = new Point(this.propertiesPanel.Location.X + this.propertiesPanel.Width + this.propertiesPanel.Location.X, this.tbAlarms.Location.Y);
            this.tbAlarms.Width = this.ClientRectangle.Width - this.tbAlarms.Location.X - this.propertiesPanel.Location.X;
        }
        /// <summary>
        /// The table is rebuilt from the checkbox state at the moment Refresh is pressed. Ticking a
        /// box alone does not reload.
        /// </summary>
        void AlarmsFilterControl_RefreshRequested(object sender, EventArgs e)
        {
            tbAlarms.RePopulate(propertiesPanel.AlarmsFilterControl.GetSelectedAlarmSeverities());
        }

        /// <summary>
        /// A cancelled dialog skips the export. An existing read-only target shows a message and
        /// returns before Export. Both paths dispose the dialog and ignore exceptions from Dispose.
        /// </summary>
        private void sbExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "CSV file|*.csv";
            dlg.Title = "Export events";
            
            if(dlg.ShowDialog() == DialogResult.OK)
            {
                string strFileName = dlg.FileName;

                if (strFileName.Length > 0)
                {
                    if (File.Exists(strFileName))
                    {
                        FileInfo fi = new FileInfo(strFileName);
                        if (fi.IsReadOnly == true)
                        {
                            string sMessage = "Cannot write to file because it is read only.";
                            MessageForm.ShowDialog(sMessage, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, new Point(0, 0), new Size(0, 0));
                            try
                            {
                                dlg.Dispose();
                            }
                            catch
                            { }
                            return;
                        }
                    }
                }

                tbAlarms.Export(strFileName);
            }

            try
            {
                dlg.Dispose();
            }
            catch
            { }
        }

        /// <summary>
        /// Stores the time provider and log for the handlers above, then hands the hub, managers
        /// and time provider to the table.
        /// </summary>
        public void Subscribe(UISubscriptionHub hub, ISystemManagerCore SM, IReferenceFrameManager RFM, ITimeProvider itp, IUserTransactionLog log)
        {
            this.m_TimeProvider = itp;
            this.m_UserTransactionLog = log;
            this.tbAlarms.Subscribe(hub, SM, RFM, itp);
        }
        /// <summary>
        /// The table is unsubscribed before the base class.
        /// </summary>
        public override void UnSubscribe()
        {
            this.tbAlarms.UnSubscribe();
            base.UnSubscribe();

        }
    }
}

/*
 * Hosts the riser profiling monitor and coordinates its child views with the measurement scheduler
 * and the reference frame manager. Subscribe must be called after construction to hand over the
 * shared services; it wires the child views and hub events, and UnSubscribe must release them
 * before the form goes away. Status events from the scheduler arrive through the hub, are
 * marshalled onto the UI thread, and drive the manual collection buttons and the five-line
 * acoustic history. Commands that change the system (configure, get data, cancel) are refused on a
 * station that is not the redundancy master.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;

namespace Ixmebex.UIControls
{
	public partial class RPSMainForm : BaseForm
	{
		/// <summary>
		/// Rolling buffer of the last five acoustic status lines, oldest at index 0 and newest at
		/// the last index; UpdateAcousticHistory shifts it and CopyAcousticHistoryToDisplay splits
		/// it across the two labels.
		/// </summary>
		string[] m_AcousticHistoryLines = new string[5] { String.Empty, String.Empty, String.Empty, String.Empty, String.Empty };
        #region Fields

        private StandardButton m_ConfigButton;
        private StandardButton m_CloseButton;
        private NavTabControl m_TabControl;
        private RoundedTabDrawer m_RoundedTabRenderer;
        private NavTabPage m_ProfileTabPage;
        private NavTabPage m_BeaconDataTabPage;
        private BeaconDataTable m_BeaconDataTable;
        private StandardButton m_GetProfileNowButton;
        private StandardButton m_CancelProfileRequestButton;
        private NavTabPage m_AquadoppDiagnosticsTabPage;
        private DiagnosticsDataTable m_DiagnosticsDataTable;
        
        private UI.UISubscriptionHub m_UISubscriptionHub;
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IDeviceProvider m_DeviceProvider;
        private IScheduler m_Scheduler;
        private ITimeProvider m_TimeProvider;
        private IUserTransactionLog m_UserTransactionLog;
        
        private StandardLabel m_CollectionModeLabel;
        private StandardButton m_ResortByDepthButton;
        private System.Windows.Forms.Label m_History;
        protected StandardGroupBox m_GeneralGroupBox;
        private System.Windows.Forms.Label m_Current;
        private LineControl lineControl1;
        private RPSCombinedView m_RPSCombinedView;
        private StandardLabel m_ErrorStatusLabel;
        private LineControl lineControl2;
        private LineControl lineControl3;
        protected StandardGroupBox m_ProfileControlGroupBox;
        private StandardCheckBox m_ShowAllOnTopViewsCheckBox;
        private StandardCheckBox m_ZoomToFitCheckBox;
        private StandardRadioButton m_TemperatureRadioButton;
        private StandardRadioButton m_ProfileRadioButton;
        private StandardRadioButton m_AttitudeWaterCurrentRadioButton;
        #endregion
        private System.Windows.Forms.ToolTip toolTip1;

		#region Construction

		public RPSMainForm()
		{
			// Must run first, because every control touched below is created here.
			InitializeComponent();
			// Both labels start blank; Subscribe fills the mode label through
			// UpdateCollectionModeStatus, and the status label is filled by water current
			// selection events.
			m_CollectionModeLabel.Text = string.Empty;	//Will set based on settings and state
            m_ErrorStatusLabel.Text = string.Empty;

            m_GetProfileNowButton.Image = ImageProvider.GetGetGenericImage70x50();
			m_CancelProfileRequestButton.Image = ImageProvider.GetCancelImage();
            m_ResortByDepthButton.Image = ImageProvider.GetDepthSortImage16x16();

            // Replaces the placeholder text the history labels carry from the designer.
            ClearAcousticHistory();
			// Setting Checked raises CheckedChanged, so ShowGraph is called on the combined view
			// here, before Subscribe has passed it any services.
			m_AttitudeWaterCurrentRadioButton.Checked = true;
			
			RestrictedMaximizeRequired = true;
	        m_ConfigButton.Enabled = true;
			m_GetProfileNowButton.Enabled = true;
			m_CancelProfileRequestButton.Enabled = false;

			// Applies the colour scheme once at start-up; the same override runs again whenever
			// the day/night colour setting changes.
			SettingDayTimeColorsChanged();
		}
        #endregion

        #region Initialization

        /// <summary>
        /// Returning null gives the object an unlimited remoting lease, so it lives as long as its
        /// application domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Every command and event handler below relies on the references stored here, so this must
        /// be called once before the form is shown. UpdateCollectionModeStatus runs last because it
        /// needs both the reference frame manager and the scheduler.
        /// </summary>
        public void Subscribe(UI.UISubscriptionHub uihub, IReferenceFrameManager iRFM, IDeviceProvider iDP, IScheduler iScheduler, ITimeProvider itp, bool bEngineeringMode, IUserTransactionLog log)
        {
            // Store references
            m_UISubscriptionHub = uihub;
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_Scheduler = iScheduler;
            m_TimeProvider = itp;
            m_UserTransactionLog = log;
            
            m_UISubscriptionHub.SubscribeTo_MeasurementRPSStatusChanged(SchedulerRPSStatusChangedHandler, 0);

            // The combined view reports the selected water current and its status, and this form
            // shows them in the error status label.
            m_RPSCombinedView.WaterCurrentSelectionChangedEvent += new RPSCombinedView.WaterCurrentSelectionChangedDelegate(m_RPSCombinedView_WaterCurrentSelectionChangedEvent);

            // Initialize child UI controls
            m_BeaconDataTable.Subscribe(uihub, iRFM, iDP, itp);
            m_RPSCombinedView.Subscribe(uihub, iRFM, iDP, itp);
            m_DiagnosticsDataTable.Subscribe(uihub, iRFM, iDP, itp);

            // Listen for changes that can affect the UI.
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);

            // Beacon sensor monitoring is switched off through the reference frame manager while
            // this form is subscribed.
            m_ReferenceFrameManager.SetBeaconSensorMonitoringEnabled(false);
            UpdateCollectionModeStatus();
        }

        /// <summary>
        /// Releases the child views and both hub subscriptions taken in Subscribe, so no handler
        /// runs against a closed form.
        /// </summary>
        public override void UnSubscribe()
        {
            // Clean up child UI controls
            m_BeaconDataTable.UnSubscribe();
            m_RPSCombinedView.UnSubscribe();
			if(m_DiagnosticsDataTable != null)
                m_DiagnosticsDataTable.UnSubscribe();

            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);
            m_UISubscriptionHub.UnSubscribeTo_MeasurementRPSStatusChanged(SchedulerRPSStatusChangedHandler);

            base.UnSubscribe();  // Call base class at the end
        }
		#endregion

		#region Private Methods

		protected override void SettingDayTimeColorsChanged()
		{
			base.SettingDayTimeColorsChanged();
			UACHelper.SetProteusComboColours(this.Controls, Properties.Settings.Default.ColourScheme);
			
			//Set UI color theme for buttons on light or dark backgrounds
			m_GetProfileNowButton.Image = ImageProvider.GetGetGenericImage70x50();
			m_CancelProfileRequestButton.Image = ImageProvider.GetCancelImage();
			// Chooses the same image for the dual-purpose button that m_TabControl_TabChanged
			// would, so a colour change does not reset it to the wrong icon for the current tab.
			if (m_TabControl.SelectedTab == m_ProfileTabPage)
				m_ResortByDepthButton.Image = ImageProvider.GetResetView16x16();
			else
				m_ResortByDepthButton.Image = ImageProvider.GetDepthSortImage16x16();

			Invalidate(); //Force redraw of all UI
		}
        #endregion
		
		#region UI Event Handlers

		private void m_CloseButton_Click(object sender, EventArgs e)
		{
			// An enabled, visible Cancel button means a manual request is still pending, so
			// closing the form cancels it. This path does not check IsUILocked.
			if(m_CancelProfileRequestButton.Visible == true && m_CancelProfileRequestButton.Enabled == true)
			{
				m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().CancelMeasurement();
			}
			Close();
	    }

	    /// <summary>
	    /// Opens the configuration modally; once it returns, the grids, the graphs and the
	    /// collection mode are refreshed, because the settings may have changed beacons or the
	    /// mode. Errors from disposing the dialog are ignored.
	    /// </summary>
	    private void m_ConfigButton_Click(object sender, EventArgs e)
        {
            if (IsUILocked())
                return;

            // Configuration
			RPSConfigForm f = new RPSConfigForm();
            f.Subscribe(m_UISubscriptionHub, m_ReferenceFrameManager, m_DeviceProvider, m_UserTransactionLog);
            f.ShowDialog();
			f.UnSubscribe();

			// Repopulate active controls
			m_BeaconDataTable.PopulateGrid();
			m_RPSCombinedView.PopulateGraphs();
			if(m_DiagnosticsDataTable != null)
				m_DiagnosticsDataTable.PopulateGrid();

			UpdateCollectionModeStatus();

			try {f.Dispose();}catch{}
        }


		private void m_GetProfileNowButton_Click(object sender, EventArgs e)
		{
			if (IsUILocked())
				return;

			// Once the request is sent, Get is disabled until a status event reports that nothing
			// is requested or active. Cancel is enabled only on the master station.
			m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().RequestMeasurement(true);
			m_GetProfileNowButton.Enabled = false;
			m_CancelProfileRequestButton.Enabled = Redundancy.IsMaster;

            m_UserTransactionLog.LogUserTransaction("RiserProfiling", "Manual Get Profile");
		}

		private void m_CancelProfileRequestButton_Click(object sender, EventArgs e)
		{
			if (IsUILocked())
				return;

			// The buttons are not changed here; they are reset by UpdateManualCollectionButtons
			// when the scheduler's status event reports that acquisition has ended.
			m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().CancelMeasurement();
            
            m_UserTransactionLog.LogUserTransaction("RiserProfiling", "Cancel Get Profile"); 
		}


		/// <summary>
		/// The button does two jobs depending on the tab: on the Profile tab it restores the graph
		/// views, and on the grid tabs it repopulates the grids, which puts the rows back in depth
		/// order.
		/// </summary>
		private void m_ResortByDepthButton_Click(object sender, EventArgs e)
		{
			//if the profile tab page is currently active - Restore graph actions
			if(m_TabControl.SelectedTab == m_ProfileTabPage)
				m_RPSCombinedView.RestoreViews();
			else //otherwise grid view actions
			{
				//Re-sort the bakton tables by depth
				m_BeaconDataTable.PopulateGrid();
				if(m_DiagnosticsDataTable != null)
					m_DiagnosticsDataTable.PopulateGrid();
			}
		}
		

		/// <summary>
		/// Keeps the button label, its icon and the visibility of the Display group box in step
		/// with the selected tab; it is also called from Load with null arguments.
		/// </summary>
		private void m_TabControl_TabChanged(object sender, EventArgs e)
		{
			// Change the name of the 'Sort by Depth' button depending on the tab page.

			// Profiles tab
			if(m_TabControl.SelectedTab == m_ProfileTabPage)
			{
				m_ResortByDepthButton.Label = "Restore Views";
	            m_ResortByDepthButton.Image = ImageProvider.GetResetView16x16();
				m_ProfileControlGroupBox.Visible = true;
			}
			else //Grids
			{
				m_ResortByDepthButton.Label = "Sort by Depth";
	            m_ResortByDepthButton.Image = ImageProvider.GetDepthSortImage16x16();
				m_ProfileControlGroupBox.Visible = false;
			}
		}

        public void ReferenceFrameManagerChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Hub events can arrive on a worker thread, so the handler posts itself back to
                // the UI thread with the same arguments and returns without waiting.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler),
                        new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs e in eaList)
                    {
                        ReferenceFrameManagerChangedEventArgs rargs = e as ReferenceFrameManagerChangedEventArgs;
                        if (rargs != null)
                        {
                            // ModifiedField is a flag set; only a change that includes the riser
                            // profiling mode bit refreshes the mode label and the button
                            // visibility.
                            if ((rargs.ModifiedField & ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI) != 0)
                            {
                                UpdateCollectionModeStatus();
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                // Exceptions are logged rather than rethrown, so a bad event cannot escape into
                // the hub.
                WindowsEvent.Log(e1);
            }
        }

	    /// <summary>
	    /// Each status event in the list updates the buttons and adds its Reason to the acoustic
	    /// history, in the order the list holds them.
	    /// </summary>
	    public void SchedulerRPSStatusChangedHandler(Object sender, IList<EventArgs> eaList)
	    {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(SchedulerRPSStatusChangedHandler),
                        new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs e in eaList)
                    {
                        RPSStatusEventArgs ne = e as RPSStatusEventArgs;
                        if (ne != null)
                        {
							UpdateManualCollectionButtons(ne.Status);
							UpdateAcousticHistory(ne.Reason);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                WindowsEvent.Log(e1);
            }            
        }

		private void UpdateManualCollectionButtons(RPSStatus status)
		{
			// The buttons are reset only when neither the Requested nor the Active flag is set; a
			// status carrying either flag leaves them as they are, so Get stays disabled during a
			// manual collection.
			if(((status & (RPSStatus.DataAcquisitionRequested | RPSStatus.DataAcquisitionActive)) == 0))
			{
				m_GetProfileNowButton.Enabled = true;
				m_CancelProfileRequestButton.Enabled = false;
			}
		}


        void UpdateCollectionModeStatus()
        {
            // The label shows the enum's description attribute, for example "Collection Mode: "
            // followed by the Auto description.
            RiserProfilingMode rpm = m_ReferenceFrameManager.GetRiserProfilingMode();

            string s = EnumSupport.GetDescriptionAttributeFromEnumValue(rpm);
            m_CollectionModeLabel.Text = "Collection Mode: " + s;

			// The manual Get and Cancel buttons appear only in Auto mode and only when at least
			// one beacon is monitored; in any other case both are hidden.
			if(rpm == RiserProfilingMode.Auto && AtLeastOneBeaconIsMonitored())
			{
                m_GetProfileNowButton.Visible = true;
                m_CancelProfileRequestButton.Visible = true;
			}
			else
			{
				m_GetProfileNowButton.Visible = false;
				m_CancelProfileRequestButton.Visible = false;
			}

			//Update the collection buttons to reflect current status
			RPSStatusEventArgs e = m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().GetStatus();
			if(e != null)
				UpdateManualCollectionButtons (e.Status);
        }


		private bool AtLeastOneBeaconIsMonitored()
		{
			bool monitored = false;
			// Frames that are not IDeviceReferenceFrame are skipped. The loop stops at the first
			// beacon whose role is not No_Monitoring, and an empty list gives false.
			List<IReferenceFrame> irfs = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);		
			foreach(IReferenceFrame irf in irfs)
			{
				IDeviceReferenceFrame dev = irf as IDeviceReferenceFrame;
				if(dev != null)
				{
					RiserProfilingNodeType role = dev.GetRiserProfilingNodeType();
					if(role != RiserProfilingNodeType.None) //At least 1 in monitored mode
					{
						monitored = true;
						break;
					}
				}
			}
			return monitored;
		}


		private void ClearAcousticHistory()
		{
			for(int i = 0; i < m_AcousticHistoryLines.Length; i ++)
				m_AcousticHistoryLines[i] = string.Empty;
			m_History.Text = string.Empty;
			m_Current.Text = string.Empty;
		}


		private void UpdateAcousticHistory(string newText)
		{
			// Use known number of lines as acoustic history is 5 lines.
			if(!string.IsNullOrEmpty(newText))
			{
				// Shifts every line up one slot and drops the oldest. For example, [a,b,c,d,e]
				// with "f" becomes [b,c,d,e,f].
				for(int i = 0; i < m_AcousticHistoryLines.Length-1; i ++)
					m_AcousticHistoryLines[i] = m_AcousticHistoryLines[i+1];
				m_AcousticHistoryLines[m_AcousticHistoryLines.Length-1] = newText;
			}
			// Copy to display with '\r\n' between the 4 previous lines.
			CopyAcousticHistoryToDisplay();
		}

		/// <summary> Copies the current acoustic history into the display boxes.
		/// Assumes acoustic history is 5 lines in size. ///</summary>
		private void CopyAcousticHistoryToDisplay()
		{
			// Add the 4 previous lines first with a '\r\n' between each.
			string text = string.Empty;
			// Joins the four older lines with CRLF between them and none after the last one; for
			// [b,c,d,e,f] the history label gets "b\r\nc\r\nd\r\ne" and the current label gets
			// "f".
			for(int i = 0; i < m_AcousticHistoryLines.Length-1; i ++)
			{
				text += m_AcousticHistoryLines[i];
				if(i < m_AcousticHistoryLines.Length-2) //leave off the last '\r\n'
					text += "\r\n";
			}
			m_History.Text = text;
			m_Current.Text = m_AcousticHistoryLines[m_AcousticHistoryLines.Length-1];
			m_Current.ForeColor = Color.Orange;
		}

		/// <summary>
		/// A NaN heading offset counts as unset. The result is false at the first NaN found and
		/// true for an empty list.
		/// </summary>
		private bool CheckAllManualHeadingsSet()
		{
			bool allHeadingsAreSet = true;
			List<IReferenceFrame> irfs = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);		
			foreach(IReferenceFrame irf in irfs)
			{
				IDeviceReferenceFrame dev = irf as IDeviceReferenceFrame;
				double head = dev.GetRiserProfilingHeadingOffsetToRiser();
				if(double.IsNaN(head))
				{
					allHeadingsAreSet = false;
					break;
				}
			}
			return allHeadingsAreSet;
		}

		/// <summary>
		/// Only beacons with manual depth enabled are checked, and for those a NaN depth makes the
		/// result false; beacons without manual depth never fail the check.
		/// </summary>
		private bool CheckAllManualDepthsSet()
		{
			bool allDepthsAreSet = true;
			List<IReferenceFrame> irfs = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false); //Use all beacons	
			foreach(IReferenceFrame irf in irfs)
			{
				IDeviceReferenceFrame dev = irf as IDeviceReferenceFrame;
				bool manual = dev.GetRiserProfilingManuaDepthEnabled();
				double depth = dev.GetRiserProfilingManuaDepth();
				if(manual == true && double.IsNaN(depth))
				{
					allDepthsAreSet = false;
					break;
				}
			}
			return allDepthsAreSet;
		}

		#endregion

		private void RPSMainForm_Load(object sender, EventArgs e)
		{
			// The designer selects the Profile tab without raising TabChanged, so the
			// tab-dependent settings are applied here once.
			m_TabControl_TabChanged(null, null); //Set default tab parameters
        }


		private void m_RPSCombinedView_WaterCurrentSelectionChangedEvent(string label, string status)
		{
			m_ErrorStatusLabel.Text = label + " WaterCurrent Status: " + status;
		}

		private void m_ZoomToFitCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			m_RPSCombinedView.ZoomToFit(m_ZoomToFitCheckBox.Checked);
		}

		private void m_ShowAllOnTopViewsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			m_RPSCombinedView.ShowAllOnTopViews(m_ShowAllOnTopViewsCheckBox.Checked);
		}

		/// <summary>
		/// CheckedChanged fires both when a radio button is checked and when it is unchecked, so a
		/// switch can call ShowGraph for the graph being left as well as for the one chosen.
		/// </summary>
		private void m_AttitudeWaterCurrentRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			m_RPSCombinedView.ShowGraph(RPSCombinedView.GraphType.InclinationAndWaterCurrent);
		}

		private void m_ProfileRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			m_RPSCombinedView.ShowGraph(RPSCombinedView.GraphType.Profile);
		}

		private void m_TemperatureRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			m_RPSCombinedView.ShowGraph(RPSCombinedView.GraphType.Temperature);
		}

        bool IsUILocked()
        {
            // A station that is not the redundancy master is locked: the user sees the not-master
            // warning and the caller must abandon its command.
            bool isLocked = (Redundancy.IsMaster == false);
            if (isLocked)
            {
                MessageForm.ShowDialog(Redundancy.NotMasterWarningMessage, MessageBoxButtons.OK, false);
            }
            return isLocked;
        }
	}
}

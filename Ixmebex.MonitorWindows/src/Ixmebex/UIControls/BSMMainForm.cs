/*
 * Runs the sensor-monitoring window. It wires the chart control and the data table to shared
 * services, turns operator clicks into requests to the scheduler's measurement object, and feeds
 * scheduler and reference-frame events back into button state, the collection-mode label and a
 * five-line acoustic log. Subscribe must run after construction and before any operator action,
 * because every handler reads the services it stores. Hub events may arrive on other threads, so
 * each hub handler re-posts itself to the UI thread before it touches controls. A manual request
 * disables Get and enables Cancel, and only a status event without an active measurement puts them
 * back. Most operator actions also write a line to the user transaction log.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Scheduler;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;

namespace Ixmebex.UIControls
{
  public partial class BSMMainForm : BaseForm
  {
    /// <summary>
    /// The five service references below stay null until Subscribe runs, so any handler that fires
    /// before then reaches its catch block and only logs.
    /// </summary>
    private UISubscriptionHub m_UISubscriptionHub = null;
    private IReferenceFrameManager m_ReferenceFrameManager = null;
    private IDeviceProvider m_DeviceProvider = null;
    private Scheduler.IScheduler m_Scheduler = null;
    private Time.ITimeProvider m_TimeProvider = null;

    /// <summary>
    /// Stored by Subscribe, but nothing in this class reads it.
    /// </summary>
    private bool m_bEngineeringMode = false;

    /// <summary>
    /// Rolling acoustic log with the oldest entry first. The last slot is shown as the current line
    /// and the first four are shown as history.
    /// </summary>
    private string[] m_AcousticHistoryLines = new string[5];

    private IUserTransactionLog m_UserTransactionLog; //8.16 - for user transaction logging.

    /// <summary>
    /// Starts true so that RPS status reasons are recorded from the start. The plot's DataLoaded
    /// event clears it while it reloads from the database.
    /// </summary>
    private bool m_bDataLoaded = true;    
    
    public BSMMainForm()
    {
      try
      {
        InitializeComponent();

        // Clears the designer's placeholder text so nothing shows before real status arrives.
        m_CollectionModeLabel.Text = String.Empty;
        m_ErrorStatusLabel.Text = String.Empty;

        // These two plot events are removed again in UnSubscribe. Adding them here and again
        // elsewhere would run each handler twice per event.
        m_BeaconObservationPlot.AlarmThresholdToggle += new BSMBeaconObservationPlots.AlarmsThresholdToggleHandler(m_BeaconObservationPlot_AlarmThresholdToggle);
        m_BeaconObservationPlot.DataLoaded += new BSMBeaconObservationPlots.DataLoadedHandler(m_BeaconObservationPlot_DataLoaded);

        // Gives the idle state: Get is available and Cancel is not, until a manual request swaps
        // them.
        m_ConfigButton.Enabled = true;
        m_GetSensorDataNowButton.Enabled = true;
        m_CancelProfileRequestButton.Enabled = false;

        // Replaces the designer's resource images with the images the image provider returns.
        m_GetSensorDataNowButton.Image = ImageProvider.GetGetGenericImage70x50();
        m_CancelProfileRequestButton.Image = ImageProvider.GetCancelImage();
        m_ResortByDepthButton.Image = ImageProvider.GetDepthSortImage16x16();

        ClearAcousticHistory();

        // Sets the base form's RestrictedMaximizeRequired property to true.
        RestrictedMaximizeRequired = true;

        // Also reloads the Get and Cancel images, so the initial images follow the current
        // day/time scheme.
        this.SettingDayTimeColorsChanged(); // apply current D/T settings
      }
      catch (Exception ee)
      {
        // A failure here is logged and not rethrown, so the form may still open only partly set
        // up.
        WindowsEvent.Log(ee);
      }
    }

    public override object InitializeLifetimeService()
    {
      // Returning null gives this marshal-by-reference object an infinite remoting lease, so it is
      // not collected while remote callers hold it.
      return null;
    }

    public void Subscribe(UISubscriptionHub uihub,
                          IReferenceFrameManager iRFM,
                          IDeviceProvider iDP, Scheduler.IScheduler iScheduler,
                          Time.ITimeProvider itp,
                          bool bEngineeringMode,
                          Ixmebex.UI.IUserTransactionLog log)
    {
      try
      {
        // The services are stored before any subscription, because the handlers and
        // UpdateCollectionModeStatus below read them at once.
        m_UISubscriptionHub = uihub;
        m_ReferenceFrameManager = iRFM;
        m_DeviceProvider = iDP;
        m_Scheduler = iScheduler;
        m_TimeProvider = itp;

        m_bEngineeringMode = bEngineeringMode;

        m_UserTransactionLog = log; //8.16 - for user transaction logging.

        // Resets the zoom-to-fit option to off each time the form is subscribed.
        m_ZoomToFitCheckBox.Checked = false;

        // Subcribe to scheduler status for profile
        m_UISubscriptionHub.SubscribeTo_MeasurementRPSStatusChanged(SchedulerRPSStatusChangedHandler, 0);

        // The table and plot get the same services so that they show the same beacons.
        // GetAllSensorBeacons, used to decide button visibility, depends on the table being
        // subscribed.
        m_BeaconDataTable.Subscribe(uihub, iRFM, iDP, itp);
        m_BeaconObservationPlot.Subscribe(uihub, iRFM, iDP, itp, iScheduler);

        // Collection-mode changes arrive through this event. The deleted-frame event removes
        // beacon tasks from the scheduler for frames that no longer exist.
        m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);
        m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);

        // update collection mode status
        m_ReferenceFrameManager.SetBeaconSensorMonitoringEnabled(true);
        // Must follow SetBeaconSensorMonitoringEnabled so that the label and buttons show the
        // state after monitoring is switched on.
        UpdateCollectionModeStatus();

        // Checking Depth runs its CheckedChanged handler, which calls ShowGraph and writes to the
        // transaction log, so the log must already be set at this point.
        m_DepthRadioButton.Checked = true;      // Doing this at the end of the subscribe resolves form sizing issues that occur when using OutlookPlot.
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    public override void UnSubscribe()
    {
      // Child controls detach from the hub before this form's own handlers are removed, then the
      // base class finishes the teardown.
      m_BeaconDataTable.UnSubscribe();
      m_BeaconObservationPlot.UnSubscribe();

      m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);
      m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
      m_UISubscriptionHub.UnSubscribeTo_MeasurementRPSStatusChanged(SchedulerRPSStatusChangedHandler);

      m_BeaconObservationPlot.AlarmThresholdToggle -= new BSMBeaconObservationPlots.AlarmsThresholdToggleHandler(m_BeaconObservationPlot_AlarmThresholdToggle);
      m_BeaconObservationPlot.DataLoaded -= new BSMBeaconObservationPlots.DataLoadedHandler(m_BeaconObservationPlot_DataLoaded);

      base.UnSubscribe();
    }

    protected override void SettingDayTimeColorsChanged()
    {
      try
      {
        base.SettingDayTimeColorsChanged();

        // Re-applies combo colours to every control for the current colour scheme.
        UACHelper.SetProteusComboColours(this.Controls,
          Properties.Settings.Default.ColourScheme);

        // The images are fetched again because the image provider may return scheme-specific
        // bitmaps.
        m_GetSensorDataNowButton.Image = ImageProvider.GetGetGenericImage70x50();
        m_CancelProfileRequestButton.Image = ImageProvider.GetCancelImage();
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_CloseButton_Click(object sender, EventArgs e)
    {
      try
      {
        // Cancel is visible and enabled only while a manual request started from this form is
        // pending, so closing the form stops that request first.
        if (m_CancelProfileRequestButton.Visible && m_CancelProfileRequestButton.Enabled)
        {
          m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().CancelMeasurement();
        }

        this.Close();
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_ConfigButton_Click(object sender, EventArgs e)
    {
      // On a non-master station this shows a warning and stops, so the configuration cannot be
      // changed there.
      if (IsUILocked())
      {
        return;
      }

      try
      {
        // The dialog gets this form's services so that its edits go to the same reference-frame
        // manager and scheduler.
        Ixmebex.UIControls.BSMConfigForm configForm = new BSMConfigForm();

        configForm.Subscribe(this.m_UISubscriptionHub,
                             this.m_ReferenceFrameManager,
                             this.m_DeviceProvider,
                             this.m_UserTransactionLog,
                             this.m_Scheduler);

        m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Config Dialog Opened"); //8.16 - for user transaction logging.

        // Modal, so the refreshes below run only after the operator closes the dialog.
        configForm.ShowDialog();

        m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Config Dialog Closed"); //8.16 - for user transaction logging.

        // Unsubscribed before disposal so that the closed dialog gets no more hub events.
        configForm.UnSubscribe();

        // Configuration may have changed which beacons exist or are monitored, so the grid and the
        // mode label are rebuilt from current data.
        m_BeaconDataTable.PopulateGrid();

        // update collection mode status
        UpdateCollectionModeStatus();

        // A failure while disposing is swallowed and not logged.
        try
        {
          configForm.Dispose();
        }
        catch { }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_GetProfileNowButton_Click(object sender, EventArgs e)
    {
      if (IsUILocked())
      {
        return;
      }

      try
      {
        // The true argument is passed on to RequestMeasurement as given. The button swap below
        // happens only if this call does not throw.
        m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().RequestMeasurement(true);

        // These stay swapped until SchedulerRPSStatusChangedHandler reports a status without an
        // active measurement.
        m_GetSensorDataNowButton.Enabled = false;
        m_CancelProfileRequestButton.Enabled = true;
        m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Manual Get"); //8.16 - for user transaction logging.
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_CancelProfileRequestButton_Click(object sender, EventArgs e)
    {
      if (IsUILocked())
      {
        return;
      }

      try
      {
        // Leaves the buttons alone. They return to idle when the scheduler reports the measurement
        // as no longer active.
        m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().CancelMeasurement();

        m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Cancel Get"); //8.16 - for user transaction logging.
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }    
    }

    private void m_ResortByDepthButton_Click(object sender, EventArgs e)
    {
      try
      {
        // One button with two jobs: on the graphs tab it restores chart views, and on the table
        // tab it rebuilds the grid. Its label and image are set to match by
        // m_TabControl_TabChanged.
        if (m_BSMTabControl.SelectedTab == m_GraphsTabPage)
        {
          m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Restore Views"); //8.16 - for user transaction logging.

          m_BeaconObservationPlot.RestoreViews();
        }
        else
        {
          m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Re-Sort Table"); //8.16 - for user transaction logging.

          m_BeaconDataTable.PopulateGrid();
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_TabControl_TabChanged(object sender, EventArgs e)
    {
      try
      {
        // The display options apply only to the charts, so their group box is hidden on the table
        // tab.
        if (m_BSMTabControl.SelectedTab == m_GraphsTabPage)
        {
          m_ResortByDepthButton.Label = "Restore Views";
          m_ResortByDepthButton.Image = ImageProvider.GetResetView16x16();

          m_ProfileControlGroupBox.Visible = true;
        }
        else
        {
          m_ResortByDepthButton.Label = "Sort by Depth";
          m_ResortByDepthButton.Image = ImageProvider.GetDepthSortImage16x16();

          m_ProfileControlGroupBox.Visible = false;
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
    {
      try
      {
        // Hub callbacks may come from worker threads. This re-posts the call to the UI thread
        // without waiting and returns, so the loop below runs only on the UI thread.
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), new object[] { sender, eaList });
          return;
        }

        #region " process each message "

        // A batch may hold several events. Items of any other type are skipped.
        foreach (EventArgs ea in eaList)
        {
          ReferenceFrameManagerChangedEventArgs rfmCEA = ea as ReferenceFrameManagerChangedEventArgs;
          if (rfmCEA == null)
          {
            continue;
          }

          // ModifiedField is treated as a bit set, and only events with this bit set refresh the
          // mode. A batch with two such events refreshes twice.
          if (((int)rfmCEA.ModifiedField & 32768) != 0)
          {
            UpdateCollectionModeStatus();
          }
        }

        #endregion
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
          return;
        }

        #region " process each message "

        foreach (EventArgs ea in eaList)
        {
          // For every deleted reference frame UID, the scheduler's beacon task is removed so that
          // no measurement targets a frame that no longer exists.
          IMeasurementRPS iMRPS = m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS();

          ReferenceFrameDeletedEventArgs rfmCEA = ea as ReferenceFrameDeletedEventArgs;
          if (rfmCEA == null)
          {
            continue;
          }

          foreach (ReferenceFrameUID rfUID in rfmCEA.UIDs)
          {
            iMRPS.RemoveBeaconTask(rfUID);
          }
        }

        #endregion
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    public void SchedulerRPSStatusChangedHandler(object sender, IList<EventArgs> eaList)
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(this, new BaseSuperDelegate(SchedulerRPSStatusChangedHandler), new object[] { sender, eaList });
          return;
        }

        foreach (EventArgs ea in eaList)
        {
          RPSStatusEventArgs RPSEA = ea as RPSStatusEventArgs;
          // Every status event may re-enable the buttons, but its Reason goes into the acoustic
          // log only while the plot is not reloading from the database.
          if (RPSEA != null)
          {
            UpdateManualCollectionButtons(RPSEA.Status);

            if (m_bDataLoaded)
              UpdateAcousticHistory(RPSEA.Reason);
          }
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void UpdateManualCollectionButtons(RPSStatus status)
    {
      try
      {
        // Status is masked with 6, which keeps the values 2 and 4. For example, 4 & 6 = 4 counts
        // as active and leaves the buttons as they are, while 1 & 6 = 0 counts as inactive and
        // restores Get enabled and Cancel disabled.
        bool bMeasurementActive = (((long)status & 6L) != 0 ? true : false);
        // When a measurement is active nothing changes here. Get is disabled only by the
        // manual-request click.
        if (!bMeasurementActive)
        {
          m_GetSensorDataNowButton.Enabled = true;
          m_CancelProfileRequestButton.Enabled = false;
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    /// <summary>
    /// updates the UI to reflect the current profile collection mode
    /// 
    ///  Hide Get Sensor Data Now buttons if:
    /// - no beacons are setup to be logged
    ///    -OR-
    /// - collection mode is SVP
    /// </summary>
    private void UpdateCollectionModeStatus()
    {
      try
      {
        // Visibility is decided here from the mode and the beacon setup, while the enabled state
        // comes from the scheduler status.
        RiserProfilingMode rpMode = m_ReferenceFrameManager.GetRiserProfilingMode();

        string strModeDesc = EnumSupport.GetDescriptionAttributeFromEnumValue(rpMode);
        m_CollectionModeLabel.Text = "Collection Mode: " + strModeDesc;

        // Both buttons show only in Automatic mode with at least one monitored beacon; any other
        // mode hides them.
        if (rpMode == RiserProfilingMode.Automatic && AtLeastOneBeaconIsMonitored())    // 8.10.1.0. Link this to the beacon monitoring enable.
        {
          m_GetSensorDataNowButton.Visible = true;
          m_CancelProfileRequestButton.Visible = true;
        }
        else
        {
          m_GetSensorDataNowButton.Visible = false;
          m_CancelProfileRequestButton.Visible = false;
        }

        // Reads the current status directly so the buttons are correct now instead of at the next
        // status event. A null status leaves their enabled state unchanged.
        RPSStatusEventArgs rpsStatus = m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS().GetStatus();
        if (rpsStatus != null)
        {
          UpdateManualCollectionButtons(rpsStatus.Status);
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private bool AtLeastOneBeaconIsMonitored()
    {
      bool bOneBeaconIsMonitored = false;

      // Stops at the first device frame whose node type is not None. Frames that are not device
      // frames are ignored, and an empty list gives false.
      List<IReferenceFrame> lsbRefFrames = m_BeaconDataTable.GetAllSensorBeacons();
      foreach (IReferenceFrame iRF in lsbRefFrames)
      {
        IDeviceReferenceFrame iDevRF = iRF as IDeviceReferenceFrame;
        if (iDevRF != null && iDevRF.GetRiserProfilingNodeType() != RiserProfilingNodeType.None)
        {
          bOneBeaconIsMonitored = true;
          break;
        }
      }

      return bOneBeaconIsMonitored;
    }

    private void ClearAcousticHistory()
    {
      try
      {
        // Every slot is set to an empty string, not null, so the concatenation in
        // CopyAcousticHistoryToDisplay always joins real strings.
        for (int n = 0; n < m_AcousticHistoryLines.Length; n++)
        {
          m_AcousticHistoryLines[n] = string.Empty;
        }
        m_History.Text = string.Empty;
        m_Current.Text = string.Empty;
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void UpdateAcousticHistory(string newText)
    {
      try
      {
        // A null or empty reason adds nothing but still redraws the display, which resets the
        // current line's text and colour.
        if (!string.IsNullOrEmpty(newText))
        {
          // Shifts each entry one slot toward the front. The oldest entry in slot 0 is overwritten
          // and lost.
          for (int n = 0; n < m_AcousticHistoryLines.Length - 1; n++)
          {
            m_AcousticHistoryLines[n] = m_AcousticHistoryLines[n + 1];
          }

          // The newest text always goes in the last slot, which is the one shown as current.
          m_AcousticHistoryLines[m_AcousticHistoryLines.Length - 1] = newText;
        }

        CopyAcousticHistoryToDisplay();
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void CopyAcousticHistoryToDisplay()
    {
      try
      {
        string s = string.Empty;

        // Joins slots 0 to 3 with line breaks between them but none after the last. For example,
        // with slots "", "", "", "A", "B" the history text is three line breaks followed by "A",
        // so the newest history sits at the bottom, and "B" goes to the current label.
        for (int n = 0; n < m_AcousticHistoryLines.Length - 1; n++)
        {
          s += m_AcousticHistoryLines[n];
          if (n < m_AcousticHistoryLines.Length - 2)
                     {
              s += "\r\n";
                        }
        }
        m_History.Text = s;

        m_Current.Text = m_AcousticHistoryLines[m_AcousticHistoryLines.Length - 1];
        // Colour is set each time so the current line stays orange whatever text set it before.
        m_Current.ForeColor = Color.Orange;
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void RPSMainForm_Load(object sender, EventArgs e)
    {
      try
      {
        // to ensure correct button images are used
        m_TabControl_TabChanged(null, null);
      }
      catch(Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_ZoomToFitCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        m_BeaconObservationPlot.ZoomToFit(m_ZoomToFitCheckBox.Checked);
        
        m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Zoom to fit - Checkbox"); //8.16 - for user transaction logging.
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }   
    }

    private void m_DepthRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        // CheckedChanged fires both for the button being cleared and for the one being selected.
        // This test makes only the selected one call ShowGraph and log.
        if (m_DepthRadioButton.Checked)
        {
          m_BeaconObservationPlot.ShowGraph(BSMBeaconObservationPlots.GraphType.Depth);

          m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Depth Radiobutton"); //8.16 - for user transaction logging.
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_PitchRollRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (m_PitchRollRadioButton.Checked)
        {
          m_BeaconObservationPlot.ShowGraph(BSMBeaconObservationPlots.GraphType.PitchRollHeading);

          m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Pitch Roll Radiobutton"); //8.16 - for user transaction logging.
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_TemperatureRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (m_TemperatureRadioButton.Checked)
        {
          m_BeaconObservationPlot.ShowGraph(BSMBeaconObservationPlots.GraphType.Temperature);

          m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Temperature Radiobutton"); //8.16 - for user transaction logging.
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_TiltRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (m_TiltRadioButton.Checked)
        {
          m_BeaconObservationPlot.ShowGraph(BSMBeaconObservationPlots.GraphType.TiltHeading);

          m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "TiltHeading Radiobutton"); //8.16 - for user transaction logging.
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }    
    }

    private void m_SoundSpeedRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (m_SoundSpeedRadioButton.Checked)
        {
          m_BeaconObservationPlot.ShowGraph(BSMBeaconObservationPlots.GraphType.SoundSpeed);

          m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "SoundSpeed Radiobutton"); //8.16 - for user transaction logging.
        }
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }
    }

    private void m_AlarmThresholdsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        // Passes the current checked state to the plot, so a change made in code has the same
        // effect as a click.
        m_BeaconObservationPlot.UpdateAlarmVisibility(m_AlarmThresholdsCheckBox.Checked);

        m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "Alarm Thresholds Checkbox"); //8.16 - for user transaction logging.
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }    
    }

    /// <summary>
    /// Raised by the plot itself, so setting the box here keeps it in step with the plot.
    /// </summary>
    private void m_BeaconObservationPlot_AlarmThresholdToggle(object sender, EventArgs e)
    {
      // This is raised when BeaconObservationPlot's alarm threshold has been toggled, so
      // reflect this by enabling the display of the thresholds on the ChartView.
      m_AlarmThresholdsCheckBox.Checked = true;
    }

    private void m_DataPointsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        m_BeaconObservationPlot.DataMarkersEnabled(m_DataPointsCheckBox.Checked);

        m_UserTransactionLog.LogUserTransaction(Ixmebex.UI.UserTransactionHelper.UITabIDs.BeaconSensorMonitoring, "DataPoints Checkbox"); //8.16 - for user transaction logging.
      }
      catch (Exception ee)
      {
        WindowsEvent.Log(ee);
      }    
    }

    
    /// <summary>
    /// The plot calls this with false when it starts reloading from the database, and with true
    /// when it finishes.
    /// </summary>
    private void m_BeaconObservationPlot_DataLoaded(object sender, EventArgs e, bool bLoaded)
    {
      if (bLoaded)
      {
        // Removes the loading message. History slots remain empty until new status reasons arrive.
        this.m_Current.Text = "";
        m_bDataLoaded = true;
      }
      else
      {
        // Clearing the history while loading drops lines from before the reload. Status reasons
        // are not recorded until loading finishes.
        m_bDataLoaded = false;
        ClearAcousticHistory();   //Clear the string-array.
        this.m_Current.Text = "Loading from DB...";
      }
    }

    /// <summary>
    /// Lock the UI if it isn't redundant or isn't the master UI
    /// </summary>
    /// <returns>true if the ui should be locked</returns>
    private bool IsUILocked()
    {
      bool bLocked = (!Redundancy.IsMaster);
      if (bLocked)
      {
        // The warning is modal, so the caller's action stops only after the operator dismisses it.
        Ixmebex.UIControls.MessageForm.ShowDialog(Redundancy.NotMasterWarningMessage,
                                              MessageBoxButtons.OK,
                                              false,
                                              FormStartPosition.CenterScreen,
                                              new Point(0, 0),
                                              new Size(0, 0));
      }
      // True means the caller must return without acting. Tab, graph and sort actions do not call
      // this, so they work on any station.
      return bLocked;
    }
  }
}

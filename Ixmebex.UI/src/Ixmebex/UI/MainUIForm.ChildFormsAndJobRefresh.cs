/*
 * Closes and looks up the main window's tool windows, and keeps the chart, navigation text
 * display, tracking bar, pitch/roll/heading subscription and status bar in step with the reference
 * frames of the loaded job. Child WinForms forms and WPF windows are held in dictionaries keyed by
 * the full name of their type, so every lookup and the tracking-blocking check work by type. A job
 * refresh goes through UpdateChartAndTextDisplayFromExistingJob, which finds the combo's frame set
 * that holds the selected frame, adds missing chart and text entries, then prunes everything not
 * on its keep lists. SetMenuStates moves onto the UI thread and sets menu and button enabling from
 * job state, UI lock, acoustic tracking and redundancy master state, and finishes by repainting
 * the redundancy status panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.AlarmModel;
using Ixmebex.Colours;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.UITools;
using Ixmebex.WpfControls;
using Exception = System.Exception;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Ixmebex.UI
{
  public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
  {
    /// <summary>
    /// Closes child tool windows ahead of a job close. With bShutdown false the events and alarms
    /// viewers stay open; with true every form closes. All WPF windows close in both cases.
    /// m_bClosingJob is raised first so ChildFormWasUnbound sees these closes as part of the job
    /// close, and it is not lowered here.
    /// </summary>
    private void CloseChildFormsBeforeClosingJob(bool bShutdown = false)
    {
      // m_bClosingJob is used by ChildFormWasUnbound
      m_bClosingJob = true;

      // This is needed so that the child forms can be deleted, as doing this 
      // changes the contents of m_ChildForms
      //
      List<BaseForm> wantedToBeClosedChildForms = new List<BaseForm>();
      List<BaseWindow> wantedToBeClosedChildWindows;

      // close all child forms - except bring up again when job loaded... 
      //
      foreach (BaseForm childForm in m_ChildForms.Values)
      {
        // We don't want to close the events and alarms viewers when re-loading new job
        //
        bool bKeepBigChartRelatedForms = false;

        // Only these two viewer types get the keep flag; every other form type is closed on a job
        // reload.
        if (childForm is EventsViewerForm)
        {
          bKeepBigChartRelatedForms = true;
        }
        else if (childForm is AlarmsViewerForm)
        {
          bKeepBigChartRelatedForms = true;
        }

        // Example: with bShutdown false, an open EventsViewerForm is skipped and every other form
        // is queued; with bShutdown true the EventsViewerForm is queued as well.
        if (bShutdown || !bKeepBigChartRelatedForms)
        {
          wantedToBeClosedChildForms.Add(childForm);
        }
      }

      foreach (BaseForm childForm in wantedToBeClosedChildForms)
      {
        childForm.Close();
      }

      // WPF windows are copied to a list before closing for the same reason as the forms, and no
      // window type is exempt.
      wantedToBeClosedChildWindows = new List<BaseWindow>();

      foreach (BaseWindow childWindow in m_ChildWpfWindows.Values)
      {
        wantedToBeClosedChildWindows.Add(childWindow);
      }

      foreach (BaseWindow childWindow in wantedToBeClosedChildWindows)
      {
        childWindow.Close();
      }
    }


    /// <summary>
    /// Returns the open child form whose type's full name is the m_ChildForms key, or null when no
    /// form of that type is registered, so callers must check for null.
    /// </summary>
    private BaseForm GetChildForm(Type formType)
    {
      BaseForm retChildForm = null;

      string key = formType.ToString();

      if (m_ChildForms.ContainsKey(key))
      {
        retChildForm = m_ChildForms[key];
      }

      return retChildForm;
    }

    /// <summary>
    /// Same lookup for WPF child windows in m_ChildWpfWindows, with the same key and null when the
    /// window is absent.
    /// </summary>
    private BaseWindow GetChildWpfWindow(Type formType)
    {
      BaseWindow retChildForm = null;

      string key = formType.ToString();

      if (m_ChildWpfWindows.ContainsKey(key))
      {
        retChildForm = m_ChildWpfWindows[key];
      }

      return retChildForm;
    }

    /// <summary>
    ///     Returns the frame of reference UID which the UI was subscribed to
    /// </summary>
    private List<ReferenceFrameUID> GetCurrentlySubscribedToFrameOfReferenceSet()
    {
      // Returns null when the combo holds no frame sets, and also when no set contains the
      // selected frame.
      if (m_FrameOfReferenceCombo.UIFramesOfReference == null)
      {
        return null;
      }

      List<ReferenceFrameUID> foundFrameOfReference = null;
      bool bFound = false;

      // Scans the combo's frame sets in order and stops at the first set that contains the frame
      // selected in the combo's model. The null test on the selected frame means nothing matches
      // when no frame is selected.
      for (int i = 0; i < m_FrameOfReferenceCombo.UIFramesOfReference.Count; i++)
      {
        foundFrameOfReference = m_FrameOfReferenceCombo.UIFramesOfReference[i];

        foreach (ReferenceFrameUID checkFrameOfReference in foundFrameOfReference)
        {
          if ((m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame() != null)
              && (m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame() == checkFrameOfReference))
          {
            bFound = true;

            break;
          }
        }

        // The inner break only leaves the foreach, so this check is what stops the outer loop
        // while foundFrameOfReference still holds the matching set.
        if (bFound)
        {
          break;
        }
      }

      // foundFrameOfReference still holds the last set scanned when nothing matched, so bFound
      // alone decides whether it is returned.
      if (bFound)
      {
        return foundFrameOfReference;
      }

      return null;
    }


    /// <summary>
    /// Drives the floating alarm button from a single alarm. An active alarm shows the button,
    /// turns it on and sets flashing from severity. A new alarm, or an active one while
    /// m_bAlarmButtonVisible is false, leaves the button exactly as it is. A null alarm or any
    /// other state hides the button.
    /// </summary>
    private void UpdateAlarmButton(IAlarm iAlarm)
    {
      if (iAlarm != null)
      {
        if ((iAlarm.State == eState.Active) || (iAlarm.State == eState.eIsNew))
        {
          bool bShouldFlash = false;

          // Warnings and informational alarms flash. Errors and any severity not listed give a
          // steady lit button.
          switch (iAlarm.Severity)
          {
            case eSeverity.Warning:
            case eSeverity.INFO:
              {
                bShouldFlash = true;
                break;
              }
            case eSeverity.Error:
            default:
              {
                bShouldFlash = false;
                break;
              }
          }

          if (m_bAlarmButtonVisible && (iAlarm.State != eState.eIsNew))
          {
            if (AlarmButton != null)
            {
              if (!AlarmButton.Visible)
              {
                AlarmButton.Show();
              }
            }

            AlarmButton.On = true;
            AlarmButton.Flashing = bShouldFlash;

            // The button sits 8 pixels in from the bottom-right corner of the form's Bounds.
            // Example: with Bounds right 1920, bottom 1080 and an 80 by 40 button, it is placed at
            // (1832, 1032).
            Rectangle bounds = Bounds;

            AlarmButton.Location = new Point(
              bounds.Right - m_AlarmButton.Size.Width - 8,
              bounds.Bottom - m_AlarmButton.Size.Height - 8);

            return;
          }

          // Reached for new alarms, or when the button is not meant to be shown. The button keeps
          // its current state instead of being hidden.
          return;
        }
      }

      // Only a visible button is reset, so repeated calls with no alarm change nothing.
      if (AlarmButton.Visible)
      {
        AlarmButton.Hide();
        AlarmButton.On = false;
        AlarmButton.Flashing = false;
      }
    }


    /// <summary>
    ///     give the highest level frame of reference to expand
    /// </summary>
    private ReferenceFrameUID GetParentObject(
      IReferenceFrameManager RFM,
      ReferenceFrameUID rfUID)
    {
      // The parent UID is returned only when the frame's parent is a vehicle frame. For a beacon
      // group parent, any other parent, or no parent, the frame's own UID is returned. The result
      // is null when rfUID is null or RFM does not know the frame.
      ReferenceFrameUID parent = null;

      if ((rfUID != null) && (rfUID != (ReferenceFrameUID)null))
      {
        IReferenceFrame frame = RFM.GetReferenceFrame(rfUID);

        if (frame != null)
        {
          if (frame.GetParentUID() != null)
          {
            if (frame.GetParentUID() is VehicleReferenceFrameUID)
            {
              parent = frame.GetParentUID();
            }
            else if (frame.GetParentUID() is BeaconGroupReferenceFrameUID)
            {
              parent = rfUID;
            }
            else
            {
              parent = rfUID;
            }
          }
          else
          {
            parent = rfUID;
          }
        }
      }

      return parent;
    }


    /// <summary>
    /// Rebuilds the chart and navigation text display for the loaded job from the frame set that
    /// holds the selected frame of reference. m_bSuspendSavingOfChartStateDuringLoadFromExistingJob
    /// is raised for the rebuild and lowered after job-specific settings are reloaded, or when the
    /// rebuild throws. Any
    /// exception is logged and not rethrown.
    /// </summary>
    private void UpdateChartAndTextDisplayFromExistingJob(
      bool bReloadFrameOfReferenceToUseAfterJobLoad)
    {
      try
      {
        m_bSuspendSavingOfChartStateDuringLoadFromExistingJob = true;
        IReferenceFrameManager RFM = m_MainUICore.ReferenceFrameManager;
        UpdateINSParentVehicleDictionaries();

        // frameRefToDisplay ends as the keep list for the text display, and
        // wantedToBeDisplayedFrameRefs as the keep list for the chart. Both stay empty when no
        // subscribed set is found, and the pruning calls below then get empty keep lists.
        List<ReferenceFrameUID> frameRefToDisplay =
          new List<ReferenceFrameUID>();

        List<ReferenceFrameUID> wantedToBeDisplayedFrameRefs =
          new List<ReferenceFrameUID>();

        List<ReferenceFrameUID> subscriptionFrameOfReferenceSet =
          GetCurrentlySubscribedToFrameOfReferenceSet();

        if (subscriptionFrameOfReferenceSet != null)
        {
          foreach (ReferenceFrameUID rfUID in subscriptionFrameOfReferenceSet)
          {
            // an array reference frame is a special case in that it has no 
            // pos vel or accel data
            if (rfUID is VehicleReferenceFrameUID || rfUID is BeaconDeviceUID
                                                  || rfUID is WayPointReferenceFrameUID
                                                  || rfUID is VehicleReferencePointReferenceFrameUID)
            {
              frameRefToDisplay.Add(
                rfUID); // for vehicle child devices that should appear in the UI
            }
            else if (rfUID is ArrayReferenceFrameUID)
            {
              // An array frame is replaced by its children, so each array member is considered on
              // its own rather than the array itself.
              IReferenceFrame parentFrame = RFM.GetReferenceFrame(rfUID);

              if (parentFrame != null)
              {
                var children = parentFrame.GetChildren();
                foreach (var child in children)
                {
                  frameRefToDisplay.Add(child);
                }
              }
            }
          }

          // Both keep lists start from the same candidates and are trimmed separately, because a
          // frame can belong on the chart but not on the text display, or the reverse.
          wantedToBeDisplayedFrameRefs =
            new List<ReferenceFrameUID>(frameRefToDisplay);

          HashSet<ReferenceFrameUID> wantedToBeRemovedText
            = new HashSet<ReferenceFrameUID>();

          HashSet<ReferenceFrameUID> wantedToBeRemovedChart
            = new HashSet<ReferenceFrameUID>();

          // Get FrameOfReferences that should appear on Chart and NavText
          //
          foreach (ReferenceFrameUID refToDisplay in frameRefToDisplay)
          {
            IReferenceFrame referenceFrame = RFM.GetReferenceFrame(refToDisplay);

            // A frame goes on the text display only if it passes the display rule and its own
            // on-text-display flag is set.
            bool bRefFrameShouldBeOnNavText = ShouldReferenceFrameAppearOnNavTextDisplay(referenceFrame)
                                              && referenceFrame.GetIsOnTextDisplay();
            bool bRefFrameShouldBeOnNavChart
              = ShouldReferenceFrameAppearOnNavChart(referenceFrame);

            bool bRefFrameIsOnNavText =
              m_NavTextManager.IsReferenceFrameOnNavTextDisplay(referenceFrame);

            bool bRefFrameIsOnChart =
              Chart_IsReferenceFramePresent(referenceFrame);

            // Frames already on the chart are not added again, so a refresh keeps existing chart
            // objects. Frames that fail the rule are only queued here and are pruned later through
            // the keep lists.
            if (bRefFrameShouldBeOnNavChart)
            {
              if (!bRefFrameIsOnChart)
              {
                Chart_AddReferenceFrame(referenceFrame);
              }
            }
            else
            {
              wantedToBeRemovedChart.Add(refToDisplay);
            }

            if (bRefFrameShouldBeOnNavText)
            {
              if (!bRefFrameIsOnNavText)
              {
                // Ordering of boxes shouldn't change on job refresh
                m_NavTextManager.AddReferenceFrameToNavTextDisplay(referenceFrame,
                  false);
              }
            }
            else
            {
              wantedToBeRemovedText.Add(refToDisplay);
            }
          }

          // remove from wanted to be displayed list, those that shouldn't be displayed..
          //
          foreach (ReferenceFrameUID refToNotDisplay in wantedToBeRemovedText)
          {
            // Removals are gathered in sets and applied after the loop above, because that loop
            // was enumerating frameRefToDisplay.
            frameRefToDisplay.Remove(refToNotDisplay);
          }

          foreach (ReferenceFrameUID refToNotDisplay in wantedToBeRemovedChart)
          {
            wantedToBeDisplayedFrameRefs.Remove(refToNotDisplay);
          }

          // RC-950 requires that INS references frames be placed side by side, but in no particular order
          if (frameRefToDisplay.Count > 0)
          {
            // The layout is recalculated only when at least one frame is left for the text
            // display.
            m_NavTextManager.RecalcLayout();
          }

          // Also add the INS telemetry and compass rose references frames if required.
          foreach (ReferenceFrameUID refToDisplay in frameRefToDisplay)
          {
            // Each frame kept for text also keeps UID value + 1 on the chart, plus value + 2 when
            // an INS is attached. The comment above ties these to the INS telemetry and compass
            // rose objects. Example: a frame with Value 40 keeps 41, and 42 as well if it has an
            // INS.
            wantedToBeDisplayedFrameRefs.Add(
              new ReferenceFrameUID(refToDisplay.Value + 1));

            IReferenceFrame referenceFrame =
              RFM.GetReferenceFrame(refToDisplay);

            if ((referenceFrame != null) && HasINSAttached(referenceFrame))
            {
              wantedToBeDisplayedFrameRefs.Add(
                new ReferenceFrameUID(refToDisplay.Value + 2));
            }
          }
        }

        // Remove any items from the main chart or text display that aren't supposed to be there.
        Chart_RemoveAllObjectsExcept(wantedToBeDisplayedFrameRefs);
        // Text groups are pruned to the text keep list, and the remaining groups are then cleared
        // of their data.
        m_NavTextManager.RemoveAllGroupsExcept(frameRefToDisplay);
        m_NavTextManager.ClearAllNavTextData();

        // Make sure colours correct
        //
        ApplicationColours.SetContainerControlColours(this);

        // Job settings are reloaded while saving is still suspended, so loading them does not
        // write chart state back into the job.
        LoadJobSpecificMainFormSettingsFromLocalDOM(
          bReloadFrameOfReferenceToUseAfterJobLoad);
        m_bSuspendSavingOfChartStateDuringLoadFromExistingJob = false;

        // Raised only after a rebuild that did not throw.
        m_bRedefineChartOffsetAfterFrameOfReferenceChangeOccurred = true;
      }
      catch (Exception ex)
      {
        m_bSuspendSavingOfChartStateDuringLoadFromExistingJob = false;
        WindowsEvent.Log(ex);
      }
    }


    /// <summary>
    /// Rebuilds the tracking bar. It clears its controls, adds a TrackingButtonInfo for every frame
    /// that should appear and is not already on the bar, then creates buttons from the sorted list.
    /// Each failure point shows a message box and returns, which leaves the bar empty.
    /// </summary>
    private void UpdateTrackingBarFromExistingJob()
    {
      m_NavTrackingBarPanel.Controls.Clear();

      // Add tracking buttons for all reference frames on that don't
      // have the dontAppearOnTextDisplay flag set
      //
      IReferenceFrameManager RFM = null;

      if (m_MainUICore == null)
      {
        MessageBox.Show(
          "MainUIForm.UpdateTrackingBarFromExistingJob \nm_MainUICore == null\n"
          + DebugPlus.GetStackTrace(10));

        return;
      }

      try
      {
        RFM = m_MainUICore.ReferenceFrameManager;
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
        MessageBox.Show(
          "MainUIForm.UpdateTrackingBarFromExistingJob \niRFM = m_MainUICore.ReferenceFrameManager:   threw exception\n"
          + ex);

        return;
      }

      if (RFM == null)
      {
        MessageBox.Show(
          "MainUIForm.UpdateTrackingBarFromExistingJob \niRFM == null\n"
          + DebugPlus.GetStackTrace(10));

        return;
      }

      List<ReferenceFrameUID> allReferenceFrames = null;

      try
      {
        allReferenceFrames = RFM.GetAllReferenceFrames();
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
        MessageBox.Show(
          "MainUIForm.UpdateTrackingBarFromExistingJob \n"
          + "List<ReferenceFrameUID> allReferenceFrames = m_MainUICore.ReferenceFrameManager.GetAllReferenceFrames():   threw exception\n"
          + ex);

        return;
      }

      if (allReferenceFrames == null)
      {
        MessageBox.Show(
          "MainUIForm.UpdateTrackingBarFromExistingJob \nallReferenceFrames == null\n"
          + DebugPlus.GetStackTrace(10));

        return;
      }

      // The tab index counter restarts before the buttons are re-added.
      m_nTabIndex = 0;

      foreach (ReferenceFrameUID rfUID in allReferenceFrames)
      {
        IReferenceFrame referenceFrame = RFM.GetReferenceFrame(rfUID);

        // isCurrentlyInTrackingBar holds whether the frame should appear, and
        // isAlreadyInTrackingBar whether it is already shown. An entry is added only when the
        // first is true and the second is false.
        bool isCurrentlyInTrackingBar = ShouldReferenceFrameAppearOnNavTrackingBar(referenceFrame);

        bool isAlreadyInTrackingBar = IsReferenceFrameOnNavTrackingBar(referenceFrame);

        try
        {
          if (isCurrentlyInTrackingBar && !isAlreadyInTrackingBar)
          {
            TrackingButtonInfo item = new TrackingButtonInfo(rfUID, referenceFrame.GetName());

            // Not sure about this.  Removing any existing items in the list to get around a crash
            // when duplicates were inserted.  Ideally the list would have been a HashSet which
            // would in effect ignore any duplicates but that doesn't seem to want to accept my
            // new Equals(TrackingButtonInfo, TrackingButtonInfo) and GetHashCode() methods.
            m_TrackingButtonList.RemoveAll((TrackingButtonInfo x) => { return x.UID == rfUID; });
            // m_TrackingButtonList is not cleared in this method, so removing by UID before adding
            // keeps at most one entry per UID across rebuilds.
            m_TrackingButtonList.Add(item);
          }
        }
        catch (Exception ex)
        {
          WindowsEvent.Log(ex);
          MessageBox.Show(
            "MainUIForm.UpdateTrackingBarFromExistingJob "
            + "\nAddReferenceFrameToTrackingBar()   threw exception: UID=" +
            rfUID + "\n" + ex);

          return;
        }
      }

      // Buttons are created in sorted order, not in the order RFM returns frames.
      AddReferenceFramesToNavTrackingBar(GetSortedRefFramesToDisplayOnTrackingBar());
    }


    /// <summary>
    /// Chooses the vehicle whose pitch, roll and heading fill the chart info boxes and subscribes
    /// to its raw data. The stored m_ReferenceFrameForPitchRollHeadingBoxes is reused if RFM still
    /// knows it; otherwise the first surface vessel in RFM order is used. With neither, the handler
    /// stays unsubscribed.
    /// </summary>
    private void UpdatePitchRollHeadingVesselSelection()
    {
      IReferenceFrameManager RFM = m_MainUICore.ReferenceFrameManager;
      IObservationManager OM = m_MainUICore.ObservationManager;

      List<ReferenceFrameUID> allRefFrames = RFM.GetAllReferenceFrames();

      // Temporarily unsubscribe here in case no subscription gets set up below
      OM.UnSubscribeTo_RawPitchRollHeading(Chart_RawPitchRollHeadingChangedHandler);

      IReferenceFrame refParentFrame = null;
      if (m_ReferenceFrameForPitchRollHeadingBoxes != (ReferenceFrameUID)null)
      {
        refParentFrame
          = RFM.GetReferenceFrame(
            m_ReferenceFrameForPitchRollHeadingBoxes);
      }

      if (refParentFrame == null)
      {
        foreach (ReferenceFrameUID refFrame in allRefFrames)
        {
          if (refFrame is SurfaceVesselReferenceFrameUID)
          {
            refParentFrame = RFM.GetReferenceFrame(refFrame);

            break;
          }
        }
      }

      // May now be null if there was no Surface Vessel to subscribe to
      if (refParentFrame != null)
      {
        // The chosen UID is stored as a vehicle UID. If it is not a vehicle UID, the stored
        // selection becomes null, while the subscription below still uses refFrame.
        ReferenceFrameUID refFrame = refParentFrame.GetUID();

        // The selection stays as it is i.e. independent of the selected frame
        // of reference in the dropdown box.
        m_ReferenceFrameForPitchRollHeadingBoxes =
          refFrame as VehicleReferenceFrameUID;

        // A rate of 0 or less subscribes to nothing. Example: 4 Hz gives a period of 1000 / 4 =
        // 250 ms, and with integer division 3 Hz gives 333 ms.
        if (m_nPitchRollHeadingUpdateRateHertz > 0)
        {
          long updatePeriodMilliseconds =
            1000 / m_nPitchRollHeadingUpdateRateHertz;

          // The subscription is independent of the frame of reference combobox
          // as the model next to be used to query the Pitch/Roll/Heading data
          // is the one we subscribe with here, not the one passed into
          // Chart_PitchRollHeadingChangedHandler(), which would cause the
          // boxes to constantly be reset on frame of reference combobox change.
          OM.SubscribeTo_RawPitchRollHeading(
            Chart_RawPitchRollHeadingChangedHandler, refFrame,
            updatePeriodMilliseconds, m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame());
        }

        // The info fields are cleared and the selection is saved to the local DOM only when a
        // vessel was found.
        Chart_ClearChartInfoFields();

        SaveJobSpecificMainFormSettingsToLocalDOM();
      }
    }

    private void UpdateJobNameOnUI()
    {
      if ((m_MainUICore != null) && (m_MainUICore.SystemManagerCore != null))
      {
        IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();

        Text = "Ixmebex " + ProductSettings.Name;

        // Update job name in status bar
        if (string.IsNullOrEmpty(jobFileManager.LastJobName))
        {
          m_StatusBarJobName.Text = "<none> ";
        }
        else
        {
          m_StatusBarJobName.Text = jobFileManager.LastJobName;
        }
      }
    }

    /// <summary>
    /// Walks the menu tree recursively. Items on a drop-down take bState, top-level items are
    /// always enabled, and entries that are not ToolStripMenuItem, such as separators, are skipped
    /// along with their children.
    /// </summary>
    private void SetMenuItemState(System.Windows.Forms.ToolStripItemCollection tsic, bool bState)
    {
      foreach (object obj in tsic)
      {
        System.Windows.Forms.ToolStripMenuItem tsmi = obj as System.Windows.Forms.ToolStripMenuItem;

        if (tsmi != null)
        {
          // Although these items appear in the Main Menu the ones on the drop down are
          // just mirror copies.  m_WinFormsMainMenu.DropDown would probably be a more robust
          // way of knowing if the items are mirrors rather than originals as in the code
          // below, I assumed the Tag value is only used by the menu creation code and not
          // by any of the item event handlers.
          if (tsmi.IsOnDropDown)
          {
            // This is the menu on the App button
            tsmi.Enabled = bState;
          }
          else
          {
            // This is the main menu
            tsmi.Enabled = true;
          }

          SetMenuItemState(tsmi.DropDownItems, bState);
        }
      }
    }

    /// <summary>
    /// True only when a job is loaded and RFM holds at least one INS device frame.
    /// </summary>
    private bool IsINSPresent()
    {
      bool bINSIsPresent = false;

      // If SST6 device that supports INS, is in the RFM
      if ((m_LocalJobState == JobState.Loaded)
          && (m_MainUICore != null)
          && (m_MainUICore.ReferenceFrameManager != null))
      {
        List<ReferenceFrameUID> iNSDeviceUIDs =
          m_MainUICore.ReferenceFrameManager.GetReferenceFramesByType(typeof(INSDeviceUID));

        if (iNSDeviceUIDs.Count > 0)
        {
          bINSIsPresent = true;
        }
      }

      return bINSIsPresent;
    }

    /// <summary>
    /// Sets the enabled state of every menu item and button, so it must run on the UI thread, which
    /// SetMenuStates ensures. It does nothing until jobMenuItem has been created.
    /// </summary>
    private void _SetMenuStates()
    {
      if (jobMenuItem == null)
      {
        return;
      }

      // Job UI flags
      bool bSystemIsTrackingAcoustically = false;

      // Acoustic tracking is queried only for a loaded job; otherwise it counts as not tracking.
      if (m_LocalJobState == JobState.Loaded)
      {
        // will update button state first (could be a housekeeping callback that clears
        // the survey button state) then fetch result
        IReferenceFrameManager iRFM = m_MainUICore.ReferenceFrameManager;

        if (iRFM != null)
        {
          bSystemIsTrackingAcoustically = iRFM.IsSystemTrackingAcoustically();
        }
      }

      bool bJobEnabled = m_LocalJobState == JobState.Loaded;
      bool bJobIsNew = (m_LocalJobState == JobState.NewJobNotStartedLoading);
      bool bIsJobChanging = (m_LocalJobState == JobState.Loading);
      // bCanSave needs a loaded job on the master. bCanChangeJobStuff also needs no acoustic
      // tracking. bCanChangeJobStuffIfUnlocked swaps the master rule for an unlocked UI. Example:
      // on an unlocked slave that is not tracking, the array planner is enabled but the manual
      // command is not.
      bool bCanSave = bJobEnabled && Redundancy.IsMaster;

      // For some tools, all of the following apply i.e. user is logged in etc.
      // For the PT sim and others, the user can be trueUnlocked and then be the mstr that
      // they're trying to change something on.
      //
      bool bCanChangeJobStuff =
        bJobEnabled && Redundancy.IsMaster && !bSystemIsTrackingAcoustically;

      bool bCanChangeJobStuffIfUnlocked =
        bJobEnabled && !UILockState.IsUILocked() && !bSystemIsTrackingAcoustically;

      bool bINSIsPresent = IsINSPresent();

      // Now determine state of the menu items
      jobMenuItem.Enabled = true;
      editJobMenuItem.Enabled = bJobEnabled;

      // Becoming master is offered only when dual redundancy is supported and this console is in
      // the eOnline state.
      becomeMasterMenuItem.Enabled = ProductSettings.SupportsDualRedundancy()
                                     && (Redundancy.State == DualRedundantState.eOnline);

      // New and open are blocked while a job is new or changing, or while the UI is locked.
      newJobMenuItem.Enabled = !bJobIsNew && !bIsJobChanging && !UILockState.IsUILocked();
      openJobMenuItem.Enabled = !bJobIsNew && !bIsJobChanging && !UILockState.IsUILocked();
      saveJobMenuItem.Enabled = bCanSave;
      saveAsToolStripMenuItem.Enabled = bCanSave;
      saveAsTemplateToolStripMenuItem.Enabled = bCanSave;
      temporaryUnlockToolStripMenuItem.Enabled = bCanSave && UILockState.IsUILocked();
      printScreenMenuItem.Enabled = !bJobIsNew && !bIsJobChanging; // can do ADT and Window

      // FM exit
      exitMenuItem.Enabled = true;

      // View
      //
      viewToolStripMenuItem.Enabled = true;
      viewBeaconsMenuItem.Enabled = bJobEnabled;
      viewCommsPortsMenuItem.Enabled = bJobEnabled;
      reportsMenuItem.Enabled = bJobEnabled;
      alarmsHistoryViewerMenuItem.Enabled = true;
      eventsHistoryViewerMenuItem.Enabled = true;
      viewINSMenuItem.Enabled = bINSIsPresent;
      commsMenuItem.Enabled = bJobEnabled;

      // Tools
      //
      // The new Quick Track Tool has a number of dependencies that need to be satisfied
      // to be available
      bool bCanShowQuickTrackTool = bJobEnabled && QuickTrackToolWindow.IsQuickTrackToolAvailable(this.m_MainUICore.DeviceProviderCore);

      toolsMenuItem.Enabled = true;

      // Fix SAR-1149
      ArrayPlannerMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      CASIUSMenuItem.Enabled = bJobEnabled;
      EnvironmentalMenuItem.Enabled = bJobEnabled;
      GeodesyMenuItem.Enabled = bJobEnabled;
      QuickTrackToolMenuItem.Enabled = bCanShowQuickTrackTool;

      // The GroupInterrogate feature is enabled only for build which
      // supports SST6 Beacon and if Eng mode is enabled
      if (!ProductSettings.SupportsEngineering ||
          !ProductSettings.SupportsSST6Beacons)
      {
        // When engineering or SST6 beacon support is off, the group interrogate items are removed
        // from the Tools and View menus rather than disabled, so they never appear in such builds.
        // The removal repeats on every call.
        GroupInterrogateRootMenuItem.DropDownItems.Remove(GroupInterrogateMenuItem);
        GroupInterrogateRootMenuItem.DropDownItems.Remove(GroupInterrogateStatusViewerMenuItem);
        toolsMenuItem.DropDownItems.Remove(GroupInterrogateRootMenuItem);
        viewToolStripMenuItem.DropDownItems.Remove(GroupInterrogateRootMenuItem);
      }

      MRAMsMenuItem.Enabled = bJobEnabled;
      ERAMenuItem.Enabled = bJobEnabled;
      RPSMenuItem.Enabled = bJobEnabled;
      BSMMenuItem.Enabled = bJobEnabled;
      PingerLocatorMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;

      // "Advanced"
      AdvancedToolStripMenuItem.Enabled = bJobEnabled;

      // Without average fix support the item is removed rather than disabled.
      if (!ProductSettings.SupportsAverageFixTool())
      {
        AdvancedToolStripMenuItem.DropDownItems.Remove(AverageFixToolStripMenuItem);
      }

      // This is an open command, don't want to send it to a slave, its best to prevent this by justnot allowing
      // the manual command to be sent from a slave.
      //
      ManualCommandMenuItem.Enabled = bCanSave;
      AcousticSynchronisationMenuItem.Enabled = bCanSave;
      FactoryCalibrationToolMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      TransceiverToShipCalibrationToolMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      XSENSCalibrationMenuItem.Enabled = bCanChangeJobStuff;
      AttitudeHeadingCalibrationToolMenuItem.Enabled =
        bCanChangeJobStuffIfUnlocked;
      TransceiverAdmittanceTestToolStripMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      TransceiverFirmwareDownloadToolMenuItem.Enabled =
        bCanChangeJobStuffIfUnlocked;
      PhasecalibrationToolMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      NSHFirmwareDownloadToolMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      ESHSupportToolMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      WayPointsMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      removeAllUserWayPointsMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      importWayPointsMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      exportWayPointsMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      AcousticSignalAnalysisToolMenuItem.Enabled = bCanSave;
      AcousticTravelTimesToolStripMenuItem.Enabled = bJobEnabled;
      NoisePlotToolMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      GraphEditorMenuItem.Enabled = bJobEnabled;
      RemoteInstrumentSynchMenuItem.Enabled = bCanChangeJobStuffIfUnlocked;
      SimulateToolStripMenuItem.Enabled = bCanSave;

      MaintenanceToolsMenuItem.Enabled = true;

      loggingMaintenanceMenuItem.Enabled = bJobEnabled;

      explorerToolStripMenuItem.Enabled = true;
      // Data export needs an unlocked UI, a loaded job, no acoustic tracking and the master role.
      dataExportMenuItem.Enabled =
        bCanChangeJobStuffIfUnlocked && Redundancy.IsMaster;
      exportToolStripMenuItem.Enabled = bJobEnabled;
      // Import does not need a loaded job, only that no job is new or changing, plus an unlocked
      // UI, no acoustic tracking and the master role.
      importToolStripMenuItem.Enabled = !UILockState.IsUILocked() && !bJobIsNew
                                        && !bIsJobChanging && !bSystemIsTrackingAcoustically && Redundancy.IsMaster;
      // Disk cleanup has the same rules as import but also needs a loaded job.
      diskCleanupToolStripMenuItem.Enabled =
        ((!UILockState.IsUILocked()) && (!bSystemIsTrackingAcoustically)) && bJobEnabled &&
        Redundancy.IsMaster;

      // Options
      OptionsMenuItem.Enabled = bJobEnabled;

      // Help
      helpMenuItem.Enabled = true;
      configurationExportHelpMenuItem.Enabled = bCanSave;
      showManualMenuItem.Enabled = true;
      showHardwareManualMenuItem.Enabled = true;
      showTrainingVideosMenuItem.Enabled = true;
      aboutMenuItem.Enabled = true;

      // buttons
      m_FrameOfReferenceCombo.Enabled = bJobEnabled;
      // The toolbar buttons follow the same loaded-job rules as their menu items. Quick Track uses
      // its own availability flag, and Print is always enabled.
      m_JobEditButton.Enabled = bJobEnabled;
      m_QuickTrackToolButton.Enabled = bCanShowQuickTrackTool;
      m_ViewBeaconsButton.Enabled = bJobEnabled;
      m_ViewEventsButton.Enabled = bJobEnabled;
      m_ViewCommsButton.Enabled = bJobEnabled;
      m_ViewReportsButton.Enabled = bJobEnabled;
      m_ViewCommsTableButton.Enabled = bJobEnabled;
      m_EnvironmentalButton.Enabled = bJobEnabled;
      m_PrintButton.Enabled = true;

      // Master/slave state
      UpdateActivePassiveTextOnUI();
    }


    /// <summary>
    /// Colours and sizes the redundancy panel in the status bar from Redundancy.State and uses the
    /// enum value's description as its text. When redundancy is not supported and remote control is
    /// off, the panel is blanked in black; when remote control is on, it is left untouched.
    /// </summary>
    private void UpdateActivePassiveTextOnUI()
    {
      float activePassiveFontSize = 12.0f;
      Color activePassiveBackColour = Color.Pink;
      Color activePassiveForeColour = Color.Black;

      DualRedundantState drs = Redundancy.State;

      if (ProductSettings.SupportsDualRedundancy())
      {
        // Example: eMaster gives a lime panel with black bold 12-point text, and eNoConnection a
        // red panel with 10-point text. A state not listed keeps the defaults, giving a black
        // panel with pink text.
        switch (drs)
        {
          case DualRedundantState.eNoRedundancy:
          case DualRedundantState.eNoConnection:
            activePassiveForeColour = Color.Red;
            activePassiveBackColour = Color.Black;
            activePassiveFontSize = 10.0f;
            break;
          case DualRedundantState.eMasterDisconnected:
            activePassiveFontSize = 10.0f;
            activePassiveForeColour = Color.Orange;
            activePassiveBackColour = Color.Black;
            break;
          case DualRedundantState.eSlaveReconnecting:
          case DualRedundantState.eNotPromoteable:
            activePassiveFontSize = 12.0f;
            activePassiveForeColour = Color.Orange;
            activePassiveBackColour = Color.Black;
            break;
          case DualRedundantState.eOnline:
            activePassiveFontSize = 12.0f;
            activePassiveForeColour = Color.Yellow;
            activePassiveBackColour = Color.Black;
            break;
          case DualRedundantState.eMaster:
          case DualRedundantState.eForcedMaster:
            activePassiveFontSize = 12.0f;
            activePassiveForeColour = Color.Lime;
            activePassiveBackColour = Color.Black;
            break;
        }

        m_StatusBarDualRedundantState.Text =
          EnumSupport.GetDescriptionAttributeFromEnumValue(drs);
        m_StatusBarDualRedundantState.BackColor = activePassiveForeColour;
        m_StatusBarDualRedundantState.ForeColor = activePassiveBackColour;
        // The old Font is disposed before it is replaced, so repeated calls do not hold on to
        // earlier font handles.
        m_StatusBarDualRedundantState.Font.Dispose();
        m_StatusBarDualRedundantState.Font = new Font(
          "Microsoft Sans Serif",
          activePassiveFontSize,
          FontStyle.Bold);
      }
      else if (!IsRemoteControlEnabled())
      {
        m_StatusBarDualRedundantState.Text =
          "";
        m_StatusBarDualRedundantState.BackColor = Color.Black;
        m_StatusBarDualRedundantState.ForeColor = Color.Black;
        m_StatusBarDualRedundantState.Font.Dispose();
        m_StatusBarDualRedundantState.Font = new Font(
          "Microsoft Sans Serif",
          12.0f,
          FontStyle.Bold);
      }

      // Repaints the status bar so the new panel text and colours show at once.
      m_StatusBar.Refresh();
    }


    /// <summary>
    /// Called from any thread. Off the UI thread it queues itself with BeginInvoke and returns at
    /// once, so the states change later on the UI thread. Exceptions are logged and swallowed.
    /// </summary>
    private void SetMenuStates()
    {
      try
      {
        if (FormHelper.InvokeRequired(this))
        {
          FormHelper.BeginInvoke(
            this,
            new SetMenuStatesDelegate(SetMenuStates),
            new object[] { });

          return;
        }

        _SetMenuStates();
      }
      catch (Exception exception)
      {
        WindowsEvent.Log(exception);
      }
    }


    /// <summary>
    /// Empties the chart, device status panel, tracking bar, text groups and mini viewer, and also
    /// the chart backdrop when backdrops are supported.
    /// </summary>
    private void ClearUI()
    {
      Chart_RemoveAllObjects();

      m_DeviceStatusPanel.Clear();

      m_NavTrackingBarPanel.Controls.Clear();

      m_NavTextManager.RemoveAllGroups();

      m_WpfMiniViewer.Clear();

      if (ProductSettings.SupportsBackdrops)
      {
        Chart_ClearBackdrop();
      }
    }


    /// <summary>
    /// Applies the distance only when it lies strictly between Panel1MinSize and Height minus
    /// Panel2MinSize; any other value is ignored. Example: with height 600 and both minimums 25,
    /// only values 26 to 574 are accepted.
    /// </summary>
    private void SetHorizontalSplitterDistance(SplitContainer sc, int wantedDistance)
    {
      if ((wantedDistance > sc.Panel1MinSize)
          && (wantedDistance < sc.Height - sc.Panel2MinSize))
      {
        sc.SplitterDistance = wantedDistance;
      }
    }

    /// <summary>
    /// Same rule as the horizontal case, but measured against Width.
    /// </summary>
    private void SetVerticalSplitterDistance(SplitContainer sc, int wantedDistance)
    {
      if ((wantedDistance > sc.Panel1MinSize)
          && (wantedDistance < sc.Width - sc.Panel2MinSize))
      {
        sc.SplitterDistance = wantedDistance;
      }
    }


    /// <summary>
    /// True while any of these five calibration, noise plot or pinger tool forms is open, checked
    /// by the type-name keys in m_ChildForms.
    /// </summary>
    private bool ToolPreventsTracking()
    {
      bool bReturn = false;

      if ((m_ChildForms.ContainsKey(typeof(FactoryCalibrationForm).ToString()))
          || (m_ChildForms.ContainsKey(
                typeof(TransceiverToShipForm).ToString())) ||
          (m_ChildForms.ContainsKey(typeof(NoisePlotForm).ToString())) ||
          (m_ChildForms.ContainsKey(
            typeof(PRHtoPRHCalibrationForm).ToString())) ||
          (m_ChildForms.ContainsKey(
            typeof(PingerTrackingTool.PingerToolForm).ToString())))
      {
        bReturn = true;
      }

      return bReturn;
    }

    /// <summary>
    /// Returns the device of the first TOD frame in RFM order as ITOD. The result is null when RFM
    /// is missing, no TOD frame exists, or that device is not an ITOD.
    /// </summary>
    private ITOD GetTODIfItExists()
    {
      ITOD iTOD = null;

      IReferenceFrameManager RFM = m_MainUICore.ReferenceFrameManager;

      if (RFM == null)
      {
        return null;
      }

      foreach (ReferenceFrameUID rfUID in RFM.GetAllReferenceFrames())
      {
        if (rfUID is TODDeviceUID)
        {
          iTOD = GetDeviceInterfaceFromReferenceFrameUID(rfUID) as ITOD;

          break;
        }
      }

      return iTOD;
    }

    /// <summary>
    /// Returns the device of the first INS frame in RFM order, or null. Only the first INS frame is
    /// tried, even if its lookup gives null.
    /// </summary>
    private IDevice GetINSIfItExists()
    {
      IDevice iNS = null;

      IReferenceFrameManager RFM = m_MainUICore.ReferenceFrameManager;

      if (RFM == null)
      {
        return null;
      }

      foreach (ReferenceFrameUID rfUID in RFM.GetAllReferenceFrames())
      {
        if (rfUID is INSDeviceUID)
        {
          iNS = GetDeviceInterfaceFromReferenceFrameUID(rfUID);

          break;
        }
      }

      return iNS;
    }

    /// <summary>
    /// Resolves the frame through RFM and fetches the device only when the frame implements
    /// IDeviceReferenceFrame, using the frame's own UID as the DeviceUID. It returns null at any
    /// step that fails, including a missing RFM or device provider.
    /// </summary>
    protected IDevice GetDeviceInterfaceFromReferenceFrameUID(ReferenceFrameUID rfUID)
    {
      IDevice device = null;

      IReferenceFrameManager RFM = m_MainUICore.ReferenceFrameManager;
      IDeviceProvider deviceProvider = m_MainUICore.DeviceProviderCore;

      if ((RFM == null) || (deviceProvider == null))
      {
        return null;
      }

      IReferenceFrame referenceFrame = RFM.GetReferenceFrame(rfUID);

      if (referenceFrame != null)
      {
        IDeviceReferenceFrame deviceReferenceFrame = referenceFrame as IDeviceReferenceFrame;

        if (deviceReferenceFrame != null)
        {
          device = deviceProvider.GetDevice(referenceFrame.GetUID() as DeviceUID);
        }
      }

      return device;
    }
  }
}

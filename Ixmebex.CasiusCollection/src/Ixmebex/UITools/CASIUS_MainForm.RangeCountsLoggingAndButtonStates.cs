/*
 * Tracks ranging to seabed beacons during a calibration recording, logs calibration demarcation
 * events, and keeps the form's buttons in step with the recording state. Each range update goes
 * through UpdateUIAfterMeasuredRangeChange, which builds per-beacon, per-transceiver counts in
 * m_RangeCounts and shows each beacon's lowest count in its grid row. When every counted pair
 * reaches the auto-stop threshold, it calls the stop-recording handler. The logging methods share
 * m_CASIUS_CalibrationUID and m_bCalibrationSessionActive, so LogStartCalibration must run before
 * any stop or time-bracket event can be written. Retrieval first asks the logger for its time
 * range and then reads calibration events; each callback signals its own wait handle, and the read
 * callback rebuilds m_FromToDateTimePairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using Ixmebex.Data.Calibration;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.Tracking;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Ixmebex.UIControls;
using CASIUS;

namespace Ixmebex.UITools
{
    public partial class CASIUS_MainForm : BaseForm
    {
        /// <summary>
        /// Handles one range result whose node list ends with the beacon second to last and the
        /// transceiver last. Lists with fewer than two entries are ignored.
        /// </summary>
        private void UpdateUIAfterMeasuredRangeChange(RangeDisplayInfo RDI)
        {
            List<DeviceUID> nodeUIDList = RDI.NodeList;

            if (nodeUIDList == null || nodeUIDList.Count < 2)
                return;

            try
            {
                // The beacon is taken from the second-to-last node. If that entry is not a
                // BeaconDeviceUID, the whole update is dropped before any counting.
                BeaconDeviceUID RefFrmUID = nodeUIDList[nodeUIDList.Count - 2] as BeaconDeviceUID;
                if (RefFrmUID == null) // if the last device is not a beacon then forget it!
                    return;

                // Row controls are looked up even when not recording, but they are only used below
                // when a count changes.
                CASIUSBeaconRowInfo RowInfo = GetBeaconRowControls(RefFrmUID);
                if (m_bRecording)
                {
                    /// if we are recording then increment count for the beacon ///

                    /// get dictionary of transceiver - count from beacon //

                    Dictionary<DeviceUID, int> TransceiverToCountDictionary;
                    // m_RangeCounts maps each beacon to a transceiver-to-count table. The inner
                    // table is created on the beacon's first update while recording, even if no
                    // count is added to it afterwards.
                    if (!m_RangeCounts.TryGetValue(RefFrmUID, out TransceiverToCountDictionary))
                    {
                        TransceiverToCountDictionary = new Dictionary<DeviceUID, int>();
                        m_RangeCounts.Add(RefFrmUID, TransceiverToCountDictionary);
                    }

                    /// Update Count for the transceiver

                    int iCountSoFar = 0;
                    // The last node is counted only if it is a TransceiverDeviceUID. Any other
                    // type leaves the table untouched, but the update still reaches the auto-stop
                    // check below.
                    DeviceUID TransceiverUID = nodeUIDList[nodeUIDList.Count - 1] as TransceiverDeviceUID;

                    if (TransceiverUID != null)
                    {
                        if(!TransceiverToCountDictionary.TryGetValue(TransceiverUID, out iCountSoFar))
                        {
                            // A transceiver is entered with 0 on its first appearance, whether or
                            // not this range is valid. It therefore pulls the beacon's displayed
                            // minimum to 0 until one of its ranges is counted.
                            TransceiverToCountDictionary.Add(TransceiverUID, 0 );

                            iCountSoFar = 0;
                        }

                        /// if successful ranging rollup then increment count ///

                        if ((RDI.Status & RangeStatus.TravelTimeValid) == RangeStatus.TravelTimeValid)
                        {
                            /// check the beacon's transceiver was used ? ///
                            /// i.e. nodeUIDList[nodeUIDList.Count - 3] == TransceiverUID ///
                            /// this makes sure we only count rangings to the selected transceivers ///

                            if (nodeUIDList.Count < 3 || nodeUIDList[nodeUIDList.Count - 3] == TransceiverUID)
                            {
                                // With exactly two nodes there is no third-from-last entry to
                                // compare, so a valid range is counted directly.
                                TransceiverToCountDictionary[TransceiverUID] = iCountSoFar + 1;

                                /// set ui count ///
                                /// extract minimum count ///

                                int iMinCount = Int32.MaxValue;
                                // The row shows the lowest count over this beacon's transceivers.
                                // For example, counts {T1: 4, T2: 2} display 2, so the display
                                // only rises when the least-ranged transceiver gains a range.
                                foreach (int iCount in TransceiverToCountDictionary.Values)
                                    if (iCount < iMinCount)
                                        iMinCount = iCount;

                                RowInfo.CollectedObservationsNumericBox.SetValue(iMinCount);
                            }
                        }
                    }

                    /// was there an auto stop condition ? ///

                    if (m_AutoStopCheckBox.Checked)
                    {
                        /// extract minimum count for enabled transceivers ///
                        int iMinCount = Int32.MaxValue;
                        // Auto-stop takes the minimum over every count in every beacon's table.
                        // For example, beacon A {T1: 12} and beacon B {T1: 9} give 9, so with a
                        // threshold of 10 recording continues until B reaches 10.
                        foreach (Dictionary<DeviceUID, int> TransceiverCountDictionary in m_RangeCounts.Values)
                        {
                            foreach (int iCount in TransceiverCountDictionary.Values)
                                if (iCount < iMinCount)
                                    iMinCount = iCount;
                        }

                        // Int32.MaxValue remains when no transceiver has been entered in any table
                        // yet. In that case auto-stop is skipped instead of comparing the sentinel
                        // with the threshold.
                        if (iMinCount != Int32.MaxValue)
                        {

                            /// are we over the auto stop threshold ? ///

                            if (iMinCount >= m_AutoStopCountNumericBox.Value)
                            {
                                /// stop recording ///
                                m_StopRecordingButton_Click(null, null);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any failure in the update is logged and swallowed, so the exception does not
                // propagate to the caller of this handler.
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82038);
            }
        }

        /// <summary>
        /// Empties all range counts and resets every beacon row's displayed count to 0. The next
        /// recording and the save-to-database check then start from zero.
        /// </summary>
        private void ClearMeasuredRangesCounts()
        {
            try
            {
                // The beacon list comes from the reference frame manager rather than from
                // m_RangeCounts, so rows for beacons that were never counted are reset too.
                List<ReferenceFrameUID> BeaconUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID));

                m_RangeCounts.Clear();

                foreach (ReferenceFrameUID BeaconUID in BeaconUIDs)
                {
                    CASIUSBeaconRowInfo RowInfo = GetBeaconRowControls(BeaconUID);

                    RowInfo.CollectedObservationsNumericBox.SetValue(0);
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82039);
            }
        }

        /// <summary>
        /// Outputs the small state icon for a beacon and the icon for its parent frame. Both outs
        /// are set to null first, so a failure leaves null images, or only the state image if the
        /// parent lookup is what fails.
        /// </summary>
        private void GetBeaconStateAndParentImages(ReferenceFrameUID beaconUID, out Image stateImage, out Image parentImage)
        {
            stateImage = null;
            parentImage = null;

            try
            {
                IReferenceFrame BeaconRefFrame = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);

                /// Get beacon state icon ///

                ImageProvider.ImageType StateImageType = GeneralUIHelpers.GetStateImageTypeForReferenceFrameUID(beaconUID, BeaconRefFrame.GetBeaconCalibrationState(), BeaconRefFrame.GetParentUID(), m_ReferenceFrameManager.GetTopLevelParent(beaconUID));
                stateImage = ImageProvider.GetJobImage(StateImageType, ImageProvider.ImageSize.Small, ImageProvider.ImageState.NormalState);


                /// Get parent image if it exists ///

                if (BeaconRefFrame.GetParentUID() != null)
                {
                    // The parent icon is chosen from the parent's UID alone, not from its state.
                    ImageProvider.ImageType Type = GeneralUIHelpers.GetImageTypeForReferenceFrameUID(BeaconRefFrame.GetParentUID());
                    parentImage = ImageProvider.GetJobImage(Type, ImageProvider.ImageSize.Small, ImageProvider.ImageState.NormalState);
                }
                else
                {
                    parentImage = null;
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82040);
            }    
        }

        /// <summary>
        /// Refreshes one beacon's grid row by feeding synthetic change events through the handlers
        /// used for reference frame manager events: first a property change, then a parent change
        /// with no previous parent.
        /// </summary>
        private void ForceUIUpdateForBeacon(ReferenceFrameUID beaconUID)
        {
            try
            {
                IReferenceFrame RefFrm = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);

                /// Simulate status and parent atrributes changed in events from ReferenceFrameManager
                /// and call same functions to update UI
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(RefFrm.Data.UID, ReferenceFramePropertyField.All);

                UpdateUIAfterReferenceFrameChanged(ea);

                ReferenceFrameParentChangedEventArgs ea2 = new ReferenceFrameParentChangedEventArgs(RefFrm.GetUID(), null, RefFrm.GetParentUID());

                UpdateUIAfterReferenceFrameParentChanged(ea2);
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82041);
            }      
        }

        /// <summary>
        /// Calls ForceUIUpdateForBeacon for every beacon known to the reference frame manager. Each
        /// call catches its own errors, so one failing beacon does not stop the rest.
        /// </summary>
        private void RefreshAllBeaconGridRows()
        {
            try
            {
                List<ReferenceFrameUID> BeaconUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID));

                foreach (ReferenceFrameUID BeaconUID in BeaconUIDs)
                {
                    ForceUIUpdateForBeacon(BeaconUID);
               }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82042);
            }
        }

        /// <summary>
        /// Starts a calibration session once. A new AssociationUID groups this session's start,
        /// stop and time-bracket events, and calls made while a session is already active do
        /// nothing.
        /// </summary>
        private void LogStartCalibration()
        {
            try
            {
                if (LoggerAvailable() && !m_bCalibrationSessionActive)
                {
                    m_CASIUS_CalibrationUID = new AssociationUID(UIDType.Instrument);

                    List<ILoggerDataItem> logDataItems = new List<ILoggerDataItem>();

                    // The timestamp stays at PCInstrumentTime.MinValue when there is no time
                    // provider; otherwise it is the current PC instrument time.
                    InstrumentTime kStartTime = PCInstrumentTime.MinValue;
                    if (m_TimeProvider != null)
                        kStartTime = PCInstrumentTime.Now;

                    CalibrationEvent kStartEvent = new CalibrationEvent(m_CASIUS_SourceUID, null, m_CASIUS_CalibrationUID, kStartTime, eCalibrationType.CASIUSStartDemarcation);

                    // Each logged item carries the event together with its timestamp converted to
                    // common time, or CommonTime.MinValue when there is no time provider.
                    logDataItems.Add(new LoggerDataItem(kStartEvent, m_TimeProvider != null ? m_TimeProvider.ConvertToCommonTime(kStartEvent.TimeStamp) : CommonTime.MinValue));

                    try
                    {
                        m_LoggerInterface.Log(logDataItems);
                    }
                    catch (System.Exception e)
                    {
                        WindowsEvent.Log(e, "CASIUS MainForm Exception", 82043);
                        // Dropping the interface makes LoggerAvailable return false from then on,
                        // so all later logging and retrieval calls are skipped.
                        m_LoggerInterface = null;
                    }

                    // The session flag is set after the write whether or not the write succeeded.
                    m_bCalibrationSessionActive = true;
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82044);
            }     
        }

        /// <summary>
        /// Writes the stop demarcation under the current calibration UID. It needs an active
        /// session and does nothing otherwise.
        /// </summary>
        private void LogStopCalibration()
        {
            try
            {
                if (LoggerAvailable() && m_bCalibrationSessionActive)
                {
                    List<ILoggerDataItem> logDataItems = new List<ILoggerDataItem>();

                    InstrumentTime kStopTime = PCInstrumentTime.MinValue;
                    if (m_TimeProvider != null)
                        kStopTime = PCInstrumentTime.Now;

                    CalibrationEvent kStopEvent = new CalibrationEvent(m_CASIUS_SourceUID, null, m_CASIUS_CalibrationUID, kStopTime, eCalibrationType.CASIUSStopDemarcation);

                    logDataItems.Add(new LoggerDataItem(kStopEvent, m_TimeProvider != null ? m_TimeProvider.ConvertToCommonTime(kStopEvent.TimeStamp) : CommonTime.MinValue));

                    try
                    {
                        m_LoggerInterface.Log(logDataItems);
                    }
                    catch (System.Exception e)
                    {
                        WindowsEvent.Log(e, "CASIUS MainForm Exception", 82045);
                        // As in LogStartCalibration, a failed write disables all further logger
                        // use.
                        m_LoggerInterface = null;
                    }

                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82046);
            }
            
        }

        /// <summary>
        /// Writes the recorded window as a pair of bracket events in one Log call. m_StartDateTime
        /// and m_EndDateTime serve as the items' common times, and their PC instrument time
        /// conversions serve as the event timestamps.
        /// </summary>
        private void LogTimeBracket()
        {
            try
            {
                if (LoggerAvailable() && m_bCalibrationSessionActive)
                {

                    /// Log Time bracket ///

                    List<ILoggerDataItem> logDataItems = new List<ILoggerDataItem>();

                    // Start time bracket
                    CalibrationEvent kStartTimeEvent = new CalibrationEvent(m_CASIUS_SourceUID, null, m_CASIUS_CalibrationUID, m_TimeProvider.ConvertToPCInstrumentTime(m_StartDateTime), eCalibrationType.CASIUSTimeBracketStart);
                    logDataItems.Add(new LoggerDataItem(kStartTimeEvent, m_StartDateTime));

                    // End time bracket
                    CalibrationEvent kEndTimeEvent = new CalibrationEvent(m_CASIUS_SourceUID, null, m_CASIUS_CalibrationUID, m_TimeProvider.ConvertToPCInstrumentTime(m_EndDateTime), eCalibrationType.CASIUSTimeBracketEnd);
                    logDataItems.Add(new LoggerDataItem(kEndTimeEvent, m_EndDateTime));

                    /// save it!///

                    try
                    {
                        m_LoggerInterface.Log(logDataItems);
                    }
                    catch (System.Exception e)
                    {
                        WindowsEvent.Log(e, "CASIUS MainForm Exception", 82047);
                        m_LoggerInterface = null;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82048);
            }

        }

        private readonly System.Threading.ManualResetEvent m_DateTimeRangeRetrievedEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Rebuilds m_FromToDateTimePairs from the logger in two blocking steps, each with its own
        /// wait handle: first the logged time range, then all calibration
        /// events within that range.
        /// </summary>
        private void RetrieveAllFromToDateTimePairs()
        {
            if (LoggerAvailable())
            {
                try
                {
                    m_FromToDateTimePairs.Clear();

                    /// go to the database to get from to dates for CASIUS demarcation objects ///

                    /// go to the logger to obtain the time range for all demarcation events ///
                    /// we need this since we wish to return all range() results! ///

                    m_LoggedDataDateTimeRange.From = CommonTime.MinValue;
                    // These min and max defaults stay in force if the range callback does not
                    // arrive within the wait, so the read then covers all time.
                    m_LoggedDataDateTimeRange.To = CommonTime.MaxValue;

                    // The handle is reset before each request so that a signal left over from an
                    // earlier call cannot end the wait early.
                    m_DateTimeRangeRetrievedEvent.Reset();

                    m_LoggerInterface.ReadDateTimeRange(null, null, ProcessLoggerDateTimeRange);
                    // Waits at most two seconds. The result of the wait is not checked, so a
                    // timeout simply continues with whatever range is currently set.
                    m_DateTimeRangeRetrievedEvent.WaitOne(2000, false);

                    m_CasiusDataRetrievalCompleteEvent.Reset();

                    // Reads calibration events forward across the range in their original format;
                    // ProcessLoggerRead filters and pairs them.
                    m_LoggerInterface.Read(DataItemType.CalibrationEvent, null, null, null, new ReadDataLimits(m_LoggedDataDateTimeRange.From, m_LoggedDataDateTimeRange.To, eDirection.Ascending, eLogType.eCalEventLog, 0), eDataRetrievalMethod.Full, 0, ProcessLoggerRead);
                    // Ten-second limit. On timeout the pairs list holds whatever the callback has
                    // added so far, which may be nothing.
                    m_CasiusDataRetrievalCompleteEvent.WaitOne(10000, false);
                }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e, "CASIUS MainForm Exception", 82049);
                    // An exception here also disables further logger use through LoggerAvailable.
                    m_LoggerInterface = null;
                }
            }
        }

        /// <summary>
        /// Length of the recorded window; it is negative if the end time is earlier than the start.
        /// </summary>
        private TimeSpan RecordingTime()
        {
            return m_EndDateTime - m_StartDateTime;

        }

        /// <summary>
        /// Logger callback that turns bracket and demarcation events into from-to pairs. The wait
        /// handle is set once after all EventArgs entries, even when processing an entry throws.
        /// </summary>
        public void ProcessLoggerRead(object sender, IList<EventArgs> eaList)
        {

            // Each EventArgs entry is paired on its own, so a start in one entry and its end in
            // another do not form a pair.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedLoggerDataEventArgs args = ea as ReceivedLoggerDataEventArgs;
                    if (args.Data != null)
                    {
                        List<ILoggerDataItem> eventList = new List<ILoggerDataItem>();

                        foreach (ILoggerDataItem item in args.Data)
                        {
                            CalibrationEvent calEvent = item.DataItem as CalibrationEvent;
                            // Only the four start and end types are kept; all other calibration
                            // events are ignored.
                            if (calEvent.CalibrationType == eCalibrationType.CASIUSTimeBracketStart ||
                                calEvent.CalibrationType == eCalibrationType.CASIUSTimeBracketEnd ||
                                calEvent.CalibrationType == eCalibrationType.PGD1312049StartDemarcation ||
                                calEvent.CalibrationType == eCalibrationType.PGD1312049StopDemarcation )
                            {
                                eventList.Add(item);
                            }
                        }

                        /// sort //
                        eventList.Sort(CompareCalibrationEvents);

                        // Pairing walks the events in time order. A start opens a window, a later
                        // start replaces it, and an end closes the open window; an end with no
                        // open window is dropped. For example, starts at 10 and 12 followed by
                        // ends at 15 and 20 give one pair, 12 to 15.
                        CommonTime startTime = CommonTime.MinValue;

                        foreach (ILoggerDataItem item in eventList)
                        {
                            CalibrationEvent calEvent = item.DataItem as CalibrationEvent;

                            if (calEvent.CalibrationType == eCalibrationType.CASIUSTimeBracketStart ||
                                calEvent.CalibrationType == eCalibrationType.PGD1312049StartDemarcation)
                            {
                                startTime = item.CommonTime;
                            }
                            else if (calEvent.CalibrationType == eCalibrationType.CASIUSTimeBracketEnd ||
                                calEvent.CalibrationType == eCalibrationType.PGD1312049StopDemarcation)
                            {
                                if (startTime != CommonTime.MinValue)
                                {
                                    m_FromToDateTimePairs.Add(new Ixmebex.NLogger.Helper.FromToDateTime(startTime, item.CommonTime, ""));
                                    // Clearing the start ensures each end closes at most one
                                    // window.
                                    startTime = CommonTime.MinValue;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e, "CASIUS MainForm Exception", 82050);
                }
            }

            m_CasiusDataRetrievalCompleteEvent.Set();
        }

        /// <summary>
        /// Logger callback for the time-range request. Only ReceivedFromToDateTimeEventArgs entries
        /// update m_LoggedDataDateTimeRange, but the wait handle is set for every entry.
        /// </summary>
        public void ProcessLoggerDateTimeRange(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (ea is ReceivedFromToDateTimeEventArgs args)
                    {
                        m_LoggedDataDateTimeRange.From = args.From;
                        m_LoggedDataDateTimeRange.To = args.To;
                    }
                 }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e, "CASIUS MainForm Exception", 82051);
                }

                m_DateTimeRangeRetrievedEvent.Set();
            }
        }

        /// <summary>
        /// Comparison for List.Sort that gives ascending CommonTime order. If either item is null,
        /// the two are treated as equal.
        /// </summary>
        private int CompareCalibrationEvents(ILoggerDataItem x, ILoggerDataItem y)
        {
            if (x != null && y != null)
            {
                if (x.CommonTime > y.CommonTime)
                    return 1;
                if (x.CommonTime < y.CommonTime)
                    return -1;
                else
                    return 0;
            }

            return 0;
        }

        /// <summary>
        /// Builds the output path from the selected transceiver's name and the current approximate
        /// common time. Month, day, hour and minute are zero-padded to two digits, with no year or
        /// seconds; for example, transceiver "TRX" at 7 March 09:05 gives "TRX0307_0905.cas" under
        /// OUTPUT_PATH. With no transceiver selected, the path is cleared.
        /// </summary>
        private void PopulateOutputDirectory()
        {
            try
            {
                /// set output directory with following naming convention ///

                /// XXXMMDD_HHMM.cas where ///

                /// XXX  = transceiver name
                /// MM   = month  ///
                /// DD   = day    ///
                /// HH   = hour   ///
                /// MM   = minute ///


                if (m_TransceiverCombo.SelectedIndex > -1)
                {
                    /// get transceiver info ///
                    IReferenceFrame TransceiverRefFrm = (m_TransceiverCombo.SelectedItem as IReferenceFrame);

                    /// get current datetime ///

                    CommonTime CurrentTime = m_TimeProvider.GetApproximateCommonTime();

                    /// form filename ///

                    String Filename = TransceiverRefFrm.GetName() + CurrentTime.DateTime.Month.ToString("D2") + CurrentTime.DateTime.Day.ToString("D2") + "_" + CurrentTime.DateTime.Hour.ToString("D2") + CurrentTime.DateTime.Minute.ToString("D2") + ".cas";

                    m_OutputDirectoryTextBox.Text = OUTPUT_PATH + "\\" + Filename;

                }
                else
                {
                    m_OutputDirectoryTextBox.Text = String.Empty;
                }

            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82052);
            }         
        }

        /// <summary>
        /// Recomputes both action buttons from the recording flag, the processing form, the combo
        /// selections and the checked leg count. Call it after any of these change.
        /// </summary>
        private void UpdateProcessButtonState()
        {
            try
            {
                /// enable process button iff ///

                /// not recording ///
                /// processing form not visibile ///
                /// transceiver, beacon, gps, headingcombo and attitude combo should have a selection made ///
                /// and at least one leg should be defined ///

                bool bAllRequiredBoxesHaveSelection = ((m_TransceiverCombo.SelectedIndex > -1) && (m_BeaconCombo.SelectedIndex > -1) && (m_GPSCombo.SelectedIndex > -1) &&
                                                       (m_HeadingCombo.SelectedIndex > -1) && (m_AttitudeCombo.SelectedIndex > -1));

                if (m_bRecording == false && m_CasiusProcessingForm == null && bAllRequiredBoxesHaveSelection && GetNumberOfCheckedLegs() > 0)
                    m_ProcessButton.Enabled = true;
                else
                    m_ProcessButton.Enabled = false;

                /// same rules for archive button enabled, but no selections are required.

                if (m_bRecording == false && m_CasiusProcessingForm == null && GetNumberOfCheckedLegs() > 0)
                    m_ArchiveButton.Enabled = true;
                else
                    m_ArchiveButton.Enabled = false;

            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82053);
            }

        }

        /// <summary>
        /// Sets the recording-related buttons from m_bRecording. The start, stop and save buttons
        /// are assigned only when their state differs, while the auto-stop controls are always
        /// assigned.
        /// </summary>
        private void UpdateRecordingButtonStates()
        {
            try
            {
                if (m_bRecording)
                {
                    /// stop button states should already have been set by StartRecordingButton_Click ///
                    /// save to db button is enabled if atleast one leg checked ///
                    /// let event handling for check box states take care of it ! ///

                    if (m_StartRecordingButton.Enabled)
                        m_StartRecordingButton.Enabled = false;

                    if (!m_StopRecordingButton.Enabled)
                        m_StopRecordingButton.Enabled = true;

                    if (m_SaveToDatabaseButton.Enabled)
                        m_SaveToDatabaseButton.Enabled = false;

                    /// auto stop parameters are disabled when recording ///

                    m_AutoStopCheckBox.Enabled = false;
                    m_AutoStopCountNumericBox.Enabled = false;
                }
                else
                {
                    bool bDbButtonEnabled;
                    bool bTrackedBeaconFound;
                    bool bNonZeroRangeCount;

                    if (m_StopRecordingButton.Enabled)  // would have been set in StopRecordingButton_Click
                        m_StopRecordingButton.Enabled = false;

                    // Start is enabled only when m_bCanStartRecording is set and at least one grid
                    // beacon is tracked.
                    bool bCanRecord = m_bCanStartRecording;

                    bTrackedBeaconFound = AtLeastOneBeaconIsTracked();

                    // This check reads the counts shown in the grid, which are per-beacon
                    // minimums. A beacon with any transceiver still at 0 therefore counts as zero.
                    bNonZeroRangeCount = AtLeastOneBeaconHasNonZeroRangeCount();

                    bool bCanStart = bCanRecord && bTrackedBeaconFound;

                    if (m_StartRecordingButton.Enabled != bCanStart)
                        m_StartRecordingButton.Enabled = bCanStart;

                    /// you can save data to db iff at least one beacon has a non zero count ? ///

                    bDbButtonEnabled = bNonZeroRangeCount;

                    if (m_SaveToDatabaseButton.Enabled != bDbButtonEnabled)
                        m_SaveToDatabaseButton.Enabled = bDbButtonEnabled;

                        /// auto stop parameters are enabled when not recording  //

                    m_AutoStopCheckBox.Enabled = true;
                    m_AutoStopCountNumericBox.Enabled = true;
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82054);
            }
        }

        /// <summary>
        /// Scans beacon grid rows 1 through RowCount - 2, skipping the first and last rows; for
        /// example, RowCount 5 checks rows 1 to 3. Each beacon UID comes from the Tag of the
        /// column-0 name box, and the scan stops at the first beacon in State.Tracked.
        /// </summary>
        private bool AtLeastOneBeaconIsTracked()
        {
            bool bAtleastOneBeaconIsTracked = false;

            try
            {
            /// get status of all beacons to determine if they are tracked 

                for (int iRow = 1; iRow <= m_BeaconsTable.RowCount - 2; iRow++)
                {
                    StandardTextBoxWithImages BeaconNameTextBox = m_BeaconsTable.GetControlFromPosition(0, iRow) as StandardTextBoxWithImages;
                    if (BeaconNameTextBox != null)
                    {
                        ReferenceFrameUID BeaconUID = BeaconNameTextBox.Tag as ReferenceFrameUID;
                        IReferenceFrame BeaconRefFrm = m_ReferenceFrameManager.GetReferenceFrame(BeaconUID);
                        if (BeaconRefFrm != null)
                        {
                            if (BeaconRefFrm.GetState() == State.Tracked)
                            {
                                bAtleastOneBeaconIsTracked = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // An error returns false, because finding a tracked beacon ends the loop before
                // any further lookup can fail.
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82055);
            }

            return bAtleastOneBeaconIsTracked;
        }

        /// <summary>
        /// Uses the same row range as AtLeastOneBeaconIsTracked and reads column 1, the
        /// collected-observations box. It returns true as soon as one displayed count is above 0.
        /// </summary>
        private bool AtLeastOneBeaconHasNonZeroRangeCount()
        {
            bool bNonZeroRangeCount = false;

            try
            {
                for (int iRow = 1; iRow <= m_BeaconsTable.RowCount - 2; iRow++)
                {
                    NumericBox CountNumericBox = m_BeaconsTable.GetControlFromPosition(1, iRow) as NumericBox;
                    if (CountNumericBox != null)
                    {
                        int iCount = (int)CountNumericBox.GetValue();
                        if (iCount > 0)
                        {
                            bNonZeroRangeCount = true;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82056);
            }

            return bNonZeroRangeCount;
        }


        /// <summary>
        /// Counts the checked Use boxes across rows 1 through RowCount - 2 of the legs table. An
        /// error returns the count reached so far.
        /// </summary>
        private int GetNumberOfCheckedLegs()
        {
            int iNoLegs = 0;
            try
            {
                for (int iRow = 1; iRow <= m_CollectedDataLegsTable.RowCount - 2; iRow++)
                {
                    FromToDateTimeRowInfo DateTimeRow = GetFromToDateTimeRowControls(iRow);

                    if(DateTimeRow.UseCheckBox.Checked)
                        iNoLegs++;
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82057);
            }

            return iNoLegs;
        }

        /// <summary>
        /// Loads pitch, roll and heading corrections from the results file beside the output file,
        /// which has a .crs extension. Returns true only if the file loaded and every queried node
        /// was present with a value.
        /// </summary>
        private bool ParseCASIUSOutputFile(ref PitchRollHeading oOrientation, ref PositionXYZ oXYZOffset)
        {
            bool bParsed = false;

            /// determine results filename from CASIUS forms filename ///

            string filePath = m_OutputDirectoryTextBox.Text;
            // Every ".cas" in the path, in any letter case, becomes ".crs"; for example,
            // "out\TRX0307_0905.cas" becomes "out\TRX0307_0905.crs".
            filePath = System.Text.RegularExpressions.Regex.Replace(filePath, @"\.cas", ".crs", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            XmlDocument doc = new XmlDocument();

            try
            {
                double temp = 0;

                // A missing file or malformed XML throws here and is caught below, returning
                // false.
                doc.Load(filePath);

                XmlElement root = doc.DocumentElement;

                _ = root.SelectSingleNode("/CASIUSResults/Calibration/Transceiver/Index");

                // SelectSingleNode returns null for an absent element, and FirstChild is null for
                // an empty one. Either case throws at this point and ends the parse.
                _ = double.TryParse(root.SelectSingleNode("/CASIUSResults/Calibration/Transceiver/StarboardOffset").FirstChild.Value, out temp);

                _ = double.TryParse(root.SelectSingleNode("/CASIUSResults/Calibration/Transceiver/ForwardOffset").FirstChild.Value, out temp);

                // Each correction is assigned only when its text parses as a double in the current
                // culture; otherwise the caller's value is kept. Values assigned before a later
                // failure stay set even though false is returned.
                if (double.TryParse(root.SelectSingleNode("/CASIUSResults/Calibration/Transceiver/PitchCorrection").FirstChild.Value, out temp))
                    oOrientation.Pitch = temp;

                if (double.TryParse(root.SelectSingleNode("/CASIUSResults/Calibration/Transceiver/RollCorrection").FirstChild.Value, out temp))
                    oOrientation.Roll = temp;

                if (double.TryParse(root.SelectSingleNode("/CASIUSResults/Calibration/Transceiver/HeadingCorrection").FirstChild.Value, out temp))
                    oOrientation.Heading = temp;

                bParsed = true;
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", 82058);
                bParsed = false;
            }

            return bParsed;
        }

        /// <summary>
        /// Returns true when the last leg may be discarded. With no unsaved data there is no
        /// prompt; otherwise only a Yes answer allows it.
        /// </summary>
        private bool CanThrowAwayLastLeg(string msg)
        {
            // only prompt user for confirmation if there is unsaved data
            if (m_SaveToDatabaseButton.Enabled == true)
            {
                DialogResult retVal = MessageForm.ShowDialog(msg, MessageBoxButtons.YesNo);

                if (retVal == DialogResult.Yes)
                    return true;
                else
                    return false;
            }

            return true;
        }

        private void TellUserLoggerNotAvailable()
        {
            _ = MessageForm.ShowDialog( "The Logger component is not currently running.\r\nCASIUS Tool functionality not available.", MessageBoxButtons.OK );
        }

        /// <summary>
        /// check to see if logger is available and the interface is stll queryable
        /// </summary>

        private bool LoggerAvailable()
        {
            // Returns false both when the interface was dropped after an earlier failure and when
            // reading ComponentUID throws; in the second case the exception is logged.
            bool bLoggerAvailable = false;

            if (m_LoggerInterface != null)
            {
                try
                {
                    /// if it throws an exception then the service is not running ///

                   _ = m_LoggerInterface.ComponentUID;  /// try to access remote object to establish if it is still available ///

                    bLoggerAvailable = true;

                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "CASIUS MainForm Exception", 82059);
                    bLoggerAvailable = false;
                }
            }

            return bLoggerAvailable;
        }

        /// <summary>
        /// The form refuses to close while a recording is in progress.
        /// </summary>
        public override bool AllowedToClose
        {
          get { return m_bRecording == false; }
        }

        /// <summary>
        /// Write-only. It wraps the value into the PhysicalObjectUID used as the source of every
        /// calibration event this form logs.
        /// </summary>
        public DataObjectUID ComponentSrcUID { set { m_CASIUS_SourceUID = new PhysicalObjectUID(value.Value); } }
    }
}

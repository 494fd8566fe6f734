/*
 * Offers a dialog that lists the observation types logged in a time window, reads the matching
 * logger records on a background thread, and uses them to fill the Source list and open the plot
 * window. Initialise must run first, because it stores the time window, time provider, reference
 * frame manager and logger that every later read uses. Choosing a Y sub-observation starts a read
 * whose batches arrive through RxProcessLoggerData, which appends to a shared record list and
 * signals a reset event. The waiting thread then collects the distinct source UIDs into the Source
 * combo. The Plot button runs the same read and, once it completes, marshals onto the UI thread to
 * sort the records and show the plot window modally.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

#endregion

namespace Ixmebex.DAT
{
    public partial class m_ObservationTimePlotChoiceForm : Form
    {
        /// <summary>
        /// Maps the reference frame names shown in the Source combo back to their UIDs. If two UIDs
        /// resolve to the same name, the later one overwrites the earlier.
        /// </summary>
        private Dictionary<string, BaseUID> m_SourceUIDDictionary = new Dictionary<string, BaseUID>();
        private PlottedGraphs m_PlottedGraphs = new PlottedGraphs();
        private ITimeProvider m_TimeProvider;
        private IReferenceFrameManager m_RFM;
        private ILoggerCore m_LogCore;
        private ILoggerRepository m_lr;
        private List<IRepositoryDetails> m_Repositories;
        /// <summary>
        /// Holds UnknownDataItemType until the Y observation combo selects Range, which sets
        /// SimpleAcoustic. Every logger read passes whatever type is held here at that moment.
        /// </summary>
        private DataItemType m_UIDDataType = DataItemType.UnknownDataItemType;
        private ILogger m_iLogger;
        /// <summary>
        /// Created unsignalled. RxProcessLoggerData sets it on a batch with no data or on
        /// completion, and each read thread waits on it and then resets it.
        /// </summary>
        private ManualResetEvent m_DataRetrievalComplete = new ManualResetEvent(false);
        /// <summary>
        /// Shared between the logger callback, which appends, and the read threads, which replace
        /// it with a new list just before each read and consume it after the wait.
        /// </summary>
        private List<IDataItem> m_DataItemRecords = new List<IDataItem>();
        /// <summary>
        /// Separates a real completion from a wake-up caused by an empty batch. The read threads
        /// only use the records when this is true.
        /// </summary>
        private bool m_bDataRetrievalComplete;
        /// <summary>
        /// Per-type record totals summed over the qualifying repositories. A nonzero total makes
        /// that type appear in both observation combos.
        /// </summary>
        private int m_RangeObsDataCount;
        private int m_BatteryObsDataCount;
        private int m_LatLongObsDataCount;
        private int m_AccelerationObsDataCount;
        private int m_DepthObsDataCount;
        private int m_DisplacementObsDataCount;
        private int m_DXMatrixObsDataCount;
        private int m_GPSLatLongObsDataCount;
        private int m_GridPositionObsDataCount;
        private int m_HeadingObsDataCount;
        private int m_LBLRangeObsDataCount;
        private int m_MUSBLObsDataCount;
        private int m_NavigationQualityObsDataCount;
        private int m_PitchRollObsDataCount;
        private int m_PitchRollHeadingObsDataCount;
        private int m_PressureObsDataCount;
        private int m_SalinityObsDataCount;
        private int m_SoundSpeedObsDataCount;
        private int m_SpeedObsDataCount;
        private int m_TemperatureObsDataCount;
        private int m_USBLRangeObsDataCount;
        private int m_WaterCurrentObsDataCount;
        private int m_VelocityObsDataCount;
        private DateTime m_StartTime;
        private DateTime m_EndTime;
        private readonly object m_ReadLock = new object();

        public m_ObservationTimePlotChoiceForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the collaborators and window into fields, presets both pickers, then builds both
        /// observation combos from the statistics of the POSITION repositories.
        /// </summary>
        public bool Initialise(ILoggerCore logcore, IReferenceFrameManager rfm, DateTime startTime, DateTime endTime,
            ITimeProvider itp)
        {
            var success = false;
            m_TimeProvider = itp;
            m_RFM = rfm;
            m_LogCore = logcore;
            m_StartTime = startTime;
            m_EndTime = endTime;
            m_comboXObservation.Items.Clear();
            m_comboYObservation.Items.Clear();
            m_PickerStartTime.Value = startTime;
            m_PickerEndTime.Value = endTime;
            // Totals from an earlier window are dropped, so only types logged for this one are offered.
            m_RangeObsDataCount = m_BatteryObsDataCount = m_LatLongObsDataCount = m_AccelerationObsDataCount = m_DepthObsDataCount =
                m_DisplacementObsDataCount = m_DXMatrixObsDataCount = m_GPSLatLongObsDataCount = m_GridPositionObsDataCount = m_HeadingObsDataCount =
                m_LBLRangeObsDataCount = m_MUSBLObsDataCount = m_NavigationQualityObsDataCount = m_PitchRollObsDataCount = m_PitchRollHeadingObsDataCount =
                m_PressureObsDataCount = m_SalinityObsDataCount = m_SoundSpeedObsDataCount = m_SpeedObsDataCount = m_TemperatureObsDataCount =
                m_USBLRangeObsDataCount = m_WaterCurrentObsDataCount = m_VelocityObsDataCount = 0;

            if (m_LogCore != null)
            {
                // The repository interface is kept in m_lr, and only POSITION-type repository
                // details are requested.
                m_lr = m_LogCore.LoggerInterface.LoggerRepositoryInterface;
                m_Repositories = m_lr.GetRepositoryDetails(eLogType.eDataLog);
            }

            if (logcore != null) m_iLogger = logcore.LoggerInterface;

            // A repository counts only when it has statistics and its opened–closed span encloses
            // the whole window. For example, a repository opened 10:00 and closed 12:00 counts for
            // a 10:30–11:00 window but not for 09:30–11:00.
            foreach (var item in m_Repositories)
                if (item.Statistics != null)
                    if (m_StartTime >= item.DTOpened.DateTime)
                        if (m_EndTime <= item.DTClosed.DateTime)
                        {
                            // Each statistic is cast to int before being added to the running
                            // total.
                            m_RangeObsDataCount += (int) item.Statistics.RangeCount;
                            m_BatteryObsDataCount += (int) item.Statistics.BatteryCount;
                            m_LatLongObsDataCount += (int) item.Statistics.LatLongCount;
                            m_AccelerationObsDataCount += (int) item.Statistics.AccelCount;
                            m_DepthObsDataCount += (int) item.Statistics.DepthCount;
                            m_DisplacementObsDataCount += (int) item.Statistics.DisplacementCount;
                            m_DXMatrixObsDataCount += (int) item.Statistics.DXMatrixCount;
                            m_GPSLatLongObsDataCount += (int) item.Statistics.GPSLatLongCount;
                            m_GridPositionObsDataCount += (int) item.Statistics.GridPosCount;
                            m_HeadingObsDataCount += (int) item.Statistics.HeadingCount;
                            m_LBLRangeObsDataCount += (int) item.Statistics.LBLRangeCount;
                            m_MUSBLObsDataCount += (int) item.Statistics.MUSBLCount;
                            m_NavigationQualityObsDataCount += (int) item.Statistics.NavQualityCount;
                            m_PitchRollObsDataCount += (int) item.Statistics.PitchRollCount;
                            m_PitchRollHeadingObsDataCount += (int) item.Statistics.PitchRollHeadCount;
                            m_PressureObsDataCount += (int) item.Statistics.PressureCount;
                            m_SalinityObsDataCount += (int) item.Statistics.SalinityCount;
                            m_SoundSpeedObsDataCount += (int) item.Statistics.SoundSpeedCount;
                            m_SpeedObsDataCount += (int) item.Statistics.SpeedCount;
                            m_TemperatureObsDataCount += (int) item.Statistics.TempCount;
                            m_USBLRangeObsDataCount += (int) item.Statistics.USBLRangeCount;
                            m_WaterCurrentObsDataCount += (int) item.Statistics.WaterCurrentCount;
                            m_VelocityObsDataCount += (int) item.Statistics.VelocityCount;
                        }

            // The order of these checks fixes the order of the combo items, and each type is added
            // to the X and Y combos together.
            if (m_RangeObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Range");
                m_comboYObservation.Items.Add("Range");
            }

            if (m_BatteryObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Battery");
                m_comboYObservation.Items.Add("Battery");
            }

            if (m_LatLongObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Lat. Long.");
                m_comboYObservation.Items.Add("Lat. Long.");
            }

            if (m_AccelerationObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Acceleration");
                m_comboYObservation.Items.Add("Acceleration");
            }

            if (m_DepthObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Depth");
                m_comboYObservation.Items.Add("Depth");
            }

            if (m_DisplacementObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Displacement");
                m_comboYObservation.Items.Add("Displacement");
            }

            if (m_DXMatrixObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("DX Matrix");
                m_comboYObservation.Items.Add("DX Matrix");
            }

            if (m_GPSLatLongObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("GPS Lat. Long.");
                m_comboYObservation.Items.Add("GPS Lat. Long.");
            }

            if (m_GridPositionObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Grid Position");
                m_comboYObservation.Items.Add("Grid Position");
            }

            if (m_HeadingObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Heading");
                m_comboYObservation.Items.Add("Heading");
            }

            if (m_LBLRangeObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("LBL range");
                m_comboYObservation.Items.Add("LBL Range");
            }

            if (m_MUSBLObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("MUSBL");
                m_comboYObservation.Items.Add("MUSBL");
            }

            if (m_NavigationQualityObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Navigation Quality");
                m_comboYObservation.Items.Add("Navigation Quality");
            }

            if (m_PitchRollObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Pitch Roll");
                m_comboYObservation.Items.Add("Pitch Roll");
            }

            if (m_PitchRollHeadingObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Pitch Roll Heading");
                m_comboYObservation.Items.Add("Pitch Roll Heading");
            }

            if (m_PressureObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Pressure");
                m_comboYObservation.Items.Add("Pressure");
            }

            if (m_SalinityObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Salinity");
                m_comboYObservation.Items.Add("Salinity");
            }

            if (m_SoundSpeedObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Sound Speed");
                m_comboYObservation.Items.Add("Sound Speed");
            }

            if (m_SpeedObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Speed");
                m_comboYObservation.Items.Add("Speed");
            }

            if (m_TemperatureObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Temperature");
                m_comboYObservation.Items.Add("Temperature");
            }

            if (m_USBLRangeObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("USBL Range");
                m_comboYObservation.Items.Add("USBL Range");
            }

            if (m_WaterCurrentObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Water Current");
                m_comboYObservation.Items.Add("Water Current");
            }

            if (m_VelocityObsDataCount != 0)
            {
                m_comboXObservation.Items.Add("Velocity");
                m_comboYObservation.Items.Add("Velocity");
            }

            // Time is appended unconditionally and last, so both combos always have at least one
            // item and index 0 is valid below.
            m_comboYObservation.Items.Add("Time");
            m_comboXObservation.Items.Add("Time");

            // Setting SelectedIndex raises SelectedValueChanged, so the sub-observation combos
            // and, for Range, the data type are filled here by the handlers.
            m_comboXObservation.SelectedIndex = 0;
            m_comboYObservation.SelectedIndex = 0;

            return success;
        }

        /// <summary>
        /// Receives batches from the logger read started by the read threads. Each record's
        /// timestamp is converted to common time, and records inside the window are kept in
        /// m_DataItemRecords. A batch with null data, or one flagged complete, wakes the waiting
        /// thread through m_DataRetrievalComplete. Exceptions are caught per entry, so one bad
        /// entry does not stop the rest of the list.
        /// </summary>
        public void RxProcessLoggerData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
                try
                {
                    // An entry of another EventArgs type gives null here, and the resulting
                    // exception on the next line is caught and logged below.
                    var loggerDataArgs = ea as ReceivedLoggerDataEventArgs;

                    if (loggerDataArgs.Data != null)
                    {
                        foreach (var m_LDA in loggerDataArgs.Data)
                        {
                            var rec = m_LDA.DataItem;

                            var time = m_TimeProvider.ConvertToCommonTime(rec.TimeStamp).DateTime;

                            // Both bounds are inclusive: a record stamped exactly at m_StartTime
                            // or m_EndTime is kept, and anything outside is only traced.
                            if (time <= m_EndTime && time >= m_StartTime)
                                m_DataItemRecords.Add(rec);
                            else
                                Trace.WriteLine(
                                    "Data being read is potentially corrupt. Last timestamp = " +
                                    time.ToString());
                        }
                    }
                    else
                    {
                        // Wakes the waiting thread without setting the completion flag, so that
                        // thread skips processing the records.
                        m_DataRetrievalComplete.Set();
                    }

                    if (loggerDataArgs.RetrievalComplete)
                    {
                        // The flag is set before the event so the woken thread sees completion
                        // when it checks.
                        m_bDataRetrievalComplete = true;
                        m_DataRetrievalComplete.Set();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[CE] Unexpected exception thrown when processing DAT Event received data.", 51057);
                }
        }

        /// <summary>
        /// Rebuilds the X sub-observation list from the chosen X observation. Range offers six
        /// sub-measures, Time offers Time, and any other type leaves the list empty.
        /// </summary>
        private void m_comboObsPlotX_SelectedValueChanged(object sender, EventArgs e)
        {
            m_comboXSubObservation.Items.Clear();

            if (m_comboXObservation.SelectedItem.ToString() == "Range")
            {
                m_comboXSubObservation.Items.Add("Doppler");
                m_comboXSubObservation.Items.Add("Pulse Length");
                m_comboXSubObservation.Items.Add("Signal Level");
                m_comboXSubObservation.Items.Add("SNR");
                m_comboXSubObservation.Items.Add("Range SD");
                m_comboXSubObservation.Items.Add("Travel Time");
            }

            if (m_comboXObservation.SelectedItem.ToString() == "Time") m_comboXSubObservation.Items.Add("Time");

            m_comboXObservation.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the Y sub-observation list the same way. Choosing Range also fixes
        /// m_UIDDataType to SimpleAcoustic; other choices leave the previous type in place.
        /// </summary>
        private void m_comboObsPlotY_SelectedValueChanged(object sender, EventArgs e)
        {
            m_comboYSubObservation.Items.Clear();
            if (m_comboYObservation.SelectedItem.ToString() == "Range")
            {
                m_comboYSubObservation.Items.Add("Doppler");
                m_comboYSubObservation.Items.Add("Pulse Length");
                m_comboYSubObservation.Items.Add("Signal Level");
                m_comboYSubObservation.Items.Add("SNR");
                m_comboYSubObservation.Items.Add("Range SD");
                m_comboYSubObservation.Items.Add("Travel Time");
                m_UIDDataType = DataItemType.RangeObs;
            }

            if (m_comboYObservation.SelectedItem.ToString() == "Time") m_comboYSubObservation.Items.Add("Time");
        }

        /// <summary>
        /// Each Y sub-observation change starts a separate background read to refresh the Source
        /// combo.
        /// </summary>
        private void m_comboYSubObservation_SelectedValueChanged(object sender, EventArgs e)
        {
            m_StartTime = m_PickerStartTime.Value;
            m_EndTime = m_PickerEndTime.Value;
            SimpleThread.Start(ReadSourceUIDDataFromLoggerThread, true, true, "");
        }

        /// <summary>
        /// Runs on a worker thread. It starts a forward read of the window and blocks until the
        /// callback signals, then, if retrieval completed, passes the distinct source UIDs to the
        /// UI.
        /// </summary>
        private void ReadSourceUIDDataFromLoggerThread(object o)
        {
            lock (m_ReadLock)
            try
            {
                var retrievalMethod = eDataRetrievalMethod.Full;

                var numEngineeringItemsPerMessage = 20;
                // Replaced before Read so the callback appends only this read's records.
                m_DataItemRecords = new List<IDataItem>();
                m_bDataRetrievalComplete = false;

                // Requests all records of m_UIDDataType between m_StartTime and m_EndTime in
                // forward order, 20 per message, delivered to RxProcessLoggerData.
                m_iLogger.Read(m_UIDDataType, null, null, null,
                    new ReadDataLimits(new CommonTime(m_StartTime), new CommonTime(m_EndTime), eDirection.Ascending, 0,
                        1),
                    retrievalMethod,
                    numEngineeringItemsPerMessage, RxProcessLoggerData);

                // Waits at most 300000 ms, which is five minutes. On timeout the event is not
                // reset and the Source combo is left unchanged.
                if (m_DataRetrievalComplete.WaitOne(300000, false))
                {
                    // Reset so the next read waits for its own signal rather than passing straight
                    // through.
                    m_DataRetrievalComplete.Reset();

                    try
                    {
                        if (m_bDataRetrievalComplete)
                        {
                            var sourceuidrecords = new List<BaseUID>();

                            for (var i = 0; i < m_DataItemRecords.Count; i++)
                                sourceuidrecords.Add(m_DataItemRecords[i].SourceUID);

                            // Distinct uses BaseUID's equality, so repeated sources from many
                            // records collapse to one combo entry each.
                            sourceuidrecords = sourceuidrecords.Distinct().ToList();

                            UpdateSourceUIDCombo(sourceuidrecords);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Performs the same bounded, signalled read as ReadSourceUIDDataFromLoggerThread, with the
        /// same five-minute wait and reset. It has no outer handler, so an exception from Read
        /// escapes the thread.
        /// </summary>
        private void ReadWRTUIDDataFromLoggerThread(object o)
        {
            var retrievalMethod = eDataRetrievalMethod.Full;

            var numEngineeringItemsPerMessage = 20;
            m_DataItemRecords = new List<IDataItem>();
            m_bDataRetrievalComplete = false;

            m_iLogger.Read(m_UIDDataType, null, null, null,
                new ReadDataLimits(new CommonTime(m_StartTime), new CommonTime(m_EndTime), eDirection.Ascending, 0,
                    1),
                retrievalMethod,
                numEngineeringItemsPerMessage, RxProcessLoggerData);

            if (m_DataRetrievalComplete.WaitOne(300000, false))
            {
                m_DataRetrievalComplete.Reset();

                try
                {
                    if (m_bDataRetrievalComplete)
                    {
                        var wrtuidrecords = new List<BaseUID>();

                        for (var i = 0; i < m_DataItemRecords.Count; i++)
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Plot path: reads the window the same way and, only after a completed retrieval, hands
        /// the records to PlotObservationData.
        /// </summary>
        private void ReadObservationDataFromLoggerThread(object o)
        {
            lock (m_ReadLock)
            try
            {
                var retrievalMethod = eDataRetrievalMethod.Full;

                var numEngineeringItemsPerMessage = 20;
                m_DataItemRecords = new List<IDataItem>();
                m_bDataRetrievalComplete = false;

                m_iLogger.Read(m_UIDDataType, null, null, null,
                    new ReadDataLimits(new CommonTime(m_StartTime), new CommonTime(m_EndTime), eDirection.Ascending, 0,
                        1),
                    retrievalMethod,
                    numEngineeringItemsPerMessage, RxProcessLoggerData);

                if (m_DataRetrievalComplete.WaitOne(300000, false))
                {
                    m_DataRetrievalComplete.Reset();

                    try
                    {
                        if (m_bDataRetrievalComplete)
                        {
                            PlotObservationData(m_DataItemRecords);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Lets UpdateSourceUIDCombo re-enter itself on the UI thread through Control.Invoke.
        /// </summary>
        private delegate void SourceUIDComboCallback(List<BaseUID> baseuid);

        /// <summary>
        /// Called from a worker, it re-invokes itself synchronously on the UI thread, so the worker
        /// blocks until the combo is filled. On the UI thread it clears the combo, resolves each
        /// UID to a reference frame name, records the name-to-UID mapping and adds the name.
        /// </summary>
        private void UpdateSourceUIDCombo(List<BaseUID> sourceuidrecords)
        {
            if (m_SourceUIDComboBox.InvokeRequired)
            {
                var d = new SourceUIDComboCallback(UpdateSourceUIDCombo);
                Invoke(d, new object[] {sourceuidrecords});
            }
            else
            {
                m_SourceUIDComboBox.Items.Clear();

                foreach (var sourceuid in sourceuidrecords)
                {
                    // The UID's raw value is wrapped as a ReferenceFrameUID so the reference frame
                    // manager can look up the frame and its display name.
                    var sourcename = m_RFM.GetReferenceFrame(new ReferenceFrameUID(sourceuid.Value)).GetName();
                    m_SourceUIDDictionary[sourcename] = sourceuid;

                    m_SourceUIDComboBox.Items.Add(sourcename);

                    // Runs after every add, so the first source ends up selected and each
                    // assignment raises the combo's change event.
                    if (m_SourceUIDComboBox.Items != null) m_SourceUIDComboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Lets PlotObservationData re-enter itself on the UI thread.
        /// </summary>
        private delegate void PlotgGraphCallback(List<IDataItem> idataitem);


        /// <summary>
        /// Marshals to the UI thread if either the plot window or the Source combo needs it. It
        /// then orders the records by ascending TimeStamp, writes the selected source's UID to the
        /// console when its name is known, and shows the plot window modally.
        /// </summary>
        private void PlotObservationData(List<IDataItem> dataitemrecords)
        {
            if (m_PlottedGraphs.InvokeRequired || m_SourceUIDComboBox.InvokeRequired)
            {
                var d = new PlotgGraphCallback(PlotObservationData);
                Invoke(d, new object[] {dataitemrecords});
            }
            else
            {
                dataitemrecords = dataitemrecords.OrderBy(e => e.TimeStamp).ToList();
                // SelectedItem is dereferenced directly, so the Source combo must have a selection
                // when plotting; with none, the exception reaches the worker's handler.
                if (m_SourceUIDDictionary.ContainsKey(m_SourceUIDComboBox.SelectedItem.ToString()))
                    Console.WriteLine(m_SourceUIDDictionary[m_SourceUIDComboBox.SelectedItem.ToString()].ToString());
                // ShowDialog blocks the UI thread until the plot window closes, and the Invoke
                // call from the worker blocks with it.
                m_PlottedGraphs.ShowDialog();

                try
                {
                    // Any exception from disposing the plot window is swallowed so the worker's
                    // Invoke returns normally.
                    m_PlottedGraphs.Dispose();
                }
                catch
                {
                }
                m_PlottedGraphs = new PlottedGraphs();
            }
        }

        /// <summary>
        /// The Plot button starts the observation read on a background thread so the UI stays
        /// responsive during the wait.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            m_StartTime = m_PickerStartTime.Value;
            m_EndTime = m_PickerEndTime.Value;
            SimpleThread.Start(ReadObservationDataFromLoggerThread, true, true, "");
        }

        #region Windows Form Designer generated code

        private IContainer components = null;
        private ComboBox m_comboXObservation;
        private Button button1;
        private DateTimePicker m_PickerStartTime;
        private ComboBox m_comboYObservation;
        private Label label1;
        private Label label2;
        private DateTimePicker m_PickerEndTime;
        private Label label3;
        private ComboBox m_comboXSubObservation;
        private Label label4;
        private ComboBox m_comboYSubObservation;
        private Label label5;
        private ComboBox m_SourceUIDComboBox;
        private Label label6;
        private ComboBox m_WRTUIDComboBox;
        private Label label7;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only when disposing explicitly and the
            // container exists.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and attaches their change handlers. The X observation
        /// combo, X sub-observation combo and their labels start disabled, so only the Y selections
        /// are interactive.
        /// </summary>
        private void InitializeComponent()
        {
            m_comboXObservation = new ComboBox();
            button1 = new Button();
            m_PickerStartTime = new DateTimePicker();
            m_comboYObservation = new ComboBox();
            label1 = new Label();
            label2 = new Label();
            m_PickerEndTime = new DateTimePicker();
            label3 = new Label();
            m_comboXSubObservation = new ComboBox();
            label4 = new Label();
            m_comboYSubObservation = new ComboBox();
            label5 = new Label();
            m_SourceUIDComboBox = new ComboBox();
            label6 = new Label();
            m_WRTUIDComboBox = new ComboBox();
            label7 = new Label();
            SuspendLayout();
            // 
            // m_comboXObservation
            // 
            m_comboXObservation.Enabled = false;
            m_comboXObservation.FormattingEnabled = true;
            m_comboXObservation.Location = new System.Drawing.Point(116, 69);
            m_comboXObservation.Name = "m_comboXObservation";
            m_comboXObservation.Size = new System.Drawing.Size(121, 21);
            m_comboXObservation.TabIndex = 0;
            m_comboXObservation.SelectedValueChanged += m_comboObsPlotX_SelectedValueChanged;
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(511, 106);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 1;
            button1.Text = "Plot";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // m_PickerStartTime
            // 
            m_PickerStartTime.Format = DateTimePickerFormat.Time;
            m_PickerStartTime.Location = new System.Drawing.Point(15, 111);
            m_PickerStartTime.Name = "m_PickerStartTime";
            m_PickerStartTime.Size = new System.Drawing.Size(189, 20);
            m_PickerStartTime.TabIndex = 2;
            // 
            // m_comboYObservation
            // 
            m_comboYObservation.FormattingEnabled = true;
            m_comboYObservation.Location = new System.Drawing.Point(116, 10);
            m_comboYObservation.Name = "m_comboYObservation";
            m_comboYObservation.Size = new System.Drawing.Size(121, 21);
            m_comboYObservation.TabIndex = 0;
            m_comboYObservation.SelectedValueChanged += m_comboObsPlotY_SelectedValueChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Enabled = false;
            label1.Location = new System.Drawing.Point(12, 69);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(98, 13);
            label1.TabIndex = 3;
            label1.Text = "Plot X Observation:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(12, 9);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(98, 13);
            label2.TabIndex = 3;
            label2.Text = "Plot Y Observation:";
            // 
            // m_PickerEndTime
            // 
            m_PickerEndTime.Format = DateTimePickerFormat.Time;
            m_PickerEndTime.Location = new System.Drawing.Point(270, 111);
            m_PickerEndTime.Name = "m_PickerEndTime";
            m_PickerEndTime.Size = new System.Drawing.Size(200, 20);
            m_PickerEndTime.TabIndex = 2;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(223, 116);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(28, 13);
            label3.TabIndex = 3;
            label3.Text = "< - >";
            // 
            // m_comboXSubObservation
            // 
            m_comboXSubObservation.Enabled = false;
            m_comboXSubObservation.FormattingEnabled = true;
            m_comboXSubObservation.Location = new System.Drawing.Point(349, 69);
            m_comboXSubObservation.Name = "m_comboXSubObservation";
            m_comboXSubObservation.Size = new System.Drawing.Size(121, 21);
            m_comboXSubObservation.TabIndex = 0;
            m_comboXSubObservation.SelectedValueChanged += m_comboObsPlotX_SelectedValueChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Enabled = false;
            label4.Location = new System.Drawing.Point(248, 72);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(86, 13);
            label4.TabIndex = 3;
            label4.Text = "Sub Observation";
            // 
            // m_comboYSubObservation
            // 
            m_comboYSubObservation.FormattingEnabled = true;
            m_comboYSubObservation.Location = new System.Drawing.Point(349, 7);
            m_comboYSubObservation.Name = "m_comboYSubObservation";
            m_comboYSubObservation.Size = new System.Drawing.Size(121, 21);
            m_comboYSubObservation.TabIndex = 0;
            m_comboYSubObservation.SelectedValueChanged += m_comboYSubObservation_SelectedValueChanged;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(248, 9);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(86, 13);
            label5.TabIndex = 3;
            label5.Text = "Sub Observation";
            // 
            // m_SourceUIDComboBox
            // 
            m_SourceUIDComboBox.FormattingEnabled = true;
            m_SourceUIDComboBox.Location = new System.Drawing.Point(534, 6);
            m_SourceUIDComboBox.Name = "m_SourceUIDComboBox";
            m_SourceUIDComboBox.Size = new System.Drawing.Size(196, 21);
            m_SourceUIDComboBox.TabIndex = 0;
            m_SourceUIDComboBox.SelectedValueChanged += m_comboObsPlotX_SelectedValueChanged;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(487, 9);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(41, 13);
            label6.TabIndex = 3;
            label6.Text = "Source";
            // 
            // m_WRTUIDComboBox
            // 
            m_WRTUIDComboBox.FormattingEnabled = true;
            m_WRTUIDComboBox.Location = new System.Drawing.Point(790, 6);
            m_WRTUIDComboBox.Name = "m_WRTUIDComboBox";
            m_WRTUIDComboBox.Size = new System.Drawing.Size(196, 21);
            m_WRTUIDComboBox.TabIndex = 0;
            m_WRTUIDComboBox.SelectedValueChanged += m_comboObsPlotX_SelectedValueChanged;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(743, 9);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(39, 13);
            label7.TabIndex = 3;
            label7.Text = "W.R.T";
            // 
            // m_ObservationTimePlotChoiceForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1158, 235);
            Controls.Add(label2);
            Controls.Add(label3);
            Controls.Add(label7);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label1);
            Controls.Add(m_PickerEndTime);
            Controls.Add(m_PickerStartTime);
            Controls.Add(button1);
            Controls.Add(m_WRTUIDComboBox);
            Controls.Add(m_SourceUIDComboBox);
            Controls.Add(m_comboYSubObservation);
            Controls.Add(m_comboYObservation);
            Controls.Add(m_comboXSubObservation);
            Controls.Add(m_comboXObservation);
            Name = "m_ObservationTimePlotChoiceForm";
            Text = "Choose from available observations";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}

/*
 * Lets a user pick a time window and decimation, read each stored data set's range, grid position,
 * attitude, depth, lat-long and validity observations, and show them on ten tabbed plot controls.
 * Initialise must run first to supply the database manager, time provider and starting window.
 * Retrieve clears every plot and hands ReadData to SimpleThread.Start. ReadData reads data sets in
 * parallel, marshals each list to the UI thread through ChartPlot, then publishes points and
 * reapplies the filter. Scale and channel-visibility changes from one plot are copied to the
 * others, and export fires m_DataExportDelegate to reach DataExportHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Ixmebex.IDAT;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.DAT.DatabaseManager;
using System.Management;
using System.IO;
using System.Threading.Tasks;
using Ixmebex.UID;

namespace Ixmebex.DAT.TravelTimePlot
{
    public partial class TravelTimePlotControl : UserControl
    {
        //  Con struct, Class data memebers and data types: class scope .
        private ManualResetEvent m_DataTypeUSBLRangeDataRetrievalCompleteEvent = new ManualResetEvent(false);
        private ManualResetEvent m_DataTypeUSBLVectorDataRetrievalCompleteEvent = new ManualResetEvent(false);
        private ManualResetEvent m_DataTypeGridPositionDataRetrievalCompleteEvent = new ManualResetEvent(false);
        /// <summary>
        /// Query window for every read; set by Initialise, replaced by the picker handlers, and
        /// read by ReadData on worker threads.
        /// </summary>
        private CommonTime m_TimeFrom;
        private CommonTime m_TimeTo;
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Cancel flag: set by the cancel button, cleared by Retrieve, and polled by ReadData
        /// before it starts and before each data set.
        /// </summary>
        private bool m_bCancelThread;
        private List<DataObjectUID> m_ReadThread = new List<DataObjectUID>();
        private DBManager m_DBManager;
        /// <summary>
        /// Scale of the plot that last raised a scale change; null until then, and export does
        /// nothing while it is null. Its start time also builds export's default file name.
        /// </summary>
        private Scale_DateTime m_scale_DateTime;
        private object m_lock = new object();
        [NonSerialized]
        private SuperDelegate m_DataExportDelegate = new SuperDelegate("m_DataExportDelegate");

        public TravelTimePlotControl()
        {
            // Must come before the subscriptions below, since it creates the plot controls.
            InitializeComponent();

            // Index 1 is "Kalman" in the designer's item order, so Kalman starts checked. The
            // filter list reaches the position plots when m_FilterBox_SelectedIndexChanged runs,
            // which ReadData calls after every retrieval.
            m_FilterBox.SetItemChecked(1,true);
            // Eight plots report time-scale changes; the handler copies the new scale to all ten,
            // including the grid position and JxJy plots that are not subscribed here.
            m_SigQualPlotControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);
            m_DepthPlotControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);
            m_PRHPlotControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);
            m_TravelTimeJxJySeriesPlotControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);
            m_QBSumControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);
            m_UTMBeaconGridPositionPlotControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);
            m_LatLongPlotControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);
            m_ObsValidPlotControl.DateTimeScaleChangedEvent += new UIControls.Scale_DateTime.ScaleChangedDelegate(DateTimeScaleChangedEventHandler);

            // Seven plots report channel visibility; the PRH, lat-long and validity plots neither
            // report nor follow it.
            m_SigQualPlotControl.ChannelVisibleChangedEvent += ChannelVisibleChangedHandler;
            m_DepthPlotControl.ChannelVisibleChangedEvent += ChannelVisibleChangedHandler;
            m_JxJyPlotControl.ChannelVisibleChangedEvent += ChannelVisibleChangedHandler;
            m_TravelTimeJxJySeriesPlotControl.ChannelVisibleChangedEvent += ChannelVisibleChangedHandler;
            m_QBSumControl.ChannelVisibleChangedEvent += ChannelVisibleChangedHandler;
            m_UTMBeaconGridPositionPlotControl.ChannelVisibleChangedEvent += ChannelVisibleChangedHandler;
            m_GridPositionPlotControl.ChannelVisibleChangedEvent += ChannelVisibleChangedHandler;

            SubscribeToDataExport(DataExportHandler);

        }

        //--------------------------------------------------------- channel visibility
        private void ChannelVisibleChangedHandler(string sChName, bool bVisible)
        {
            // Every listed plot, including the one that raised the change, gets the same channel
            // name and state, so a channel is shown or hidden everywhere at once.
            m_SigQualPlotControl.ChangeChannelVisible(sChName, bVisible);
            m_DepthPlotControl.ChangeChannelVisible(sChName, bVisible);
            m_JxJyPlotControl.ChangeChannelVisible(sChName, bVisible);
            m_TravelTimeJxJySeriesPlotControl.ChangeChannelVisible(sChName, bVisible);
            m_QBSumControl.ChangeChannelVisible(sChName, bVisible);
            m_UTMBeaconGridPositionPlotControl.ChangeChannelVisible(sChName, bVisible);
            m_GridPositionPlotControl.ChangeChannelVisible(sChName, bVisible);
        }

        // React to datetime scale changed event, so the other controls to be synchronised
        private void DateTimeScaleChangedEventHandler(object sender, UIControls.ScaleChangedEventArgs ea)
        {
            // A sender that is not a Scale_DateTime leaves the field null, which skips the sync
            // and also blocks export until another change arrives.
            m_scale_DateTime = sender as Scale_DateTime;
            if (m_scale_DateTime != null)
            {
                // The source plot gets SetScale too, with the start and span taken from the
                // sender.
                m_SigQualPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_DepthPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_PRHPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_TravelTimeJxJySeriesPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_QBSumControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_UTMBeaconGridPositionPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_LatLongPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_ObsValidPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_GridPositionPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
                m_JxJyPlotControl.SetScale(m_scale_DateTime.StartUnits, m_scale_DateTime.SpanUnits);
            }
        }

        // To avoid interface corruption when updating the status on the opened form.
        private delegate void ChartPlotHandler<T>(List<T> dataItems, Dictionary<string, RefFrameProperties> refFrameUIDs, Action<List<T>, Dictionary<string, RefFrameProperties>> plotDataFunction);
        /// <summary>
        /// Runs a plot action on the UI thread. From a worker thread, Invoke re-enters this method
        /// on the UI thread, where InvokeRequired is false, and blocks the worker until plotting
        /// ends, so the parallel readers never feed the plot controls at the same time.
        /// </summary>
        public void ChartPlot<T>(List<T> dataItems, Dictionary<string, RefFrameProperties> refFrameUIDs, Action<List<T>, Dictionary<string, RefFrameProperties>> plotDataFunction)
        {
            // Make sure he method is called only on the control's main thread. If
            // not, synchronize by using the Control.Invoke method
            if (InvokeRequired == false)
            {
                plotDataFunction.Invoke(dataItems, refFrameUIDs);
            }
            else
            {
                // Sychronize by passing the method to Control.Invoke
                ChartPlotHandler<T> invokerMethod = new ChartPlotHandler<T>(this.ChartPlot);
                Invoke(invokerMethod, new object[] { dataItems, refFrameUIDs, plotDataFunction });
            }
        }

        // A number less than the cores is used just to be sure the system isn't swamped
        private int GetNumberOfCores()
        {
            // Win32_Processor returns one row per physical processor, so cores are summed across
            // rows; two rows of 4 cores give 8, reduced to 7. A single core stays 1.
            int coreCount = 0;
            using (var searcher = new ManagementObjectSearcher("Select * from Win32_Processor"))
            using (var results = searcher.Get())
            foreach (var item in results)
            {
                coreCount += int.Parse(item["NumberOfCores"].ToString());
            }
            if (1 < coreCount)
            {
                coreCount--;
            }
            return coreCount;
        }

        public void ReadData(object o)
        {
            try
            {
                // Always make sure there is something to read
                if ((m_DBManager.RepositoryList == null) || (m_bCancelThread))
                {
                    // Also returns when cancel was pressed before the thread got here; the plots
                    // then stay as Retrieve cleared them.
                    return;
                }

                // Bounds the parallel readers; if the WMI query found no cores, ParallelOptions
                // rejects 0 and the catch below logs the exception.
                int numc = GetNumberOfCores();

                var options = new ParallelOptions { MaxDegreeOfParallelism = numc }; // numc has to be larger than Zero.

                // USBLRange Range
                Parallel.ForEach(m_DBManager.RepositoryList, options, (ird) =>
                {
                    // Polled once per data set, so cancel skips data sets not yet started but lets
                    // one in progress finish all six reads.
                    if (m_bCancelThread)
                    {
                        return;
                    }
                    // Each data set is read by name and version with the same window and
                    // decimation; the decimation control allows 1 to 1000 and is read here from a
                    // worker thread. Data sets run in parallel, so the order in which their lists
                    // reach the plots is not fixed.
                    List<IUSBLRangeObs> usblrangeList = m_DBManager.ReadUSBLRangeObs(ird.Name, ird.Version, (CommonTime)m_TimeFrom, (CommonTime)m_TimeTo, (int)m_DecimationNumericUpDown.Value);
                    // Uid2Name goes to every plot as its reference-frame map; ChartPlot blocks
                    // until the UI thread has plotted this list.
                    ChartPlot<IUSBLRangeObs>(usblrangeList, m_DBManager.Uid2Name, (easl, uids) => { PlotUSBLRange(easl, uids); });

                    // Grid positions feed both position plots through PlotGridPosition.
                    List<IDATGridPositionObs> itemList = m_DBManager.ReadGridPositionObs(ird.Name, ird.Version, (CommonTime)m_TimeFrom, (CommonTime)m_TimeTo, (int)m_DecimationNumericUpDown.Value);
                    ChartPlot<IDATGridPositionObs>(itemList, m_DBManager.Uid2Name, (easl, uids) => { PlotGridPosition(easl, uids); });

                    List<IPitchRollHeadingObs> pitchRollHeadingList = m_DBManager.ReadPRHObs(ird.Name, ird.Version, (CommonTime)m_TimeFrom, (CommonTime)m_TimeTo, (int)m_DecimationNumericUpDown.Value);
                    ChartPlot<IPitchRollHeadingObs>(pitchRollHeadingList, m_DBManager.Uid2Name, (prhl, uids4) => { PlotPRH(prhl, uids4); });

                    // Depth
                    List<IDepthObs> depthObsList = m_DBManager.ReadDepthObs(ird.Name, ird.Version, (CommonTime)m_TimeFrom, (CommonTime)m_TimeTo, (int)m_DecimationNumericUpDown.Value);
                    ChartPlot<IDepthObs>(depthObsList, m_DBManager.Uid2Name, (easl, uids) => { PlotDepth(easl, uids); });

                    // Lat Long
                    List<IGPSLatLongObs> latLongObsList = m_DBManager.ReadLatLongObs(ird.Name, ird.Version, (CommonTime)m_TimeFrom, (CommonTime)m_TimeTo, (int)m_DecimationNumericUpDown.Value);
                    ChartPlot<IGPSLatLongObs>(latLongObsList, m_DBManager.Uid2Name, (easl, uids) => { PlotLatLong(easl, uids); });

                    // ObsValid
                    List<IObsValid> obsValidList = m_DBManager.ReadObsValid(ird.Name, ird.Version, (CommonTime)m_TimeFrom, (CommonTime)m_TimeTo, (int)m_DecimationNumericUpDown.Value);
                    ChartPlot<IObsValid>(obsValidList, m_DBManager.Uid2Name, (easl, uids) => { PlotObsValid(easl, uids); });
                });

                // Parallel.ForEach returns only after every data set is done or skipped, so
                // publishing sees everything received; it also runs after a cancel.
                Invoke((MethodInvoker)delegate
                {
                SuspendLayout();
                m_TravelTimeJxJySeriesPlotControl.PublishPoints(this, null);
                m_GridPositionPlotControl.PublishPoints(this, null);
                m_UTMBeaconGridPositionPlotControl.PublishPoints(this, null);
                m_QBSumControl.PublishPoints(this, null);
                m_JxJyPlotControl.PublishPoints(this, null);
                m_SigQualPlotControl.PublishPoints(this, null);
                m_PRHPlotControl.PublishPoints(this, null);
                m_DepthPlotControl.PublishPoints(this, null);
                m_LatLongPlotControl.PublishPoints(this, null);
                m_ObsValidPlotControl.PublishPoints(this, null);

                // Reapplies the checked solution types to the position plots so new grid data
                // follows the current filter.
                m_FilterBox_SelectedIndexChanged(this, null);

                ResumeLayout();
                });

            }
            catch (Exception exc)
            {
                // Failures from any reader arrive here wrapped by Parallel.ForEach and are logged;
                // the publishing steps above are then skipped.
                WindowsEvent.Log(exc);
            }
        }

        //------------------------------------------------------------------------ USBLRange
        private void PlotUSBLRange(List<IUSBLRangeObs> usblrangeobs, Dictionary<string, RefFrameProperties> uid2rfrm)
        {
            // One argument object carries the range list to four plots: travel time, QB sum, JxJy
            // and signal quality.
            NewUSBLRangeObservationEventArgs e = new NewUSBLRangeObservationEventArgs(usblrangeobs);
            m_TravelTimeJxJySeriesPlotControl.ReceiveNewUSBLRangeObservation(this, e, uid2rfrm);
            m_QBSumControl.ReceiveNewUSBLRangeObservation(this, e, uid2rfrm);
            // Add to Jx, Jy
            m_JxJyPlotControl.ReceiveNewUSBLRangeObservation(this, e, uid2rfrm);
            // Add to SigQual scatter chart
            m_SigQualPlotControl.ReceiveNewUSBLRangeObservation(this, e, uid2rfrm);
        }

        //------------------------------------------------------------------------ PRH
        private void PlotPRH(List<IPitchRollHeadingObs> pitchrollheadingobs, Dictionary<string, RefFrameProperties> uid2rfrm)
        {
            NewPRHObservationEventArgs e = new NewPRHObservationEventArgs(pitchrollheadingobs);
            m_PRHPlotControl.ReceiveNewPRHObservation(this, e, uid2rfrm);
        }

        //------------------------------------------------------------------------ Depth
        private void PlotDepth(List<IDepthObs> depthObs, Dictionary<string, RefFrameProperties> uid2rfrm)
        {
            NewDepthObservationEventArgs e = new NewDepthObservationEventArgs(depthObs);
            m_DepthPlotControl.ReceiveNewDepthObservation(this, e, uid2rfrm);
        }

        //------------------------------------------------------------------------Lat Long
        private void PlotLatLong(List<IGPSLatLongObs> latlongObs, Dictionary<string, RefFrameProperties> uid2rfrm)
        {
            NewGPSLatLongObservationEventArgs e = new NewGPSLatLongObservationEventArgs(latlongObs);
            m_LatLongPlotControl.ReceiveNewLatLongObservation(this, e, uid2rfrm);
        }

        //------------------------------------------------------------------------Obs Valid
        private void PlotObsValid(List<IObsValid> obsValid, Dictionary<string, RefFrameProperties> uid2rfrm)
        {
            NewObsValidEventArgs e = new NewObsValidEventArgs(obsValid);
            m_ObsValidPlotControl.ReceiveNewObsValid(this, e, uid2rfrm);
        }

        //------------------------------------------------------------------------Position
        private void PlotGridPosition(List<IDATGridPositionObs> gridposobs, Dictionary<string, RefFrameProperties> uid2rfrm)
        {
            // Both grid position plots receive the same list; each also gets its filter list from
            // m_FilterBox_SelectedIndexChanged.
            NewGridPositionObservationEventArgs e = new NewGridPositionObservationEventArgs(gridposobs);
            m_GridPositionPlotControl.ReceiveNewGridPositionObservation(this, e, uid2rfrm);
            m_UTMBeaconGridPositionPlotControl.ReceiveNewGridPositionObservation(this, e, uid2rfrm);
        }

        // Clear graphs
        private void ClearGraphs()
        {
            try
            {
                // Clears run in order; an exception from one skips the rest and is logged.
                m_GridPositionPlotControl.ClearGraphs();
                m_TravelTimeJxJySeriesPlotControl.ClearGraphs();
                m_QBSumControl.ClearGraphs();
                m_JxJyPlotControl.ClearGraphs();
                m_UTMBeaconGridPositionPlotControl.ClearGraphs();
                m_PRHPlotControl.ClearGraphs();
                m_DepthPlotControl.ClearGraphs();
                m_SigQualPlotControl.ClearGraphs();
                m_LatLongPlotControl.ClearGraphs();
                m_ObsValidPlotControl.ClearGraphs();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        //--------------------------------------------------------------------------------
        //  Interface public methods: class scope (to be used by external classes).
        //--------------------------------------------------------------------------------

        // Intialise The Plot Control
        public bool Initialise(IDBManager dbmanager, ITimeProvider iTimeC, DateTime timefrom, DateTime timeto)
        {
            bool bOk = false;

            try
            {
                // Every plot control subscribes to the same time provider.
                m_TimeProvider = iTimeC;

                m_TravelTimeJxJySeriesPlotControl.Subscribe(iTimeC);
                m_QBSumControl.Subscribe(iTimeC);
                m_JxJyPlotControl.Subscribe(iTimeC);
                m_GridPositionPlotControl.Subscribe(iTimeC);
                m_UTMBeaconGridPositionPlotControl.Subscribe(iTimeC);
                m_PRHPlotControl.Subscribe(iTimeC);
                m_DepthPlotControl.Subscribe(iTimeC);
                m_SigQualPlotControl.Subscribe(iTimeC);
                m_LatLongPlotControl.Subscribe(iTimeC);
                m_ObsValidPlotControl.Subscribe(iTimeC);

                // Setting the pickers below raises their ValueChanged handlers when the value
                // differs, and those replace these fields with UTC-kind copies of the picker
                // values.
                m_TimeFrom = new CommonTime(timefrom);
                m_TimeTo = new CommonTime(timeto);
                m_DateTimePickerFrom.Value = timefrom;
                m_DateTimePickerTo.Value   = timeto;
                // ReadData needs the concrete DBManager; the as-cast gives null for any other
                // IDBManager.
                m_DBManager = dbmanager as DBManager;
                bOk = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bOk;
        }

        //------------------------------------------------------------------------ Date time pickers
        private void m_DateTimePickerFrom_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // SpecifyKind relabels the picked time as UTC without shifting it, so 10:00 on the
                // picker stays 10:00 in the query.
                DateTime timeFrom = DateTime.SpecifyKind(m_DateTimePickerFrom.Value, DateTimeKind.Utc);
                m_TimeFrom = new CommonTime(timeFrom);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

        }

        private void m_DateTimePickerTo_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                DateTime timeTo = DateTime.SpecifyKind(m_DateTimePickerTo.Value, DateTimeKind.Utc);
                m_TimeTo = new CommonTime(timeTo);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        private void RetrieveDataPB_Click(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so an earlier cancel does not end the new read at once.
                m_bCancelThread = false;

                m_GridPositionPlotControl.ClearGraphs();
                m_TravelTimeJxJySeriesPlotControl.ClearGraphs();
                m_QBSumControl.ClearGraphs();
                m_JxJyPlotControl.ClearGraphs();
                m_UTMBeaconGridPositionPlotControl.ClearGraphs();
                m_PRHPlotControl.ClearGraphs();
                m_DepthPlotControl.ClearGraphs();
                m_SigQualPlotControl.ClearGraphs();
                m_LatLongPlotControl.ClearGraphs();
                m_ObsValidPlotControl.ClearGraphs();
                // Reset after clearing and before any new data is plotted.
                RefFrameProperties.ResetColor();

                // ReadData is handed to SimpleThread.Start; its plotting goes through ChartPlot,
                // which marshals to the UI thread when called from another thread.
                SimpleThread.Start(new ParameterizedThreadStart(ReadData), true, true, "");

                // Export becomes available as soon as a retrieval is started.
                m_ExportDataPB.Enabled = true;
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        //--------------------------------------------------------------------- Data Export
        public void SubscribeToDataExport(BaseSuperDelegate ExportDataDelegate)
        {
            if (ExportDataDelegate != null)
            {
                m_DataExportDelegate.SubscribeTo(ExportDataDelegate, 0);
            }
        }
        public void UnSubscribeToDataExport(BaseSuperDelegate ExportDataDelegate)
        {
            if (ExportDataDelegate != null)
            {
                m_DataExportDelegate.UnSubscribeTo(ExportDataDelegate);
            }
        }
        string m_FileName = string.Empty;
        private void m_ExportData_Click(object sender, EventArgs e)
        {
            // Export needs a known scale start for the default file name.
            if (m_scale_DateTime == null)
            {
                return;
            }

            OpenFileDialog sd = new OpenFileDialog();
            DateTime dt       = m_scale_DateTime.StartUnits;
            // The default name is the scale start as a four-digit year, then two-digit month, day,
            // hour, minute and second, then three-digit milliseconds; 9 h 5 m 3 s 45 ms ends the
            // name with 090503045.
            sd.FileName       = string.Format("{0}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}{6:D3}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond); 
            sd.DefaultExt     = "*.CSV";
            sd.Multiselect    = false;
            sd.Filter         = "CSV Files(*.CSV)|*.CSV|All files (*.*)|*.*";
            sd.FilterIndex    = 0;
            // With existence checks and name validation off, the open dialog accepts a new file
            // name to create.
            sd.CheckFileExists= false;
            sd.ValidateNames  = false;
            sd.Tag            = sd.FileName;

            if (sd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    m_FileName = sd.FileName;

                    // Multiselect is off, so the array holds the one chosen name; DataExportThread
                    // reads it back as JobFile.
                    m_DataExportDelegate.Fire(this,new SelectedJobEventArgs(sd.FileNames));
                }
                catch (Exception ex)
                {
                    // Exceptions reaching here, including those from subscribers, are shown to the
                    // user rather than logged.
                    MessageBox.Show(ex.ToString());
                }
            }

            try
            {
                sd.Dispose();
            }
            catch{}
        }

        // Cancel Retrieval
        private void m_CancelRetrieval_Click(object sender, EventArgs e)
        {
            try
            {
                // Only raises the flag; ReadData acts on it before the next data set.
                m_bCancelThread = true;
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        // Filter
        private void m_FilterBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps each checked caption to its eFilterID; other captions are ignored, and with
            // nothing checked an empty list is sent.
            List<eFilterID> filterList = new List<eFilterID>();
            foreach (object item in m_FilterBox.CheckedItems)
            {
                if (item.Equals("LSQ"))
                {
                    filterList.Add(eFilterID.LeastSquares);
                }
                else if (item.Equals("Kalman"))
                {
                    filterList.Add(eFilterID.Kalman);
                }
                else if (item.Equals("INS"))
                {
                    filterList.Add(eFilterID.INSPassthrough);
                }
                else if (item.Equals("Sprint"))
                {
                    filterList.Add(eFilterID.SprintFilter);
                }
            }
            // Both position plots always get the same list.
            m_UTMBeaconGridPositionPlotControl.ChangeFilterList(filterList);
            m_GridPositionPlotControl.ChangeFilterList(filterList);

        }

        public void DataExportHandler(object sender, IList<EventArgs> eaList)
        {
            // BeginInvoke followed at once by EndInvoke runs DataExportThread on a pool thread
            // while this thread waits, so exports run one at a time in list order, and anything it
            // threw would be rethrown here.
            foreach (EventArgs ea in eaList)
            {
                // DataExportThread restores the default cursor in its finally block.
                Cursor.Current = Cursors.WaitCursor;

                DataExportDelegate dlg_complexSignature = new DataExportDelegate(DataExportThread);
                IAsyncResult cookie = dlg_complexSignature.BeginInvoke(ea, null, null);
                dlg_complexSignature.EndInvoke(cookie);

            }
        }

        private delegate bool DataExportDelegate(EventArgs parameter);
        bool DataExportThread(EventArgs ea)
        {
            bool bOk = false;

            try
            {
                StreamWriter sw = null;
                // The as-cast expects SelectedJobEventArgs; other argument types give null and the
                // resulting exception is logged below.
                string fileName = (ea as SelectedJobEventArgs).JobFile;
                if (fileName != string.Empty)
                {
                    // FileMode.Create makes a new file or truncates an existing one, and
                    // FileShare.ReadWrite lets other readers open it while it is written.
                    sw = new StreamWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                    // Three plots write into one stream in turn, so the file holds travel-time,
                    // grid-position and attitude sections in that order.
                    m_TravelTimeJxJySeriesPlotControl.ExportObs(sw);
                    m_UTMBeaconGridPositionPlotControl.ExportObs(sw);
                    m_PRHPlotControl.ExportObs(sw);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                // Logged with a fixed message and event id; the caller gets no exception.
                WindowsEvent.Log(ex, "[DAT]:[Frm] Unexpected exception thrown when handling data export event.", 51132);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return bOk;
        }

    }
}

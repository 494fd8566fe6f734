/*
 * Runs each export request on its own background thread and keeps a shared, locked list that maps
 * each export's UID to its thread and its stop object. ExportData adds the map entry before
 * starting the worker, and the worker removes it once its exporter signals completion.
 * CancelExport starts a second thread that finds the entry, sets the stop flag and waits up to ten
 * seconds for the worker to signal that it has stopped. It then raises one of two events depending
 * on whether the wait finished in time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

using Ixmebex;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.Helpers;
using Ixmebex.DataExport;
using Ixmebex.UID;

namespace Ixmebex.NLogger.DataExport
{
    public class LoggerDataExport : EverlastingMarshalByRefObject, IExport
    {   
        
        /// <summary>
        /// Logger handed to every CSV exporter this object creates.
        /// </summary>
        private ILogger m_ILogger;

        /// <summary>
        /// Stays null until the setter is used, and while it is null a cancellation raises no
        /// event.
        /// </summary>
        private IAlarmsAndEvents m_AlarmEventMgrs;

        /// <summary>
        /// Shared by the export, cancel and caller threads, so every read and write locks on the
        /// list itself.
        /// </summary>
        [NonSerialized]
        private List<IThreadMap> m_ActiveExports;

        public LoggerDataExport(ILogger iLogger)
        {
            this.m_ILogger = iLogger;
            m_ActiveExports = new List<IThreadMap>();
        }

        public IAlarmsAndEvents LoggerAlarmAndEvents
        {
            set
            {
                m_AlarmEventMgrs = value; 
            }
        }

        /// <summary>
        /// Creates a Thread for the export of logger data and returns that thread's UID.
        /// </summary>
        public virtual DataObjectUID ExportData(object ep)
        {   
            DataObjectUID threadUID = null;

            // Any argument that is not ExportDataParameters starts no thread and makes the method
            // return null.
            ExportDataParameters edp = ep as ExportDataParameters;
            if (edp != null)
            {
                Thread edThread = null;
                ThreadStop edThreadStopObj = null;

                try
                {
                    threadUID = new DataObjectUID();
                    edThreadStopObj = new ThreadStop();

                    // The worker reads the UID and stop object from the parameters, and the map
                    // entry below holds the same stop object, so a cancel and the worker share one
                    // flag.
                    edp.ThreadUID = threadUID;
                    edp.ThreadStopObj = edThreadStopObj;

                    Object GenericArg = (Object)edp;

                    edThread = new Thread(new ParameterizedThreadStart(ExportDataThread));
                    edThread.Name = "ExportDataThread";
                    edThread.IsBackground = true;

                    // create and add thread map for calling ExportData() function                    
                    ThreadMap threadMap = new ThreadMap(threadUID, edThread, edThreadStopObj);                    
                    // The entry is added before Start, so a cancel issued as soon as the UID comes
                    // back can find it, and so can the worker's own removal.
                    lock (m_ActiveExports)
                    {
                        m_ActiveExports.Add(threadMap);
                    }

                    edThread.Start(GenericArg);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[LDE] Unexpected exception thrown when creating export data thread.", 51074);
                }
            }

            return threadUID;
        }

        public virtual void CancelExport(DataObjectUID exportUID)
        {   
            try
            {               
                Object GenericArg = exportUID;
                // The cancel runs on its own thread because it can wait up to ten seconds for the
                // worker to stop, and the caller must not be blocked that long.
                Thread t = new Thread(new ParameterizedThreadStart(CancelExportThread));
                t.Name = "CancelExportThread";
                t.IsBackground = true;
                t.Start(GenericArg);            
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex, "[LOG]:[LDE] Unexpected exception thrown when cancelling data export thread.", 51075);
            }
        }
        
        private void ExportDataThread(Object edpobj)
        {	
            try
            {      
                ExportDataParameters edp = (ExportDataParameters)edpobj;
                ThreadStop edThreadStopObj = (ThreadStop)edp.ThreadStopObj;
                // If a cancel set the flag before the worker ran, no export is done, but the entry
                // is still removed below.
                if (!edThreadStopObj.CancelThread)
                {   
                    IDataExport dataExportObj = null;

                    // Only the CSV type builds an exporter, so any other type skips straight to
                    // removing the entry.
                    if (edp.ExportType == DataExportType.CSV)
                    {   
                        dataExportObj = new CSVDataExport(m_ILogger, edp.DataItemTypes);
                        (dataExportObj as CSVDataExport).IncludeHeader = edp.IncludeHeader;
                        (dataExportObj as CSVDataExport).TimeProvider = edp.TimeProvider;
                        (dataExportObj as CSVDataExport).RFM = edp.RFM;
                    }

                    if (dataExportObj != null)
                    {
                        dataExportObj.TimeOrderedData = edp.TimeOrdered;
                        // The exporter is given a fresh unsignalled event, and the WaitOne below
                        // keeps this thread, and so its map entry, alive until the exporter sets
                        // that event.
                        dataExportObj.CompletionEvent = new ManualResetEvent(false);
                        dataExportObj.ExportData(edp.DataRetrievalLimits.From, edp.DataRetrievalLimits.To, edp.ExportFileName, edp.StatusHandler, edp.CompletionHandler, edThreadStopObj);
                        dataExportObj.CompletionEvent.WaitOne();
                    }
                }

                // This removal also sets the stop event that a waiting cancel is blocked on.
                RemoveFromThreadMapList(edp.ThreadUID);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LDE] Unexpected exception thrown when calling ExportDataThread().", 59076);
            }
        }

        private void CancelExportThread(object obj)
        {
            DataObjectUID threadUID = (DataObjectUID)obj;

            try
            {                
                IThreadMap threadMap = FindThreadMapFromList(threadUID);
                if (threadMap != null)
                {
                    if (threadMap.ThreadObj.IsAlive)
                    {
                        List<string> param = new List<string>();
                        param.Add(threadMap.ThreadObj.Name);

                        // The event is created before the flag is set, so that when the worker
                        // sees the flag and finishes, the removal has an event to set.
                        threadMap.ThreadStopObj.ThreadStoppedEvent = new ManualResetEvent(false);
                        threadMap.ThreadStopObj.CancelThread = true;

                        // The wait is 10000 ms. If the worker removes itself within that time, the
                        // first event id is raised, and if the time runs out, the second is
                        // raised. Both pass the thread's name as their only parameter.
                        if (threadMap.ThreadStopObj.ThreadStoppedEvent.WaitOne(10000, false))
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50032, param);
                            }
                        }
                        else
                        {
                            if (m_AlarmEventMgrs != null)
                            {
                                m_AlarmEventMgrs.RaiseEvent(null, null, null, 50033, param);
                            }
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LDE] Unexpected exception thrown when cancelling data export thread.", 51076);
            }
        }


        /// <summary>
        /// Sets the stop event before the entry leaves the list, because a cancel can only reach
        /// the stop object through the list. An unknown UID does nothing.
        /// </summary>
        public void RemoveFromThreadMapList(DataObjectUID ThreadUID)
        {
            try
            {
                // first try and raise event and mark the thread stop obj as 
                // completed.
                IThreadMap threadMap = FindThreadMapFromList(ThreadUID);
                if (threadMap != null && threadMap.ThreadStopObj != null && threadMap.ThreadStopObj.ThreadStoppedEvent != null)
                {
                    threadMap.ThreadStopObj.ThreadStoppedEvent.Set();
                }

                // remove thread from map list
                if (threadMap != null)
                {
                    try
                    {
                        lock (m_ActiveExports)
                        {
                            m_ActiveExports.Remove(threadMap);
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "[LOG]:[LDE] Unexpected exception thrown when removing export thread from list.", 51077);
                    }        
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LDE] Unexpected exception thrown when removing export thread from list.", 59077);
            }
        }

        /// <summary>
        /// Scans under the lock and returns the first entry whose UID compares equal with ==, or
        /// null when there is none or the scan throws.
        /// </summary>
        private IThreadMap FindThreadMapFromList(DataObjectUID ThreadUID)
        {
            IThreadMap foundThreadMap = null;

            try
            {
                lock (m_ActiveExports)
                {
                    foreach (IThreadMap threadMap in m_ActiveExports)
                    {
                        if (threadMap.ThreadUID == ThreadUID)
                        {   
                            foundThreadMap = threadMap;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LDE] Unexpected exception thrown when calling FindThreadMapFromList().", 59078);
            }

            return foundThreadMap;
        }
       
    }
}

/*
 * Monitor builds one monitor per configured process counter set and one per system-wide counter,
 * then is driven by repeated outside calls to Check. Each Check call reloads the control file,
 * runs every trip check and, on every Nth call, writes a performance log row. Start must succeed
 * first, because m_bStopMonitoring stays true until setup completes and Check returns at once
 * while it is set. Values gathered during one call go into a single list, which is then handed to
 * the CSV file manager. Deleting the control file or calling Stop halts checking and closes the
 * log file; deleting the file also raises ShutdownEvent.
 */
using System.Collections.Generic;
using System.Threading;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    public class Monitor
    {
        /// <summary>
        /// Counts Check calls, including calls that returned early, and decides which calls also
        /// write a log row; Start resets it to zero.
        /// </summary>
        private int m_nTripCheckTickCounter;
        private int m_nTripCheckPeriodSecs;
        private int m_nLogPeriodSecs;

        private bool m_bStopMonitoring;

        /// <summary>
        /// Stays null until the control file first loads; a failed load leaves the previous value
        /// here, so logging always uses the latest snapshot that loaded.
        /// </summary>
        private ResourceMonitorControl m_LastKnownResourceMonitorControl;

        public delegate void ShutdownDelegate();
        public event ShutdownDelegate ShutdownEvent;
        public delegate void TripDelegate(TripInfo pti);
        public event TripDelegate TripEvent;

        private List<ProcessMonitor> m_ProcessMonitorList = new List<ProcessMonitor>();

        private List<NonProcessSpecificMonitor> m_NonProcessSpecificMonitorList = 
            new List<NonProcessSpecificMonitor>();
            
        private CSVFileManager m_CSVFileManager = new CSVFileManager();

        public CSVFileManager CSVFileManager
        {
            get { return m_CSVFileManager; }
        }
        private string m_ResourceMonitorControlFile = string.Empty;
        public Monitor()
        {
        }
        public bool IsStarted {get;set;}
        /// <summary>
        /// Any exception during setup is logged to the Windows event log and gives false; IsStarted
        /// mirrors the returned value.
        /// </summary>
        public bool Start(string productName, 
            string resourceMonitorControlFile,
            ProfileSet profileSet,
            bool bCreateNewPerflogFile)
        {
            m_ResourceMonitorControlFile = resourceMonitorControlFile;

            IsStarted = false;

            try
            {
                // Holds Check inert while the monitor lists and the log file are being set up; the
                // flag is cleared only after all of them succeed.
                m_bStopMonitoring = true;
                m_nTripCheckTickCounter = 0;
                m_nTripCheckPeriodSecs = profileSet.TripCheckPeriodSeconds;
                m_nLogPeriodSecs = profileSet.LogPeriodSeconds;

                foreach (ProcessProfile process in profileSet.ProcessSpecific)
                {
                    // Have to take account of the fact that Visual Studio sometimes decorates the 
                    // process with ".vshost" - so we must try that first if the actual process name return nothing
                    if (System.Diagnostics.Process.GetProcessesByName(process.InstanceName).Length == 0 &&
                        System.Diagnostics.Process.GetProcessesByName(process.InstanceName + ".vshost") .Length != 0)
                    {
                        // Changing the profile in place means ProcessMonitor gets the decorated
                        // name and the ProfileSet keeps it too.
                        process.InstanceName = process.InstanceName + ".vshost";
                    }
                    ProcessMonitor processMonitor = new ProcessMonitor(process, m_nTripCheckPeriodSecs);
                    m_ProcessMonitorList.Add(processMonitor);
                }

                int cores = SystemHelper.GetCpuCoreNumber();
                foreach (NonProcessSpecificProfile process in profileSet.NonProcessSpecific)
                {
                    // A cored profile is expanded into one monitor per CPU core, each with its own
                    // copied profile, the core index appended to its name and a sort order
                    // counting up from the original. Example: instance "X" with SortOrder 10 on 4
                    // cores gives X0..X3 with sort orders 10..13, and the source profile is left
                    // holding 13.
                    if (process.Profile.Cored)
                    {
                        int SortOrder = process.Profile.SortOrder;
                        for (int i = 0; i < cores; ++i)
                        {
                        
                            process.Profile.SortOrder = SortOrder++;
                        
                            string instancename = process.InstanceName; // taks copy
                            // Line breaks and outer spaces are removed so that the core index
                            // follows the name text directly.
                            instancename = instancename.Replace("\r\n", "");
                            instancename = instancename.TrimStart(new char[] {' '}).TrimEnd(new char[] {' '});
                        
                            NonProcessSpecificMonitor nonProcessMonitor = new NonProcessSpecificMonitor(
                                new NonProcessSpecificProfile(string.Format("{0}{1}", instancename, i) , process), m_nTripCheckPeriodSecs);
                            m_NonProcessSpecificMonitorList.Add(nonProcessMonitor);
                        }
                    }
                    else
                    {
                        NonProcessSpecificMonitor nonProcessMonitor = new NonProcessSpecificMonitor(process, m_nTripCheckPeriodSecs);
                        m_NonProcessSpecificMonitorList.Add(nonProcessMonitor);
                    }
                }
                // The header is built only after every monitor exists, so each counter's columns
                // are present before the CSV file is initialised.
                List<CounterValue> counterValueList = GetHeaderItems();
                m_CSVFileManager.Initialize(productName, counterValueList, bCreateNewPerflogFile);

                m_bStopMonitoring = false;

                IsStarted = true;
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException, "_SN_ResourceMonitor: Monitor.Start() failed");
                IsStarted = false;
            }

            return IsStarted;
        }
        public void Stop()
        {        
            m_bStopMonitoring = true;
            m_CSVFileManager.Close();
        }

        /// <summary>
        /// Each monitor appends its own header entries to one list. If an exception is thrown, the
        /// entries added so far are still returned, unsorted if the failure came before the sort.
        /// </summary>
        private List<CounterValue> GetHeaderItems()
        {
            List<CounterValue> headerItemsList = new List<CounterValue>();

            try
            {
                foreach (ProcessMonitor pm in m_ProcessMonitorList)
                {
                    pm.UpdateHeader(headerItemsList);
                }
                foreach (NonProcessSpecificMonitor npsm in m_NonProcessSpecificMonitorList)
                {
                    npsm.UpdateHeader(headerItemsList);
                }

                headerItemsList.Sort(new CounterValueComparer());
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException, "_SN_ResourceMonitor: Monitor.GetHeaderItems() failed");
            }

            return headerItemsList;
        }

        /// <summary>
        /// Every monitor's Check is called on each pass, but only the first trip found raises
        /// TripEvent. Process monitors run first, so a process trip wins over a system-wide one.
        /// The method returns true whenever a trip was found, even if no handler is attached.
        /// </summary>
        private bool CheckResourceTrips(List<CounterValue> counterValueList)
        {
            bool bTripIssued = false;

            foreach (ProcessMonitor processMonitor in m_ProcessMonitorList)
            {
                TripInfo tripInfo = processMonitor.Check(counterValueList);
                if (tripInfo != null)
                {
                    if (bTripIssued == false)
                    {
                        bTripIssued = true;
                        
                        if (TripEvent != null)
                        {                            
                            tripInfo.IsProcessProfile = true;
                            TripEvent(tripInfo);
                        }
                    }
                }
            }

            foreach (NonProcessSpecificMonitor nonProcessSpecificMonitor in m_NonProcessSpecificMonitorList)
            {
                TripInfo tripInfo = nonProcessSpecificMonitor.Check(counterValueList);
                if (tripInfo != null)
                {
                    if (bTripIssued == false)
                    {
                        bTripIssued = true;

                        if (TripEvent != null)
                        {
                            tripInfo.IsProcessProfile = false;
                            TripEvent(tripInfo);
                        }
                    }
                }
            }

            return bTripIssued;
        }

        /// <summary>
        /// A missing file means shutdown. A file that exists but fails to load, because it is
        /// locked by a writer or cannot be parsed, keeps the previous snapshot.
        /// </summary>
        private void CheckResourceMonitorControlFile()
        {
            if (System.IO.File.Exists(m_ResourceMonitorControlFile))
            {
                ResourceMonitorControl rmc = ResourceMonitorControl.Load(m_ResourceMonitorControlFile);
                if (rmc != null)
                {
                    m_LastKnownResourceMonitorControl = rmc;
                }
            }
            else
            {
                // If the file has been deleted, close down, and exit
                m_bStopMonitoring = true;
                m_CSVFileManager.Close();
                if (ShutdownEvent != null)
                {
                    ShutdownEvent();
                }
            }
        }

        /// <summary>
        /// Exceptions are logged, not thrown. A stop flag set by the control-file check takes
        /// effect on the next call, so the rest of this call still runs.
        /// </summary>
        public void Check()
        {
            try
            {
                if (m_bStopMonitoring)
                {
                    return;
                }

                CheckResourceMonitorControlFile();

                List<CounterValue> counterValueList = new List<CounterValue>();

                CheckResourceTrips(counterValueList);
                
                // Gives the number of check calls per log write, rounded. Example: a 60 s log
                // period over a 5 s check period gives 12, so rows are written on counts 0, 12, 24
                // and so on. A log period under half the check period rounds to 0, and then no row
                // is written.
                int nPeriodMultiple = (int)System.Math.Round((double)m_nLogPeriodSecs / m_nTripCheckPeriodSecs);

                if ( (nPeriodMultiple > 0) && ((m_nTripCheckTickCounter % nPeriodMultiple )== 0) )
                {
                    m_CSVFileManager.LogCounterValues(m_LastKnownResourceMonitorControl, counterValueList);
                }
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException, "_SN_ResourceMonitor: Monitor.m_SystemMonitorTimer_Elapsed() exception");
            }
            finally
            {
                // The increment sits in finally so the count advances even when the call returned
                // early or threw.
                m_nTripCheckTickCounter++;
            }
        }

    }
}

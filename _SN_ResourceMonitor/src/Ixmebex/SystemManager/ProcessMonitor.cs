/*
 * Holds one CounterMonitor per counter profile set up for a process instance, all sharing that
 * instance name and check period. Check asks every counter in turn and reports only the first
 * trip, in profile order. UpdateHeader lets each counter add its columns to the shared header
 * list.
 */
using System.Collections.Generic;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{	
	public class ProcessMonitor			
	{
	    private List<CounterMonitor> m_CountersOfInterest = new List<CounterMonitor>();
	    private string m_InstanceName = string.Empty;
    
		public ProcessMonitor(ProcessProfile pp, int checkPeriodSecs)
		{            
            this.m_InstanceName = pp.InstanceName;
            foreach (CounterProfile p1 in pp.Profiles)
            {
                this.m_CountersOfInterest.Add(new CounterMonitor(this.m_InstanceName, p1, checkPeriodSecs));
            }
		}

        /// <summary>
        /// Every counter is still checked after a trip is found. If any counter throws, the
        /// remaining counters are skipped and null is returned, even if an earlier counter had
        /// tripped.
        /// </summary>
        public TripInfo Check(List<CounterValue> valueList)
        {
            TripInfo tripInfo = null;
            
            try
            {
                foreach (CounterMonitor monitor in this.m_CountersOfInterest)
                {
                    TripInfo ti = monitor.Check(valueList);
                    if ((tripInfo == null) && (ti != null))
                    {
                        tripInfo = ti;
                    }
                }
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException,
                    "_SN_ResourceMonitor: NonProcessSpecificMonitor.CheckProcess() exception");

                tripInfo = null;
            }

            return tripInfo;
        }

        /// <summary>
        /// An exception stops later counters from adding header entries, but entries already added
        /// remain in the list.
        /// </summary>
        public void UpdateHeader(List<CounterValue> headerList)
        {
            try
            {
                foreach (CounterMonitor monitor in this.m_CountersOfInterest)
                {
                    monitor.UpdateHeader(headerList);
                }
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException,
                    "_SN_ResourceMonitor: NonProcessSpecificMonitor.UpdateHeader() exception");
            }
        }

        /// <summary>
        /// This has no try block, so an exception skips the remaining counters and reaches the
        /// caller.
        /// </summary>
        public void SetHoldOff()
        {
            foreach (CounterMonitor monitor in this.m_CountersOfInterest)
            {
                monitor.SetHoldOff();
            }
        }
	}

}

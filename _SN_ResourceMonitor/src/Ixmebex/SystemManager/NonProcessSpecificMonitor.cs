/*
 * Wraps a single system-wide counter in a CounterMonitor and passes trip checks, header updates
 * and hold-off requests on to it. Exceptions from Check and UpdateHeader are logged to the Windows
 * event log; for Check they turn into a null trip, so one failing counter does not break the
 * caller's loop.
 */
using System.Collections.Generic;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{	
    public class NonProcessSpecificMonitor
	{
        private CounterMonitor m_CounterOfInterest;
        private string m_InstanceName = string.Empty;

		public NonProcessSpecificMonitor(NonProcessSpecificProfile pp, int checkPeriodSecs)
		{            
            this.m_InstanceName = pp.InstanceName;
            this.m_CounterOfInterest = new CounterMonitor(this.m_InstanceName, 
                pp.Profile, checkPeriodSecs);
		}

        /// <summary>
        /// Returns the CounterMonitor's trip, or null when there is no trip or when checking threw.
        /// </summary>
        public TripInfo Check(List<CounterValue> valueList)
        {
            TripInfo tripInfo = null;
            
            try
            {
                TripInfo ti = m_CounterOfInterest.Check(valueList);
                if ((tripInfo == null) && (ti != null))
                {
                    tripInfo = ti;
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

        public void UpdateHeader(List<CounterValue> headerList)
        {
            try
            {
                m_CounterOfInterest.UpdateHeader(headerList);
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException,
                    "_SN_ResourceMonitor: NonProcessSpecificMonitor.UpdateHeader() exception");
            }
        }

        /// <summary>
        /// Unlike Check and UpdateHeader, this has no try block, so exceptions reach the caller.
        /// </summary>
        public void SetHoldOff()
        {
            m_CounterOfInterest.SetHoldOff();
        }
	}
}

/*
 * Holds the XML-serializable settings for one process: its instance name and the counter profiles
 * to watch, each of which becomes a CounterMonitor in ProcessMonitor.
 */
using System.Collections.Generic;

namespace Ixmebex.SystemManager
{
    [System.Serializable]
    public class ProcessProfile
    {
        /// <summary>
        /// Monitor.Start may append ".vshost" to this in place.
        /// </summary>
        public string InstanceName;
        public List<CounterProfile> Profiles = new List<CounterProfile>();

        public ProcessProfile()
        {
        }
        public ProcessProfile(string instanceName)
        {
            InstanceName = instanceName;
        }
    }
}

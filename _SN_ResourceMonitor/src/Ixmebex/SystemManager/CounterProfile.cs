/*
 * Describes one performance counter by category and counter name, with its sort order, warning and
 * severe threshold sets, trip direction, hold-off time and whether it is expanded per CPU core.
 * Public fields and a parameterless constructor let XmlSerializer read and write it. ToString
 * gives the multi-line text that TripInfo.ToString embeds.
 */
using System;

namespace Ixmebex.SystemManager
{
    [System.Serializable]
    public class CounterProfile
    {
        public string CategoryName = string.Empty;
        public string CounterName = string.Empty;
        /// <summary>
        /// For cored profiles, Monitor.Start raises this by one for each per-core copy.
        /// </summary>
        public int SortOrder;
        public FixedTripParameters Warning = new FixedTripParameters();
        public FixedTripParameters Severe = new FixedTripParameters();
        public TripDirection TripDirection;
        /// <summary>
        /// The hold-off defaults to 60 seconds.
        /// </summary>
        public int TripHoldOffSecs = 60;
        /// <summary>
        /// When true, Monitor.Start creates one monitor per CPU core from this profile.
        /// </summary>
        public bool Cored;

        public CounterProfile()
        {
        }
        public CounterProfile(string categoryName,
            string counterName, int sortOrder)
        {        
            this.CategoryName = categoryName;
            this.CounterName = counterName;
            this.SortOrder = sortOrder;
        }
        /// <summary>
        /// Copies Warning and Severe into new objects, so changing the copy's thresholds leaves o
        /// unchanged.
        /// </summary>
        public CounterProfile(CounterProfile o)
        {
            CategoryName = o.CategoryName;
            CounterName = o.CounterName;
            SortOrder = o.SortOrder;
            this.TripDirection = o.TripDirection;
            this.Warning = new FixedTripParameters(o.Warning);
            this.Severe = new FixedTripParameters(o.Severe);
            this.TripHoldOffSecs = o.TripHoldOffSecs;
        }

        public override string ToString()
        {
            string s = string.Empty;
            s += "Category     = " +  CategoryName.ToString() + " \r\n";
            s += "Counter      = " + CounterName.ToString() + " \r\n\r\n";
            s += "Trip Thresholds \r\n\r\n";
            s += "   Trip Direction = " + this.TripDirection.ToString() + " \r\n\r\n";
            s += "   Warning Threshold \r\n";
            s += this.Warning.ToString();
            s += "\r\n";
            s += "   Severe Threshold \r\n";
            s += this.Severe.ToString();
            return s;
        }
    }
}

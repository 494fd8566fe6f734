/*
 * Carries one trip to TripEvent handlers: the instance that tripped, its counter profile, the
 * reason, the measured value and whether the trip came from a process monitor. The parameterless
 * constructor and settable properties allow the class to be serialized.
 */
using System;

namespace Ixmebex.SystemManager
{
    [Serializable]
    public class TripInfo
    {
        public TripInfo()
        {
        }
        public TripInfo(string instanceName, CounterProfile profile, 
            double value, CounterTripReason reason)
        {
            InstanceName = instanceName; ;
            Profile = profile;
            Reason = reason;
            
            ActualValue = value;            
        }

        public string InstanceName {get;set;}
        public CounterProfile Profile {get;set;}
        public CounterTripReason Reason {get;set;}
        public double ActualValue { get; set; }
        /// <summary>
        /// Monitor sets this just before raising TripEvent; the constructor leaves it false.
        /// </summary>
        public bool IsProcessProfile { get; set; }

        public override string ToString()
        {
            string s = string.Empty;

            s += "InstanceName  = " + this.InstanceName + "\r\n"; 
            s += "Reason       = " + Reason.ToString() + "\r\n";
            // F0 rounds to a whole number, for example 87.6 prints as 88.
            s += "ActualValue  = " + ActualValue.ToString("F0") + "\r\n";
            s += this.Profile.ToString();
            s += "\r\n\r\n";

            return s;
        }

    }
}

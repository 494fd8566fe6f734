/*
 * Carries one counter's identity and latest reading, with a parameterless constructor and settable
 * properties for XML serialization, and orders such entries for logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.SystemManager
{
    //Contains the name information for a counter, plus an actual value read from the counter
    [Serializable]
    public class CounterValue
    {
        //Parameterless constructor required for XML serialization.
        public CounterValue() { }

        public CounterValue(int so, string inst, string cat, string counter)
        {
            SortOrder = so;
            InstanceName = inst;
            CategoryName = cat;
            CounterName = counter;
        }

        public double Value 
        {
            get;
            set; 
        }
        public string CounterName 
        {
            get; 
            set; 
        }
        public string CategoryName 
        {
            get; 
            set; 
        }
        public string InstanceName 
        {
            get;
            set;
        }

        public int SortOrder
        {
            get;
            set;
        }

        public override string ToString()
        {
            // F0 rounds the value to a whole number.
            string retVal = SortOrder.ToString() + " " + InstanceName + " " + CategoryName + " " + CounterName + " " + Value.ToString("F0");
            return retVal;
        }
    }

    public class CounterValueComparer : IComparer<CounterValue>
    {
        public int Compare(CounterValue x, CounterValue y)
        {
            // Null sorts before any entry. Other entries sort by SortOrder, then by InstanceName
            // using culture-aware string comparison, so entries with equal SortOrder are ordered
            // by instance.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                    return 1;

                int SortOrder = x.SortOrder.CompareTo(y.SortOrder);
                if(SortOrder == 0)
                    SortOrder = x.InstanceName.CompareTo(y.InstanceName);

                return SortOrder;
            }
        }        
    }
}

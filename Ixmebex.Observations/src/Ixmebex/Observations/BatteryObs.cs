/*
 * Carries one battery reading, a voltage and a count, each paired with a flag saying whether it
 * holds a real value. The record renders as readable text, a CSV header or a CSV row. Both
 * constructors start the record empty, with zero values and both flags false, so only the
 * identifiers and timestamp differ between them.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    [Serializable]
    public class BatteryObs : DataItem, IBatteryObs
    {
        public BatteryObs()
            : base(new BatteryObsUID())
        {
            // Starting both flags false marks the zero voltage and zero count as not measured
            // until a caller sets a value and its flag.
            Voltage = 0.0;
            Count = 0;
            VoltageValid = false;
            CountValid = false;
        }

        public BatteryObs(BatteryObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            Voltage = 0.0;
            Count = 0;
            VoltageValid = false;
            CountValid = false;
        }

        public double Voltage { get; set; }
        public int Count { get; set; }
        public bool VoltageValid { get; set; }
        public bool CountValid { get; set; }

        public override string ToString(CommonTime commonTime)
        {
            return String.Format("Battery(Voltage={0}, Count={1}, VoltageValid={2} CountValid={3} DataItem={4})",
                Voltage, Count, VoltageValid, CountValid, base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string retVal = "";
            if (type == "csvheader")
            {
                retVal = String.Format("BatteryObs,{0},Voltage,Count,VoltageValid,CountValid", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                // Row columns follow the header order: the base columns, then Voltage, Count and
                // the two flags, which String.Format writes as True or False.
                retVal = String.Format("BatteryObs,{0},{1},{2},{3},{4}",
                    base.ToString("csv", commonTime), Voltage, Count, VoltageValid, CountValid);
            }
            else
            {
                // Any type string other than "csvheader" or "csv" gives the readable form; the
                // comparison is exact and case-sensitive.
                retVal = ToString(commonTime);
            }
            return retVal;
        }

    }
}

/*
 * Wraps a collection of water current sensor data in a DataItem record. It renders the record as
 * readable text or CSV and takes the collection's part from the collection's own ToString
 * overloads. The base record's text always comes before the collection's.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    public enum InterpolationType { Unknown, Linear, Cubic };

    [Serializable]
    public class WaterCurrentObs : DataItem, IWaterCurrentObs
    {
        /// <summary>
        /// Starting with an empty collection lets ToString run before any data is added; the setter
        /// accepts any value, and a null collection would make every ToString call throw.
        /// </summary>
        private WaterCurrentSensorDataCollection m_WaterCurrentCollection = new WaterCurrentSensorDataCollection();

        public WaterCurrentSensorDataCollection WaterCurrentSensorDataCollection
        {
            get
            {
                return m_WaterCurrentCollection;
            }
            set
            {
                m_WaterCurrentCollection = value;
            }
        }

        public WaterCurrentObs()
            : base(new WaterCurrentObsUID())
        {
        }

        public WaterCurrentObs(WaterCurrentObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp) :
            base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
        }

        public override string ToString(CommonTime commonTime)
        {
            return String.Format("WaterCurrentObs({0}, DataItem={1})", WaterCurrentSensorDataCollection.ToString(), base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string retVal = "";
            if (type == "csvheader")
            {
                // The header and the row both take the collection's columns in the matching mode,
                // so the header labels and the row values come from the same source.
                retVal = String.Format("WaterCurrentObs,{0},{1}", base.ToString("csvheader", commonTime), WaterCurrentSensorDataCollection.ToString("csvheader"));
            }
            else if (type == "csv")
            {
                retVal = String.Format("WaterCurrentObs,{0},{1}", base.ToString("csv", commonTime), WaterCurrentSensorDataCollection.ToString("csv"));
            }
            else
            {
                // Any other type string, compared exactly and case-sensitively, gives the readable
                // form.
                retVal = ToString(commonTime);
            }
            return retVal;
        }
    }
}

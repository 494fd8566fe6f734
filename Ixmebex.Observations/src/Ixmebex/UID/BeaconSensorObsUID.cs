/*
 * Identifies one beacon sensor observation. It is an ObservationUID of its own type, so a beacon sensor
 * observation's UID can be told from other observations' UIDs. A new one takes a fresh value; one
 * rebuilt from the logger keeps the stored value.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class BeaconSensorObsUID : ObservationUID
    {
        public BeaconSensorObsUID() : base()
        {
        }

        public BeaconSensorObsUID(Int64 value) : base(value)
        {
        }
    }
}

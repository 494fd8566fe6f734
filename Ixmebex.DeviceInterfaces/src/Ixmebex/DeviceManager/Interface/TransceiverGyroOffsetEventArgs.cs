/*
 * A property update saying that a transceiver reported new gyro (attitude sensor) to USBL
 * mounting offsets: pitch, roll and heading as read from the unit.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class TransceiverGyroOffsetEventArgs : DevicePropertyUpdateEventArgs
    {
        private readonly PitchRollHeading m_Offsets;

        public TransceiverGyroOffsetEventArgs(DeviceUID updatedDeviceUID, PitchRollHeading offsets)
            : base(updatedDeviceUID)
        {
            m_Offsets = offsets;
        }

        public double Pitch
        {
            get { return m_Offsets.Pitch; }
        }

        public double Roll
        {
            get { return m_Offsets.Roll; }
        }

        public double Heading
        {
            get { return m_Offsets.Heading; }
        }
    }
}

/*
 * A transmit pulse that adds a transmit power level to the timing, channel, cycle and instrument
 * data held by the Pulse base. TransceiverTimeline pads it by the reverberation delay and applies
 * a shared-channel rule when checking for clashes.
 */
using System;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.TransceiverInterface;
namespace Ixmebex.Scheduler
{
    [Serializable()]
    public class TxPulse : Pulse
    {
        private Range_Power m_ePowerLevel;
        public TxPulse(
        PCInstrumentTime pStartTime,
        TimeSpan pDuration,
        IChannel pChannel,
        DataObjectUID pCycleUID,
        DeviceUID oInstrument, Range_Power eTxPower)
        : 
        base(pStartTime, pDuration, pChannel, pCycleUID, oInstrument)
        {
            m_ePowerLevel = eTxPower;
        }

        public Range_Power Power { get { return m_ePowerLevel; } }

    }
}

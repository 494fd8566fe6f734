/*
 * Abstract serializable base for transmit and receive pulses. It adds a channel, the owning
 * cycle's UID and the instrument's UID to an AcousticEvent's start time and duration.
 */
using System;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Base class for transmit and receive pulses.  Contains information on which channel the pulse will occur on and the UID
    /// of the schedule the pulse was generated for.
    /// </summary>
    [Serializable]
    public abstract class Pulse : AcousticEvent
    {
        /// <summary>
        /// Constructor.  Loads the supplied start time, end time and channel.
        /// </summary>
        /// <param name="pStartTime"></param>
        /// <param name="pDuration"></param>
        /// <param name="pChannel"></param>
        /// <param name="pCycleUID"></param>
        protected Pulse(PCInstrumentTime pStartTime, TimeSpan pDuration, IChannel pChannel, DataObjectUID pCycleUID, DeviceUID oInstrument)
            : base(pStartTime, pDuration)
        {
            // Values are stored exactly as given, with no null checks, so Channel and
            // InstrumentUID return what the constructor received.
            m_pChannel			= pChannel;
            m_pAcousticCycleUID = pCycleUID;
            m_oInstrument       = oInstrument;
        }

        /// <summary>
        /// Set only in the constructor; the properties expose getters only.
        /// </summary>
        IChannel m_pChannel;
        DataObjectUID m_pAcousticCycleUID;

        DeviceUID m_oInstrument;       

        /// <summary>
        /// Read-only.  Gets the channel of the acoustic pulse.
        /// </summary>
        public IChannel Channel
        {
            get { return m_pChannel; }
        }

        public DeviceUID InstrumentUID
        {
            get
            {
                return m_oInstrument;
            }
        }
    }
}

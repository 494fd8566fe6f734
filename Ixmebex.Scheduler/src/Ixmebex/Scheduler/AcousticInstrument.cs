/*
 * Keeps the pulse setup of one instrument, identified by its device UID. It holds transmit pulses,
 * at most one per channel, with the highest power level winning a clash. Receive pulses are simply
 * appended. It also holds a lock flag and a travel-time correction. Whether the instrument counts
 * as a transmitter is worked out from the transmit list alone, so it changes whenever that list
 * changes, including through the exposed list.
 */
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Ixmebex.Scheduler
{
    public class AcousticInstrument
    {
        private DeviceUID m_InstrumentUID;
        /// <summary>
        /// Only stored and returned by Locked; nothing in this class acts on it.
        /// </summary>
        private bool m_bIsLocked = false;
        private List<IReceivePulse> m_DMRXPulseList = new List<IReceivePulse>();
        private List<ITransmitPulse> m_DMTXPulseList = new List<ITransmitPulse>();

        /// <summary>
        /// Starts at zero, so no correction applies until one is set.
        /// </summary>
        private TimeSpan m_TTCorrection = TimeSpan.FromMilliseconds(0);
        public AcousticInstrument(DeviceUID pDeviceUID)
        {
            m_InstrumentUID = pDeviceUID;
        }

        /// <summary>
        /// Query a TCVR to see if it has the lock.
        /// </summary>
        public bool Locked
        {
            get { return m_bIsLocked; }
            set { m_bIsLocked = value; }
        }

        /// <summary>
        /// Add a list of TX pulses to the instrument; write over any 
        /// TX pulse that has the same channel but a lower power.
        /// </summary>
        /// <param name="DMTXPulseList">A list of TX pulses</param>
        public void AddTxPulses(List<ITransmitPulse> DMTXPulseList)
        {
            // Each incoming pulse is compared with the list as it stands, including pulses added
            // earlier in this same call, so duplicate channels within the input are merged too. A
            // null argument throws at the foreach.
            foreach (ITransmitPulse pulseToUse in DMTXPulseList)
            {
                bool bChannelInUse = false;
                foreach (ITransmitPulse existingPulse in m_DMTXPulseList)
                {
                    if (existingPulse.Channel == pulseToUse.Channel)
                    {
                        bChannelInUse = true;
                    }
                }
                if (bChannelInUse)
                {
                    ITransmitPulse existingpulse = m_DMTXPulseList?.FirstOrDefault(t => t.Channel == pulseToUse.Channel);
                    ITransmitPulse pulse = pulseToUse;
                    if (existingpulse != null)
                    {
                        // The test is strictly greater. For example, a channel 3 pulse held at
                        // power 2 is replaced by a channel 3 pulse at power 5, but one at power 2
                        // or lower is dropped. The replacement goes to the end of the list, so
                        // list order does not follow channel.
                        if (pulse.PowerLevel > existingpulse.PowerLevel)
                        {
                            var DubNUll = m_DMTXPulseList.Remove(existingpulse);
                            m_DMTXPulseList.Add(pulse);
                        }
                    }
                }
                if (!bChannelInUse)
                {
                    m_DMTXPulseList.Add(pulseToUse);
                }
            }
        }

        /// <summary>
        /// Add a list of RX pulses to the instrument; duplicate pulses are kept.
        /// </summary>
        /// <param name="DMRXPulseList">List of Rx pulses</param>
        public void AddRxPulses(List<IReceivePulse> DMRXPulseList)
        {
            // No merging: the same pulse passed twice appears twice.
            m_DMRXPulseList.AddRange(DMRXPulseList);
        }

        /// <summary>
        /// Return the list of TX pulses.
        /// </summary>
        public List<ITransmitPulse> TXPulseList
        {
            // Returns the live list, so callers that add or remove pulses change this instrument's
            // state, including IsTransmitter.
            get { return this.m_DMTXPulseList; }
        }

        /// <summary>
        /// Return the list of RX pulses.
        /// </summary>
        public List<IReceivePulse> RXPulseList
        {
            get { return this.m_DMRXPulseList; }
        }

        /// <summary>
        /// Return the Device UID.
        /// </summary>
        public DeviceUID InstrumentUID
        {
            get { return this.m_InstrumentUID; }
        }

        /// <summary>
        /// Calibration for TT correction time - to be applied to raw R2T before logging.
        /// </summary>
        public TimeSpan TTCorrection
        {
            get
            {
                return m_TTCorrection;
            }
            set
            {
                m_TTCorrection = value;
            }
        }

        /// <summary>
        /// Returns a value indicating whether or not this instrument is a transmitter.
        /// </summary>
        public bool IsTransmitter
        {
            get
            {
                bool bIsTransmitter = false;
                // Computed from the transmit list on every call rather than stored.
                if (m_DMTXPulseList.Count >= 1)
                {
                    bIsTransmitter = true;
                }
                return bIsTransmitter;
            }
        }
    }
}

/*
 * Writes one instrument's receive and transmit pulse lists to a transceiver through the system
 * interface, or clears either side by sending an empty list. Every write carries the event and
 * thread numbers given at construction. Results are reported through the two public flags: any
 * rejected write sets m_bProgrammingFailure, and any accepted non-empty write sets
 * m_bDoneSomething. Exceptions are logged and swallowed, and both flags stay as they were.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Time;

namespace Ixmebex.Scheduler
{
    public class TransceiverProgrammer
    {
        ISystemInterface _iSystem;
        AcousticInstrument _transceiverInst;
        int _nEventID;
        int _nThreadID;
        public bool m_bDoneSomething = false; // something was necessary in Scheduling.
        public bool m_bProgrammingFailure = false; // something went wrong in Scheduling.

        DeviceUID _tcvrUID;
        /// <summary>
        /// Records which kind of programming this object was created for; nothing in this class
        /// reads it to choose between the methods.
        /// </summary>
        ProgrammerStatus _eProgrammerStatus;

        public TransceiverProgrammer( ISystemInterface ISystem,
                                      AcousticInstrument pInst, 
                                      DeviceUID TcvrUID, 
                                      int nEventNumber, 
                                      int nThreadNumber,
                                      ProgrammerStatus eprogrammerStatus)
        {
            _iSystem = ISystem;
            _transceiverInst = pInst;
            _tcvrUID = TcvrUID;
            _nEventID = nEventNumber;
            _nThreadID = nThreadNumber;
            _eProgrammerStatus = eprogrammerStatus;

        }

        // Tx, Rx, or Tx and Rx programming
        public ProgrammerStatus Status { get { return _eProgrammerStatus; } }

        // Clear the TCVR programming
        public void NullReceiver()
        {
            try
            {
                // An empty receive list is how the device's receive programming is cleared. A
                // false return sets the failure flag but never sets m_bDoneSomething.
                List<IReceivePulse> nullRX = new List<IReceivePulse>();
                if (false == _iSystem.AddRxPulsesToDevice(_tcvrUID, nullRX, _nEventID, _nThreadID))
                {
                    m_bProgrammingFailure = true;
                }

            }
            catch (Exception ex) { WindowsEvent.Log(ex); }
        }

        // Clear the TCVR programming
        public void NullTransmitter()
        {
            try
            {
                // Same approach as NullReceiver, applied to the transmit side.
                List<ITransmitPulse> nullTX = new List<ITransmitPulse>();
                if (false == _iSystem.AddTxPulsesToDevice(_tcvrUID, nullTX, _nEventID, _nThreadID))
                {
                    m_bProgrammingFailure = true;
                }
            }
            catch (Exception ex) { WindowsEvent.Log(ex); }

        }

        // Write the programming to the TCVR
        public void ProgramTransceiver()
        {
            try
            {
                // Program the Receiver first, because the access for the Transmitter is more flexible.
                if (!m_bProgrammingFailure)
                {
                    // Receive programming is skipped once any earlier call on this object has
                    // failed, and an empty receive list sends nothing.
                    if (_transceiverInst.RXPulseList.Count > 0)
                    {
                        if (false == _iSystem.AddRxPulsesToDevice(_tcvrUID, _transceiverInst.RXPulseList, _nEventID, _nThreadID))
                        {
                            _iSystem.DebugWriteLine("TransceiverProgrammer.cs: Rx Programing FAIL");
                            m_bProgrammingFailure = true;
                        }
                        else
                        {
                            m_bDoneSomething = true;
                        }
                    }
                }
                // The transmit write is attempted even when the receive write just failed or was
                // skipped, so one call can set both the failure flag and m_bDoneSomething.
                if (_transceiverInst.TXPulseList.Count > 0)
                {
                    if (false == _iSystem.AddTxPulsesToDevice(_tcvrUID, _transceiverInst.TXPulseList, _nEventID, _nThreadID))
                    {
                        _iSystem.DebugWriteLine("TransceiverProgrammer.cs: Tx Programing FAIL");
                        m_bProgrammingFailure = true;
                    }
                    else
                    {
                        m_bDoneSomething = true;
                    }
                }

            }
            catch (Exception ex) { WindowsEvent.Log(ex); }


        }
    }
}

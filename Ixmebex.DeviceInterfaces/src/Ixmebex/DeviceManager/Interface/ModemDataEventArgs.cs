/*
 * Modem traffic from a transceiver: either a binary block received over the acoustic modem (with
 * the listen and report initiated flags of its header), or the acknowledgement that a local write
 * was queued (buffer index and busy flag). Data is null for the acknowledgement.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class ModemDataEventArgs : EventArgs
    {
        public ModemDataEventArgs(InstrumentTime timestamp, bool listenInitiated, bool reportInitiated, byte[] data)
        {
            Timestamp = timestamp;
            ListenInitiated = listenInitiated;
            ReportInitiated = reportInitiated;
            Data = data;
        }

        public ModemDataEventArgs(InstrumentTime timestamp, int bufferIndex, bool busy)
        {
            Timestamp = timestamp;
            BufferIndex = bufferIndex;
            Busy = busy;
        }

        public InstrumentTime Timestamp { get; private set; }
        public bool ListenInitiated { get; private set; }
        public bool ReportInitiated { get; private set; }
        public byte[] Data { get; private set; }
        public int BufferIndex { get; private set; }
        public bool Busy { get; private set; }
    }
}

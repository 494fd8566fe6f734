/*
 * Defines a single-frequency SST reply channel; the constructor passes its values to the base and
 * then sets the signal type to SST.
 */
using Ixmebex.Acoustics.Interfaces;
using System;

namespace Ixmebex.Acoustics
{
    [Serializable()]
    public class SSTReplyChannel : Channel,ISSTReplyChannel
	{
        public SSTReplyChannel(ChannelEnumerate eChannelID
                              , int nChannelNum
                              , Int32 nFrequency
                              , int nDuration
                              , int nBandwidth)
            : base(eChannelID, nChannelNum, nFrequency, nDuration, nBandwidth)
        {
            m_eSignalType = SignalType.SST;
        }
	}
}

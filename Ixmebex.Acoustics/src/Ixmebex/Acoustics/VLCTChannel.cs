/*
 * Abstract base for channels that take either one frequency or a list of them.
 * InterrogationChannelListAndDelay has a private setter that nothing here calls, so it reads null
 * unless a subclass overrides it, as the OBC and SST interrogate channels do.
 */
using Ixmebex.Acoustics.Interfaces;
using System;
using System.Collections.Generic;

namespace Ixmebex.Acoustics
{
    public abstract class VLCTChannel : Channel
    {
        public virtual Dictionary<int, int> InterrogationChannelListAndDelay { get; private set; }

        public VLCTChannel(ChannelEnumerate eChannelID
                          , int nChannelNum
                          , Int32 nFrequencyHz
                          , int nDuration
                          , int nBandwidth)
            : base(eChannelID, nChannelNum, nFrequencyHz, nDuration, nBandwidth)
        {
        }

        public VLCTChannel(ChannelEnumerate eChannelID
                          , int nChannelNum
                          , List<Int32> nFrequencyHzList
                          , int nDuration
                          , int nBandwidth)
            : base(eChannelID, nChannelNum, nFrequencyHzList, nDuration, nBandwidth)
        {
        }
    }
}

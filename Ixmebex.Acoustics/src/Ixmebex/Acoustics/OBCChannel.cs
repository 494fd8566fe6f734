/*
 * Defines the LF-band OBC channel pair: an interrogate channel that turns its ID into pulse slots
 * with start delays, and a single-frequency reply channel. Both constructors set the signal type
 * to OBC and the band to LF after the base constructor runs, which overrides whatever the base
 * set.
 */
using Ixmebex.Acoustics.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.Acoustics
{
    [Serializable()]
    public class OBCInterrogateChannel : VLCTChannel
    {
        /// <summary>
        /// Maps each OBC interrogate frequency to pulse ID 1, 2 or 3; it is a public field, so
        /// callers can change its contents.
        /// </summary>
        public Dictionary<Int32, Int32> m_interrogateChannelFrequencyPulseId = new Dictionary<Int32, Int32>()
        {
            {OBCFrequencyList.InterrogateF1, 1 },
            {OBCFrequencyList.InterrogateF2, 2 },
            {OBCFrequencyList.InterrogateF3, 3 }
        };

        /// <summary>
        /// Indexes the frequency list passed to the constructor; reading a slot the list lacks
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public Int32 InterrogateFrequencyOne
        {
            get { return m_FrequencyHzList[0]; }
        }

        public Int32 InterrogateFrequencyTwo
        {
            get { return m_FrequencyHzList[1]; }
        }

        public Int32 InterrogateFrequencyThree
        {
            get { return m_FrequencyHzList[2]; }
        }

        public TimeSpan MaxDuration
        {
            get
            {
                // Latest slot delay plus pulse length, in ms; ID 50 gives 320 plus the pulse
                // length. Max throws InvalidOperationException when the ID falls outside every
                // range and the dictionary is empty.
                return TimeSpan.FromMilliseconds(InterrogationChannelListAndDelay.Values.Max() + m_nPulseLengthMs);
            }
        }

        public Dictionary<Int32, Int32> InterrogateChannelFrequencyPulseId
        {
            get
            {
                return m_interrogateChannelFrequencyPulseId;
            }
        }

        /// <summary>
        /// Rebuilt on every read as slot number to delay in ms. IDs 1 to 23 give two slots, so ID 5
        /// gives {1: 0, 2: 105}. For IDs 24 to 401, ID 50 has offset 26, so slot 2 is 60 + 10 × (26
        /// % 21 + 1) = 120 and slot 3 is 300 + 10 × (26 / 21 % 9 + 1) = 320. All other IDs give an
        /// empty dictionary.
        /// </summary>
        public override Dictionary<int, int> InterrogationChannelListAndDelay
        {
            get
            {
                Dictionary<int, int> retDict = new Dictionary<int, int>();
                //QC Interrogate
                if (ChannelID != 0 && ChannelID <= 23)
                {
                    retDict.Add(1, 0);
                    retDict.Add(2, 55 + 10 * ChannelID);
                }
                else if (ChannelID >= 24 && ChannelID <= 401)  //Std Interrogate.
                {
                    retDict.Add(1, 0);
                    retDict.Add(2, 60 + 10 * ((ChannelID - 24) % 21 + 1));
                    int thirdIndex = ((ChannelID - 24) / 21) % 9 + 1;
                    retDict.Add(3, 300 + 10 * thirdIndex);
                }

                return retDict;
            }
        }

        public OBCInterrogateChannel(ChannelEnumerate eChannelID
                                   , int nChannelNum
                                   , List<Int32> interrogateFrequenciesList
                                   , int nDuration
                                   , int nBandwidth)
            : base(eChannelID, nChannelNum, interrogateFrequenciesList, nDuration, nBandwidth)
        {
            m_eSignalType = SignalType.OBC;
            m_frequencyBand = Frequency_Band.LF;
        }
    }
}

namespace Ixmebex.Acoustics
{
    [Serializable()]
    public class OBCReplyChannel : Channel, IOBCReplyChannel
    {
        public OBCReplyChannel(ChannelEnumerate eChannelID
                             , int nChannelNum
                             , Int32 nFrequency
                             , int nDuration
                             , int nBandwidth)
            : base(eChannelID, nChannelNum, nFrequency, nDuration, nBandwidth)
        {
            m_eSignalType = SignalType.OBC;
            m_frequencyBand = Frequency_Band.LF;
        }
    }
}

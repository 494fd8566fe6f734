/*
 * Defines the SST interrogate channel, which turns its ID into two or three pulse slots with start
 * delays in ms. It also exposes its first two frequencies and the latest delay plus the pulse
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class SSTInterrogateChannel : VLCTChannel
	{
		public Int32 InterrogateFrequencyOne
		{
			get { return m_FrequencyHzList[0]; }
		}

		public Int32 InterrogateFrequencyTwo
		{
			get { return m_FrequencyHzList[1]; }
		}

		public TimeSpan MaxDuration
        {
            get
            {
                // Max throws when the dictionary is empty, which happens for IDs above 410.
                return new TimeSpan(0,0,0,0,InterrogationChannelListAndDelay.Values.Max() + m_nPulseLengthMs);
            }
        }

		/// <summary>
		/// IDs below 33 give two slots, so ID 3 gives {1: 0, 2: 95}. For IDs 33 to 221, ID 54 has
		/// offset 21, so slot 2 is 60 + 10 × (0 + 1) = 70 and slot 3 is 300 + 10 × (1 + 1) = 320.
		/// IDs 222 to 410 use the same sums with slots 2 and 3 swapped, so ID 222 puts 310 in slot
		/// 2 and 70 in slot 3.
		/// </summary>
		public override Dictionary<int, int> InterrogationChannelListAndDelay
		{
			get
			{
				Dictionary<int, int> retDict = new Dictionary<int, int>();
				//OOB Interrogate
				if (ChannelID < 33)
				{
					retDict.Add(1, 0);
					retDict.Add(2, 65 + 10 * ChannelID);
				}
				//Std Interrogate.
				else if (ChannelID >= 33 && ChannelID < 222)
				{
					retDict.Add(1, 0);
					retDict.Add(2, 60 + (10 * ((ChannelID - 33) % 21 + 1)));
					int thirdIndex = ((ChannelID - 33) / 21) % 9 + 1;
					retDict.Add(3, 300 + (10 * thirdIndex));
				}
				//Std Interrogate.
				else if (ChannelID >= 222 && ChannelID <= 410)
				{
					retDict.Add(1, 0);
					retDict.Add(3, 60 + (10 * ((ChannelID - 33) % 21 + 1)));
					int thirdIndex = ((ChannelID - 33) / 21) % 9 + 1;
					retDict.Add(2, 300 + (10 * thirdIndex));
				}
				return retDict;
			}
		}

        public SSTInterrogateChannel(ChannelEnumerate eChannelID
                                   , int nChannelNum
                                   , List<Int32> interrogateFrequenciesList
                                   , int nDuration
                                   , int nBandwidth)
            : base(eChannelID, nChannelNum, interrogateFrequenciesList, nDuration, nBandwidth)
        {
            m_eSignalType = SignalType.SST;
        }
	}
}

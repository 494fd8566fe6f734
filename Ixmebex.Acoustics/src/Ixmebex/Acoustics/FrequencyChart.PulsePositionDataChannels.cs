/*
 * Part of the static FrequencyChart class: it finds the reply channels that carry a channel's
 * pulse-position data, lists index ranges, checks interrogate and reply index pairs against the
 * navigation reply table, and builds the list of distinct channel types.
 * GetPulsePositionDataChannelsForChannel is the entry point. It sends HPR300 and HPR400 channels
 * to the HPR300 helper and all other channels to the wideband helper. The helpers resolve channels
 * through GetChannelFromID and GetChannelFromEnum, so the chart's shared channel tables must
 * already be filled before they run.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixmebex.Acoustics
{
    public static partial class FrequencyChart
    {
        /// <summary>
        /// Appends the runtime type of each channel in m_ChannelList to m_ChannelTypeList unless it
        /// is already there, so each type appears once. The list is never cleared, so a later call
        /// adds only types that are new.
        /// </summary>
        private static void GenerateChannelTypeList()
        {
            foreach (IChannel channel in FrequencyChart.m_ChannelList)
            {
                if (FrequencyChart.m_ChannelTypeList.Contains(channel.GetType()) == false)
                {
                    FrequencyChart.m_ChannelTypeList.Add(channel.GetType());
                }
            }
        }

		/// <summary>
		/// Returns an empty list, never null, when the channel is not a
		/// WidebandIndividualReplyChannel (null included) or eType is neither wideband individual
		/// kind. The hundreds part of the ID is kept as the block, and the remainder picks the
		/// reply slot.
		/// </summary>
		private static List<IChannel> GetIxmebexPulsePositionDataChannelsForChannel(PulsePositionDataType eType, IChannel iChannel)
		{
			List<IChannel> relevantChannels = new List<IChannel>();

			if (!(iChannel is WidebandIndividualReplyChannel))
				return relevantChannels;

			if (eType == PulsePositionDataType.WidebandIndividualRangeOnly)
			{
				if (iChannel != null)
				{
					int interrogateIndex = iChannel.ChannelID % 100;
					int frequencyIndex = iChannel.ChannelID / 100 * 100;

					// Reply slots run from 1 to 14 and wrap: ID 205 has remainder 5, giving slots
					// 6 and 7 and so channels 206 and 207, while ID 213 gives slots 14 and 1 and
					// so channels 214 and 201.
					int replyChannelIndexOne = (((interrogateIndex + 0) % 14) + 1);
					int replyChannelIndexTwo = ((replyChannelIndexOne % 14) + 1);

					IChannel replyChannelOne = FrequencyChart.GetChannelFromID(frequencyIndex + replyChannelIndexOne, iChannel.SignalType, iChannel.Band);
					IChannel replyChannelTwo = FrequencyChart.GetChannelFromID(frequencyIndex + replyChannelIndexTwo, iChannel.SignalType, iChannel.Band);

					// Both reply channels must resolve; if either lookup fails, neither is added.
					if (replyChannelOne != null && replyChannelTwo != null)
					{
						relevantChannels.Add(replyChannelOne);
						relevantChannels.Add(replyChannelTwo);
					}
				}
			}
			else if (eType == PulsePositionDataType.WidebandIndividualPositionAndTelemetry)
			{
				int interrogateIndex = iChannel.ChannelID % 100;
				int frequencyIndex = iChannel.ChannelID / 100 * 100;
				// Uses only the first slot of the range-only case, so ID 205 gives channel 206.
				int indivChannelIndex = (((interrogateIndex + 0) % 14) + 1);

				IChannel replyChannel = FrequencyChart.GetChannelFromID(frequencyIndex + indivChannelIndex, iChannel.SignalType, iChannel.Band);

				if (replyChannel != null)
				{
					relevantChannels.Add(replyChannel);
				}
			}

			return relevantChannels;
		}
		private static List<IChannel> GetHPR300PulsePositionDataChannelsForChannel(PulsePositionDataType eType, IChannel iChannel)
		{
			List<IChannel> relevantChannels = new List<IChannel>();

			// The interrogate channel's reply enum is resolved in MF, and when it resolves to an
			// HPR300 reply channel, that reply's SecondPulse channel is added. An HPR300 reply
			// channel matches neither branch and gets an empty list.
			if (iChannel is IHPR300InterrogateChannel)
			{
				var secondChannelEnum = ((IHPR300InterrogateChannel)iChannel).HPRReplyChannel;
				var secondChannel = FrequencyChart.GetChannelFromEnum(secondChannelEnum, Frequency_Band.MF) as IHPR300ReplyChannel;
				
				if (secondChannel != null)
				{
					IChannel ch = FrequencyChart.GetChannelFromEnum(secondChannel.SecondPulse, Frequency_Band.MF);
					relevantChannels.Add(ch);
				}
			}
			else if(iChannel is HPR400ReplyChannel || iChannel is HPR400InterrogateChannel)
			{
				relevantChannels.Add(GetHPRDepthReplyChannelFromChannel(iChannel));
			}
   
	        return relevantChannels;
		}

		/// <summary>
		/// The tens part of the ID picks the block and the units digit picks the depth reply. Even
		/// blocks map to DB1 to DB8 and odd blocks to DB1_H to DB8_H, so 23 gives DB3 and 35 gives
		/// DB5_H. Units digits 0 and 9 leave the -1 sentinel in place, and the method returns null.
		/// </summary>
		private static IChannel GetHPRDepthReplyChannelFromChannel(IChannel iChannel)
		{
			IChannel HPRDepthReplyChannel = null;

			int channel = iChannel.ChannelID;
			int block = (int)Math.Floor(channel / 10.0);
			int channelNum = channel % 10;
			ChannelEnumerate DepthReply = (ChannelEnumerate)(-1); //unknown channel

			//even block numbers are on the low set of channels, odd blocks are on the high set of channels

			if ((block % 2) == 0)
			{
				switch (channelNum)
				{
					//low channels
					case 1: DepthReply = ChannelEnumerate.DB1; break;
					case 2: DepthReply = ChannelEnumerate.DB2; break;
					case 3: DepthReply = ChannelEnumerate.DB3; break;
					case 4: DepthReply = ChannelEnumerate.DB4; break;
					case 5: DepthReply = ChannelEnumerate.DB5; break;
					case 6: DepthReply = ChannelEnumerate.DB6; break;
					case 7: DepthReply = ChannelEnumerate.DB7; break;
					case 8: DepthReply = ChannelEnumerate.DB8; break;
				}
			}
			else //odd block, high channels
			{
				switch (channelNum)
				{
					case 1: DepthReply = ChannelEnumerate.DB1_H; break;
					case 2: DepthReply = ChannelEnumerate.DB2_H; break;
					case 3: DepthReply = ChannelEnumerate.DB3_H; break;
					case 4: DepthReply = ChannelEnumerate.DB4_H; break;
					case 5: DepthReply = ChannelEnumerate.DB5_H; break;
					case 6: DepthReply = ChannelEnumerate.DB6_H; break;
					case 7: DepthReply = ChannelEnumerate.DB7_H; break;
					case 8: DepthReply = ChannelEnumerate.DB8_H; break;
				}
			}

			if (DepthReply != (ChannelEnumerate)(-1))
			{
				HPRDepthReplyChannel = FrequencyChart.GetChannelFromEnum(DepthReply, Frequency_Band.MF);
			}

			return HPRDepthReplyChannel;
		}

        private static List<IChannel> GetHPR400PulsePositionDataChannelsForChannel(PulsePositionDataType eType, IChannel iChannel)
        {
            List<IChannel> relevantChannels = new List<IChannel>();
            return relevantChannels;
		}

		/// <summary>
		/// Both HPR300 and HPR400 channels go to GetHPR300PulsePositionDataChannelsForChannel,
		/// which has a branch for each. eType is read only on the wideband path.
		/// </summary>
		public static List<IChannel> GetPulsePositionDataChannelsForChannel(PulsePositionDataType eType, IChannel iChannel)
		{
			List<IChannel> relevantChannels = new List<IChannel>();

			if (iChannel is IHPR300InterrogateChannel || iChannel is IHPR300ReplyChannel)
				relevantChannels = FrequencyChart.GetHPR300PulsePositionDataChannelsForChannel(eType, iChannel);
			else if (iChannel is HPR400InterrogateChannel || iChannel is HPR400ReplyChannel)
				relevantChannels = FrequencyChart.GetHPR300PulsePositionDataChannelsForChannel(eType, iChannel);
			else
				relevantChannels = FrequencyChart.GetIxmebexPulsePositionDataChannelsForChannel(eType, iChannel);

			return relevantChannels;
		}

		/// <summary>
		/// Inclusive on both ends, so 3 and 5 give [3, 4, 5]; the list is empty when the start is
		/// greater than the end.
		/// </summary>
		public static List<int> GetChannelIndexesInRange(int nStartIndex, int nEndIndex)
        {
            List<int> nChannelIndexList = new List<int>();

            for (int i = nStartIndex; i <= nEndIndex; ++i)
            {
                nChannelIndexList.Add(i);
            }

            return nChannelIndexList;
        }

        /// <summary>
        /// Returns false only when a key's Channel number, parsed from its enum name by
        /// m_NavigationChannelRegex, equals the interrogate index and one of that key's reply
        /// channels parses to the reply index. Names whose group does not parse as an integer are
        /// skipped.
        /// </summary>
        public static bool IsAdvancedNavigationChannelIndexes(int nInterrogateChannelIndex, int nReplyChannelIndex)
        {
            bool bIsAdvNavigationChannel = true;
            foreach(ChannelEnumerate eInterrogate in FrequencyChart.s__NavReplyChannelDictionary.Keys)
            {
                string sInterrogate = Enum.GetName(typeof(ChannelEnumerate),eInterrogate);
                Match oInterrogateMatch = FrequencyChart.m_NavigationChannelRegex.Match(sInterrogate);
                int nInterrogateChannel = -1;
                if (int.TryParse(oInterrogateMatch.Groups["Channel"].Value,out nInterrogateChannel) == true)
                {
                    if (nInterrogateChannel == nInterrogateChannelIndex)
                    {
                        foreach (IChannel oNavReplyChannel in FrequencyChart.s__NavReplyChannelDictionary[eInterrogate])
                        {
                            ChannelEnumerate eNavReply = oNavReplyChannel.ChannelEnum;
                            string sNavReply = Enum.GetName(typeof(ChannelEnumerate), eNavReply);
                            int nNavReplyChannelIndex = 0;
                            if (int.TryParse(FrequencyChart.m_NavigationChannelRegex.Match(sNavReply).Groups["Channel"].Value, out nNavReplyChannelIndex) == true)
                            {
                                if (nNavReplyChannelIndex == nReplyChannelIndex)
                                {
                                    bIsAdvNavigationChannel = false;
                                    break;
                                }
                            }
                        }
                        // Only the first key matching the interrogate index is searched.
                        break;
                    }
                }
            }
            return bIsAdvNavigationChannel;
        }

        /// <summary>
        /// Two pairs are equal when both the type and the band match; Equals returns false for null
        /// or for any other object type.
        /// </summary>
        internal class ChannelTypeAndBandPair
        {
            private readonly System.Type m_type;
            private readonly Frequency_Band m_frequencyBand;

            internal ChannelTypeAndBandPair(System.Type type, Frequency_Band band)
            {
                this.m_type = type;
                this.m_frequencyBand = band;
            }

            public override bool Equals(object obj)
            {
                ChannelTypeAndBandPair bandPair;

                bool retVal;

                if ((obj is FrequencyChart.ChannelTypeAndBandPair) == false)
                {
                    retVal = false;
                }
                else
                {
                    bandPair = obj as FrequencyChart.ChannelTypeAndBandPair;
                    retVal = (EqualityComparer<Type>.Default.Equals(this.m_type, bandPair.m_type) && this.m_frequencyBand == bandPair.m_frequencyBand);
                }

                return retVal;
            }

            public override int GetHashCode()
            {
                return (EqualityComparer<Type>.Default.GetHashCode(this.m_type) * 397) ^ this.m_frequencyBand.GetHashCode();
            }
        }
    }
}

/*
 * Answers lookups against the shared channel list m_ChannelList by scanning it in list order and
 * returning either the first match or all matches on address, ID, signal type, name, enum, tag,
 * frequency, type, family or band. Several lookups keep their results in static caches keyed by
 * their inputs, so a repeat call with the same key returns the same list object without scanning
 * again. The SST6 and basic navigation helpers build their lists by resolving fixed channel enums
 * through GetChannelFromEnum. IsHighElevationTrackingOK resolves a channel through
 * GetChannelFromName or GetChannelFromID and then tests its first frequency. The properties hand
 * out copies of the channel and type lists rather than the lists themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	/// <summary>
	/// Represents the frequency chart
	/// </summary>
	public static partial class FrequencyChart
	{
		#region Static functions
		/// <summary>
		/// Get the standard interrogates for an address using SST6
		/// </summary>
		/// <param name="nAddress">Address number</param>
		/// <returns>List of interrogate channels</returns>
		public static List<IChannel> GetSST6CommonInterrogatesForAddress(int nAddress)
		{
			// Results are cached per address, so every later call with the same address returns
			// this same list instance.
			List<IChannel> list = new List<IChannel>();
			if (s__SST6CommonInterrogateForAddressCache.ContainsKey(nAddress) == false)
			{
				// The hundreds part of the address picks the interrogate pair: 1725 / 100 = 17.25,
				// floored to 17, selects the 17_18 pair, and 2099 selects the 19_20 pair.
				// Addresses from 3100 to 3199 give the single channel SST6_INT_31. Any other
				// address, such as 1600 or a negative number, matches no case, and an empty list
				// is cached for it.
				switch ((int)Math.Floor((double)nAddress / 100))
				{
					case 17:
					case 18:
						// Each entry comes from GetChannelFromEnum in the High band and can be
						// null if the chart holds no channel with that enum.
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_17_18_LONG_Low, Frequency_Band.High));
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_17_18_SHORT_Low, Frequency_Band.High));
						break;
					case 19:
					case 20:
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_19_20_LONG_Low, Frequency_Band.High));
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_19_20_SHORT_Low, Frequency_Band.High));
						break;
					case 21:
					case 22:
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_21_22_LONG_Low, Frequency_Band.High));
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_21_22_SHORT_Low, Frequency_Band.High));
						break;
					case 23:
					case 24:
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_23_24_LONG_Low, Frequency_Band.High));
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_23_24_SHORT_Low, Frequency_Band.High));
						break;
					case 25:
					case 26:
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_25_26_LONG_Low, Frequency_Band.High));
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_25_26_SHORT_Low, Frequency_Band.High));
						break;
					case 27:
					case 28:
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_27_28_LONG_Low, Frequency_Band.High));
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_27_28_SHORT_Low, Frequency_Band.High));
						break;
					case 29:
					case 30:
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_29_30_LONG_Low, Frequency_Band.High));
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_29_30_SHORT_Low, Frequency_Band.High));
						break;
					case 31:
						list.Add(GetChannelFromEnum(ChannelEnumerate.SST6_INT_31, Frequency_Band.High));
						break;
				}
				// An empty result is cached too, so an address with no interrogates is not
				// evaluated again.
				s__SST6CommonInterrogateForAddressCache.Add(nAddress, list);
			}
			else
			{
				list = s__SST6CommonInterrogateForAddressCache[nAddress];
			}
			return list;
		}

		/// <summary>
		/// Gets the channel from the channel type and address (usually an address)
		/// </summary>
		/// <param name="channelType">Type of channel</param>
		/// <param name="nAddress">Integer of channel to find</param>
		/// <returns>Matching channel</returns>
		public static IChannel GetChannelFromTypeAndAddress(Type channelType, int nAddress, Frequency_Band band)
		{
			IChannel foundChannel = null;
			// The first channel in list order wins when several match. Unlike GetChannelsOfType,
			// this lookup also accepts channels whose type derives from channelType.
			for (int nChannelIndex = 0; nChannelIndex < m_ChannelList.Count; ++nChannelIndex)
			{
				if (m_ChannelList[nChannelIndex].ChannelType == channelType || m_ChannelList[nChannelIndex].ChannelType.IsSubclassOf(channelType))
				{
					// The address is compared with ChannelID, and the band must match exactly.
					// Returns null when nothing matches.
					if (m_ChannelList[nChannelIndex].ChannelID == nAddress && m_ChannelList[nChannelIndex].Band == band)
					{
						foundChannel = m_ChannelList[nChannelIndex];
						break;
					}
				}
			}
			return foundChannel;
		}

		/// <summary>
		/// Gets the channel from the channel ID, signal type and band
		/// </summary>
		/// <param name="nChannel">Integer of channel to find</param>
		/// <param name="signaltype">Signal type of channel</param>
		/// <returns>Matching channel</returns>
		public static IChannel GetChannelFromID(int nChannel, SignalType signaltype, Frequency_Band band)
		{
			IChannel foundChannel = null;
			foreach (IChannel it in m_ChannelList)
			{
				// All three fields must match exactly. The first match in list order is returned,
				// or null if there is none.
				if (it.ChannelID == nChannel
					&& it.SignalType == signaltype
					&& it.Band == band)
				{
					foundChannel = it;
					break;
				}
			}
			return foundChannel;
		}

		/// <summary>
		/// Gets the channel from the address only. 
		/// Used by DT's where they can only give the address
		/// </summary>
		/// <param name="nAddress"></param>
		/// <param name="freqBand"></param>
		/// <returns></returns>
		public static IChannel GetChannelFromAddress(int nAddress, Frequency_Band freqBand)
		{
			IChannel foundChannel = null;
			foreach (IChannel it in m_ChannelList)
			{
				// Matches on ChannelID and band only, without checking channel type or signal
				// type, so the result is whichever matching channel comes first in the list.
				if (it.ChannelID == nAddress)
				{
					if (freqBand == it.Band)
					{
						foundChannel = it;
						break;
					}
				}
			}
			return foundChannel;
		}

		/// <summary>
		/// Gets the channel from the string name
		/// </summary>
		/// <param name="sChannelName">Name of channel (not the same as its tag)</param>
		/// <returns>Matching channel</returns>
		public static IChannel GetChannelFromName(string sChannelName)
		{
			// Matching is delegated to FindChannelByName. List.Find returns the first match, or
			// null when none matches.
			return m_ChannelList.Find(new FindChannelByName(sChannelName).IsMatch);
		}

		/// <summary>
		/// Gets the channel from its enum so the name does not need to be known
		/// </summary>
		/// <param name="eChannelID">Enum for this channel</param>
		/// <returns>Matching channel</returns>
		public static IChannel GetChannelFromEnum(ChannelEnumerate eChannelID, Frequency_Band band)
		{
			IChannel foundChannel = null;
			List<IChannel> foundChannelList = new List<IChannel>();

			// Collects every channel that carries this enum before deciding which one to return.
			foreach (IChannel it in m_ChannelList)
			{
				if (it.ChannelEnum == eChannelID)
				{
					foundChannelList.Add(it);
				}
			}

			// When exactly one channel carries the enum, it is returned even if its band differs
			// from the band requested. The band only acts as a tie-breaker when several channels
			// share the enum.
			if (foundChannelList.Count == 1)
			{
				foundChannel = foundChannelList[0];
			}
			else
			{
				// With zero candidates, or with several candidates none of which is in the
				// requested band, the result is null.
				foreach (IChannel it in foundChannelList)
				{
					if (it.Band == band)
					{
						foundChannel = it;
						break;
					}
				}
			}

			return foundChannel;
		}

		/// <summary>
		/// Gets a list of channels filtered by frequency
		/// </summary>
		/// <param name="nFrequency">Channel frequency to find in KHz</param>
		/// <returns>List of matching channels</returns>
		public static List<IChannel> GetChannelFromFrequency(int nFrequency)
		{
			// Matching is decided by FindChannelByFrequency. FindAll returns a new list that is
			// empty when nothing matches.
			return m_ChannelList.FindAll(new FindChannelByFrequency(nFrequency).IsMatch);
		}

		/// <summary>
		/// Gets a list of channels filtered by frequency within a range
		/// </summary>
		/// <param name="nFrequency">Channel frequency to find in KHz</param>
		/// <param name="nRange">Channel frequency range</param>
		/// <returns>List of matching channels</returns>
		public static List<IChannel> GetChannelsInRange(int nFrequency, int nRange)
		{
			// Which channels count as within nRange of nFrequency is decided by
			// FindChannelsInRange.
			return m_ChannelList.FindAll(new FindChannelsInRange(nFrequency, nRange).IsMatch);
		}

		/// <summary>
		/// Gets a list of channels of a certain type 
		/// </summary>
		/// <param name="channelType">Type of channel to filter by</param>
		/// <param name="band">The frequency band to filter by</param>
		/// <returns>List of matching channels in the specified band</returns>
		public static List<IChannel> GetChannelsOfType(Type channelType, Frequency_Band band)
		{
			List<IChannel> foundChannels;
			// The cache key pairs the type with the band, so each combination is scanned at most
			// once and then served from s__ChannelOfTypeCache.
			ChannelTypeAndBandPair cacheKey = new ChannelTypeAndBandPair(channelType, band);

			// Create a new entry in the cache if it is not found
			if (s__ChannelOfTypeCache.TryGetValue(cacheKey, out foundChannels) == false)
			{
				foundChannels = new List<IChannel>();
				for (int loop_count = 0; loop_count < m_ChannelList.Count; loop_count++)
				{
					// Only channels of exactly this type are collected, not subclasses. Callers
					// get the cached list object itself on every later call.
					if (m_ChannelList[loop_count].ChannelType == channelType && m_ChannelList[loop_count].Band == band)
						foundChannels.Add(m_ChannelList[loop_count]);
				}

				s__ChannelOfTypeCache.Add(cacheKey, foundChannels);
			}

			return foundChannels;
		}

		/// <summary>
		/// Gets a list of channels of certain types 
		/// </summary>
		/// <param name="channelTypeArray">Types of channel to filter by</param>
		/// <param name="band">The frequency band to filter by</param>
		/// <returns>List of matching channels in the specified band</returns>
		public static List<IChannel> GetChannelsOfType(Type[] channelTypeArray, Frequency_Band band)
		{
			List<IChannel> foundChannels = new List<IChannel>();
			// Results are concatenated in array order, so a type listed twice contributes its
			// channels twice. Each type still goes through the single-type cache.
			for (int i = 0; i < channelTypeArray.Length; i++)
			{
				foundChannels.AddRange(GetChannelsOfType(channelTypeArray[i], band));
			}

			return foundChannels;
		}

		/// <summary>
		/// Gets a list of channels by a set type and channel 
		/// Usage: get interrogate at channel 13 for an SST520 (Channel 13)
		/// </summary>
		/// <param name="ChannelType">Type of channel to filter by</param>
		/// <param name="nChannel">Integer channel to filter by</param>
		/// <returns>List of matching channels</returns>
		public static List<IChannel> GetChannelsOfTypeAndChannel(Type ChannelType, int nChannel, Frequency_Band band)
		{
			List<IChannel> foundChannels = new List<IChannel>();
			// The key covers type, channel number and band. A lookup with Unspecified band is
			// therefore cached separately from lookups with specific bands.
			Tuple<Type, int, Frequency_Band> key = new Tuple<Type, int, Frequency_Band>(ChannelType, nChannel, band);

			if (s__ChannelsOfTypeAndChannelCache.ContainsKey(key) == false)
			{
				for (int loop_count = 0; loop_count < m_ChannelList.Count; loop_count++)
				{
					if (m_ChannelList[loop_count].ChannelID == nChannel && m_ChannelList[loop_count].ChannelType == ChannelType)
					{
						// Frequency_Band.Unspecified works as a wildcard: for example, asking for
						// channel 13 of a type with Unspecified returns its entries in every band.
						if (m_ChannelList[loop_count].Band == band || band == Frequency_Band.Unspecified)
						{
							foundChannels.Add(m_ChannelList[loop_count]);
						}
					}
				}
				// TryAdd keeps whichever list was stored first if the key is already present, and
				// this call still returns the list it built itself.
				s__ChannelsOfTypeAndChannelCache.TryAdd(key, foundChannels);
			}
			else
			{
				foundChannels = s__ChannelsOfTypeAndChannelCache[key];
			}

			return foundChannels;
		}

		/// <summary>
		/// Finds all the channels of a certain type and family
		/// </summary>
		public static List<IChannel> GetChannelsOfTypeAndFamily(Type channelType, int nFamily, Frequency_Band band = Frequency_Band.Unspecified)
		{
			List<IChannel> foundChannels = new List<IChannel>();
			// The cache key holds only type and family, while the filter also takes the band.
			Tuple<Type, int> key = new Tuple<Type, int>(channelType, nFamily);
			if (s__ChannelsOfTypeAndFamilyCache.ContainsKey(key) == false)
			{
				// FindChannelByTypeAndFamily decides the match, including how the band argument is
				// applied.
				foundChannels = m_ChannelList.FindAll(new FindChannelByTypeAndFamily(channelType, nFamily, band).IsMatch);
			}
			else
			{
				foundChannels = s__ChannelsOfTypeAndFamilyCache[key];
			}
			return foundChannels;
		}

		/// <summary>
		/// Get channels between a minimum and maximum frequency
		/// </summary>
		/// <param name="nMinFrequency">Minimum frequency</param>
		/// <param name="nMaxFrequency">Maximum frequency</param>
		/// <returns>List of found channels in frequency range</returns>
		public static List<IChannel> GetChannelsBetweenFrequency(int nMinFrequency, int nMaxFrequency)
		{
			List<IChannel> rlist = new List<IChannel>();
			// A zero or negative bound returns an empty list straight away. If nMinFrequency is
			// greater than nMaxFrequency, the scan runs but nothing can satisfy both tests.
			if (nMinFrequency <= 0 || nMaxFrequency <= 0)
			{
				return new List<IChannel>();
			}
			try
			{
				for (int loop_count = 0; loop_count < m_ChannelList.Count; loop_count++)
				{
					// Null entries and channels with no frequencies are skipped. Only the first
					// frequency is tested, and both bounds are inclusive: with 21000 and 27000, a
					// channel at 27000 is included.
					if (m_ChannelList[loop_count] != null)
						if (m_ChannelList[loop_count].FrequencyHz.Count != 0)
							if (m_ChannelList[loop_count].FrequencyHz[0] >= nMinFrequency && m_ChannelList[loop_count].FrequencyHz[0] <= nMaxFrequency)
							{
								rlist.Add(m_ChannelList[loop_count]);
							}
				}
			}
			catch (Exception)
			{
			}
			return rlist;
		}

		/// <summary>
		/// Get the standard long and short (single interrogate) navigation interrogate
		/// and turnaround channels
		/// </summary>        
		public static IEnumerable<IChannel> GetBasicNavInterrogateChannels(SignalType eSignalType, Frequency_Band band = Frequency_Band.High)
		{
			List<IChannel> list = new List<IChannel>();
			// The cache key is the signal type alone, so only High band lists are cached and
			// other bands are built on every call.
			if (band != Frequency_Band.High || s__BasicNavChannelCache.ContainsKey(eSignalType) == false)
			{
				// For CDMA and Dual, the list holds eight entries in a fixed order: channels 13
				// and 14 long, then channels 13 and 14 short, each with Low before High. Any other
				// signal type yields an empty list, which is cached as well.
				if (eSignalType == SignalType.CDMA)
				{
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_13_LONG_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_13_LONG_High, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_14_LONG_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_14_LONG_High, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_13_SHORT_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_13_SHORT_High, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_14_Short_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.CDMA_CHANNEL_14_Short_High, band));
				}
				else if (eSignalType == SignalType.Dual)
				{
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_13_LONG_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_13_LONG_High, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_14_LONG_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_14_LONG_High, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_13_SHORT_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_13_SHORT_High, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_14_Short_Low, band));
					list.Add(GetChannelFromEnum(ChannelEnumerate.DUAL_CHANNEL_14_Short_High, band));
				}
				if (band == Frequency_Band.High)
				{
					s__BasicNavChannelCache.Add(eSignalType, list);
				}
			}
			else {
				list = s__BasicNavChannelCache[eSignalType];
			}

			return list;
		}

		/// <summary>
		/// Does frequency checks I checks that the above 21.5kHz and no higher than 27kHz
		/// as this causes problems with the GSM 1900 comms channel
		/// </summary>
		/// <param name="eSignalType">Signal Type of the channel</param>
		/// <param name="sAddress">Sub address of the addressed sending a navigation interrogate</param>
		/// <returns>True if the frequency range is OK!</returns>
		public static bool IsHighElevationTrackingOK(SignalType eSignalType, string sAddress, Frequency_Band band)
		{
			// The result defaults to true, so a channel that cannot be found, has no frequencies,
			// or has a signal type not handled below passes the check.
			bool bResult = true;
			int nMinFreq = 21500; // 21.5 kHz
			int nMaxFreq = 27000; // 27 kHz
			if (eSignalType == SignalType.CoarseClockSettingCDMA || eSignalType == SignalType.CoarseClockSettingDual ||
				eSignalType == SignalType.CoarseClockSettingSST)
			{
				// Tracking is never ok for clock setting channels
				bResult = false;
			}
			else
			{
				IChannel channel = null;
				if (eSignalType == SignalType.Acoustic_Quiescent)
				{
					// Quiescent channels are found by name, formed by prefixing "Qs" to the sub
					// address, for example "Qs5".
					channel = FrequencyChart.GetChannelFromName("Qs" + sAddress);
				}
				else if (eSignalType == SignalType.SST || eSignalType == SignalType.CDMA ||
						eSignalType == SignalType.Turnaround || eSignalType == SignalType.Dual)
				{
					int iChannel = 0;
					// A sub address that does not parse as an integer leaves channel null, and the
					// method returns true.
					if (Int32.TryParse(sAddress, out iChannel))
					{
						channel = FrequencyChart.GetChannelFromID(iChannel, eSignalType, band);
					}
				}
				if (channel != null && channel.FrequencyHz.Count > 0)
				{
					// The first frequency must be strictly above 21500 and at most 27000. A
					// channel at exactly 21500 fails, while one at exactly 27000 passes.
					if (channel.FrequencyHz[0] <= nMinFreq || channel.FrequencyHz[0] > nMaxFreq)
					{
						bResult = false;
					}
				}
			}
			return bResult;
		}

		/// <summary>
		/// Gets all the CDMA or Dual navigation channels of the signal type
		/// across all bands LF and HF
		/// </summary>
		/// <param name="eSignalType">Signal Type of the channel</param>
		/// <returns>List of all channels by signal type across all bands</returns>
		public static IEnumerable<IChannel> GetAllNavInterrogateChannels(SignalType eSignalType)
		{
			List<IChannel> list = new List<IChannel>();
			// The cache is keyed by signal type. A type other than CDMA or Dual collects nothing,
			// and an empty list is cached for it.
			if (s__NavigationChannelListCache.ContainsKey(eSignalType) == false)
			{
				for (int loop_count = 0; loop_count < m_ChannelList.Count; loop_count++)
				{
					// Band is not checked, so channels of the signal type in every band are
					// returned, in list order.
					if (m_ChannelList[loop_count].SignalType == eSignalType)
					{
						switch (eSignalType)
						{
							case SignalType.CDMA:
							case SignalType.Dual:
								list.Add(m_ChannelList[loop_count]);
								break;
						}
					}
				}
				s__NavigationChannelListCache.Add(eSignalType, list);
			}
			else {

				list = s__NavigationChannelListCache[eSignalType];
			}

			return list;
		}

		/// <summary>
		/// Gets an IChannel by its tag and band
		/// used to get SST309 from a string!
		/// </summary>
		/// <param name="sChannelTag">Tag or otherwise the string name!</param>
		/// <returns>Matching channel</returns>
		public static IChannel GetChannelFromTag(string sChannelTag, Frequency_Band band)
		{
			IChannel foundChannel = null;
			foreach (IChannel it in m_ChannelList)
			{
				// The tag is matched as a case-sensitive substring of the enum name, so a short
				// tag can match several enums, and the first one in the requested band is
				// returned.
				if (it.ChannelEnum.ToString().Contains(sChannelTag))
				{
					if (it.Band == band)
					{
						foundChannel = it;
						break;
					}
				}
			}
			return foundChannel;
		}

		/// <summary>
		///  Get the responder channel for the passed port.
		/// </summary>
		/// <param name="sPort">SerialPortSpecification.</param>
		/// <returns>IChannel</returns>
		public static IChannel GetResponderChannel(string sPort)
		{
			IChannel foundChannel = null;
			for (int loop_count = 0; loop_count < m_ChannelList.Count; loop_count++)
			{
				IChannel tchannel = m_ChannelList[loop_count];

				// Only the five responder enums are considered, and only channels that are
				// Responder instances.
				if (tchannel.ChannelEnum == ChannelEnumerate.RESPONDER_COM1 ||
					tchannel.ChannelEnum == ChannelEnumerate.RESPONDER_COM2 ||
					tchannel.ChannelEnum == ChannelEnumerate.RESPONDER_COM3 ||
					tchannel.ChannelEnum == ChannelEnumerate.RESPONDER_COM4 ||
					tchannel.ChannelEnum == ChannelEnumerate.RESPONDER_COM5)
				{
					Responder resp = tchannel as Responder;

					if (resp != null)
					{
						// The port string must equal the value from GetResponderChannel exactly.
						// The first such responder is returned, or null.
						if (resp.GetResponderChannel() == sPort)
						{
							foundChannel = tchannel;
							break;
						}
					}
				}
			}

			return foundChannel;
		}

		/// <summary>
		///  returns the stated acoustic frequency for the given interrogate channel.
		/// </summary>
		/// <param name="channel">IChannel.</param>
		/// <returns></returns>
		public static double GetFrequencyForChannel(IChannel channel)
		{
			double hpr_frequency = double.MinValue;

			// The type comparison is exact, so subclasses of the HPR channel types take the plain
			// branch and report their own first frequency.
			if (channel.ChannelType == typeof(HPR400InterrogateChannel))
			{
				// For HPR400 interrogates, the reported frequency is the first frequency of the
				// reply channel, looked up by enum in the High band.
				IChannel hpr_response_channel = FrequencyChart.GetChannelFromEnum((channel as IHPR400InterrogateChannel).HPRReplyChannel, Frequency_Band.High);
				// double.MinValue is returned when the reply channel cannot be found.
				hpr_frequency = (hpr_response_channel != null) ? hpr_response_channel.FrequencyHz[0] : double.MinValue;
			}
			else
				if (channel.ChannelType == typeof(HPR300InterrogateChannel))
			{
				IChannel hpr_response_channel = FrequencyChart.GetChannelFromEnum((channel as IHPR300InterrogateChannel).HPRReplyChannel, Frequency_Band.High);
				hpr_frequency = (hpr_response_channel != null) ? hpr_response_channel.FrequencyHz[0] : double.MinValue;
			}
			else
			{
				// Any other channel reports its own first frequency.
				hpr_frequency = channel.FrequencyHz[0];
			}

			return hpr_frequency;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a CLONED list of channels
		/// </summary>
		public static List<IChannel> ChannelList
		{
			get
			{
				// A new list is built on every call. Adding to it or removing from it leaves the
				// chart unchanged, but it holds references to the same channel objects.
				List<IChannel> list = new List<IChannel>();
				list.AddRange(m_ChannelList);
				return list;
			}
		}

		/// <summary>
		/// Gets an array of channels
		/// </summary>
		public static IChannel[] ChannelArray
		{
			get
			{
				// A fresh array sized to the current count is filled on each access. The channel
				// objects are shared, not copied.
				IChannel[] array = new IChannel[m_ChannelList.Count];
				m_ChannelList.CopyTo(array);
				return array;
			}
		}

		/// <summary>
		/// Gets an array of channel types
		/// </summary>
		public static Type[] ChannelTypes
		{
			get
			{
				// A new array of the known channel types is returned each time, so changing it
				// does not affect m_ChannelTypeList.
				Type[] array = new Type[m_ChannelTypeList.Count];
				m_ChannelTypeList.CopyTo(array);
				return array;
			}
		}

		#endregion
	}
}

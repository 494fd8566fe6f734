/*
 * Builds, once when the type is first used, a single table of Beacon_Address objects from every
 * standard channel the FrequencyChart yields, and tracks which ones are taken through each
 * object's Available flag. Per-family lookups read either that full table or a family list cached
 * by the first GetAvailableAddresses call for that family. The cached lists hold the same objects,
 * so a flag changed through one list is seen through all of them. GetNextAvailableAddress only
 * proposes an address and changes nothing, so a caller must follow it with AcquireAddress to
 * reserve it and later call ReleaseAddress to free it. For HPR400-family addresses, acquiring and
 * releasing also block or free related addresses by digit parity, driven by NumberOfHPRs and
 * ActiveHPRAddress, which callers must keep current before making those calls.
 */
using Ixmebex;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.DeviceInterfaces
{
	/// <summary>
	/// This class has an instance of all of Ixmebexs standard channels
	/// </summary>
	public static class AddressLookupTable
	{
		/// <summary>
		/// Exposes the live master list itself, not a copy, so anything added or removed through it
		/// changes every lookup below; CreateAddressTable also fills the table through this
		/// property.
		/// </summary>
		public static List<Beacon_Address> s__AllAddresses { get { return s_allAddresses; } }

		//static list of Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_allAddresses = new List<Beacon_Address>();
		//static list of WSM6Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_WSM6Addresses = new List<Beacon_Address>();
		//static list of WSMAddresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_WSMAddresses = new List<Beacon_Address>();
		//static list of WMTAddresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_WMTAddresses = new List<Beacon_Address>();
		//Static list of AODC Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_AODCAddresses = new List<Beacon_Address>();
		//Static list of SST Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_SSTAddresses = new List<Beacon_Address>();
		//Static list of OBC Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_OBCAddresses = new List<Beacon_Address>();
		//static list of DPTAddresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_DPTAddresses = new List<Beacon_Address>();
		//Static list of DPTi Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_DPTiAddresses = new List<Beacon_Address>();
		//Static list of NanoResponder Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_NanoResponderAddresses = new List<Beacon_Address>();
		//Static list of HPR300sAddresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_HPRAddresses = new List<Beacon_Address>();
		//Static list of AvTrak6 Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_AvTrak6Addresses = new List<Beacon_Address>();
		//Static list of Compatt5 Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_Compatt5Addresses = new List<Beacon_Address>();
		//Static list of Compatt6 Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_Compatt6Addresses = new List<Beacon_Address>();
		//Static list of Nodal Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_NodalAddresses = new List<Beacon_Address>();
		//Static list of AvTrak2 Addresses to be used for quick referencing and removal of acquisition
		private static List<Beacon_Address> s_AvTrak2Addresses = new List<Beacon_Address>();

		//static list of Addresses that are in use by HPRs so that when it is set to available, we know which to free up 
		public static List<Beacon_Address> ActiveHPRAddress = new List<Beacon_Address>();

		//Number of HPRs running.
		public static int NumberOfHPRs = 0;

		//Static constructor
		static AddressLookupTable()
		{
			//Creates the list of addresses we have available to use
			CreateAddressTable();
		}

		/// <summary>
		/// Called only from the static constructor. The order in which channels are appended here
		/// is the order every search walks: quick-set and interrogate channels first, then wideband
		/// reply channels, then nodal reply channels. That order decides which address each family
		/// sees as its first free one.
		/// </summary>
		private static void CreateAddressTable()
		{
			// Replaces the list created by the field initialiser, so the table always starts empty
			// before it is filled.
			s_allAddresses = new List<Beacon_Address>();

			// make a list of all IChannels to use
			List<IChannel> allChannels = new List<IChannel>();

			// include the quickset channels
			List<IChannel> QS_Channels;
			// Each GetChannelsOfType call asks the chart for one channel class in one band and
			// appends the whole array; swapping two of these calls changes which address a family
			// is offered first.
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(Channel_Ixmebex) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);

			// include other quick sets
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(DPTQuickSetChannel) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(WSMQuickSetChannel) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(WSM6QuickSetChannel) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(Type4QuickSet) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(NanoResponderType4QuickSet) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(HPR300InterrogateChannel) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(HPR400InterrogateChannel) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(SSTInterrogateChannel) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(AODCChannel) }, Frequency_Band.Low);
			allChannels.AddRange(QS_Channels);
			// OBC interrogate channels are the only group taken from the ExtraHigh band; every
			// other quick-set and interrogate group comes from the Low band.
			QS_Channels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(OBCInterrogateChannel) }, Frequency_Band.ExtraHigh);
			allChannels.AddRange(QS_Channels);

			// loop through the wideband ranges
			for (int count = 100; count <= 6314; count += 100)
			{
				// The outer loop steps count through 100, 200 … 6300 (the next step, 6400, passes
				// 6314), and this loop adds 1 to 14, giving candidate channel numbers 101–114,
				// 201–214, … 6301–6314.
				for (int count2 = 1; count2 <= 14; count2++)
				{
					// Because count2 is at most 14, (count + count2) / 100 equals count / 100, so
					// this drops whole hundreds whose number is a multiple of 16. For example
					// 1601–1614, 3201–3214 and 4801–4814 are skipped, while 6305 gives 63 % 16 =
					// 15 and is kept. That leaves 60 blocks of 14 numbers, each tried in two
					// bands.
					if (((count + count2) / 100) % 16 != 0)
					{
						//Wide band (1 = Low)
						List<IChannel> wideChannels = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), count + count2, Frequency_Band.Low);
						// Only the first channel the chart returns for a number is used, and a
						// number with no channel in that band is skipped silently, so the table
						// can hold fewer than 840 low-band and 840 high-band wideband entries.
						if (wideChannels.Count > 0)
							allChannels.Add(wideChannels[0]);

						//Wide band (2 = High)
						wideChannels = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), count + count2, Frequency_Band.High);
						if (wideChannels.Count > 0)
							allChannels.Add(wideChannels[0]);
					}
				}
			}

			//Earlier WSM6 TDMA addresses are not part of the normal wideband range, so need to be
			//added separately
			for (int slot = 0; slot <= 15; slot++)
			{
				// The format string joins the digit 1, a two-digit slot and a two-digit address.
				// Slot 0, address 1 gives "10001", parsed as 10001; slot 15, address 95 gives
				// 11595. These numbers lie above the 101–6314 range requested in the wideband
				// loop.
				for (int address = 1; address <= 95; address++)
				{
					//E.g. 1 + 00 + 01. Where band = 1.
					int channelID = Convert.ToInt32(string.Format("{0:0}{1:00}{2:00}", 1, slot, address));
					// As in the wideband loop, only the first channel found is kept and missing
					// numbers are skipped, so up to 16 × 95 = 1520 nodal entries can be added.
					List<IChannel> wideChannels = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(NodalUniqueReplyChannel), channelID, Frequency_Band.Low);
					if (wideChannels.Count > 0)
						allChannels.Add(wideChannels[0]);
				}
			}

			// create the addresses
			foreach (IChannel currentChannel in allChannels)
			{
				// Every branch builds the address from the channel in the same way. Quick-set and
				// AODC channels also get the channel's ToString() text as their Label, while other
				// channels keep whatever label the constructor gives.
				Beacon_Address newAddress = null;

				if (currentChannel is IQuickSetChannel)
				{
					newAddress = new Beacon_Address(currentChannel);
					newAddress.Label = currentChannel.ToString();
				}
				else if (currentChannel is IAODCChannel)
				{
					newAddress = new Beacon_Address(currentChannel);
					newAddress.Label = currentChannel.ToString();
				}
				else
				{
					newAddress = new Beacon_Address(currentChannel);
				}
				// Adding through the property, which returns s_allAddresses, puts the entry into
				// the list created at the top of this method.
				s__AllAddresses.Add(newAddress);
			}
		}
		/// <summary>
		/// Releases the address with the matching channel ID, letting it be set as available again
		/// </summary>
		/// <param name="beaconAddress">the address to be released</param>
		public static void ReleaseAddress(Beacon_Address beaconAddress)
		{
			// Matches by Value and channel type rather than by reference, so the caller may pass
			// any Beacon_Address that describes the same channel; the first match in table order
			// wins. Both beaconAddress and its ChannelInformation must be non-null whenever the
			// table has entries, because they are read inside the predicate.
			Beacon_Address address = s__AllAddresses.Find(delegate (Beacon_Address beacon) { return beacon.Value == beaconAddress.Value && beacon.ChannelInformation.ChannelType == beaconAddress.ChannelInformation.ChannelType; });

			// An address that is not in the table leaves every flag unchanged, including those of
			// the HPR group.
			if (address == null)
				return;

			//set the address to be free again
			address.Available = true;

			#region HPR Addresses
			//Technically, this code is more complex than it should be because there is no check 
			//using the StandOffTime parameter. In theory, a given pair of HPR400s could never be
			//heard simultaneously because of their 0.5Hz offset. Hence, their addresses should
			//overlap for the entire test and we never wouldn't get clashes as a result. With that
			//said, if a customer had a great deal of HPRs under a project, they could theoretically
			//create the project in such a way that the addresses would be exhausted.
			if (address.ChannelInformation.ChannelType.IsSubclassOf(typeof(HPR400InterrogateChannel)) ||
					(address.ChannelInformation.ChannelType == typeof(HPR400InterrogateChannel)))
			{
				// Splits the released channel's ID into three integer parts: alignment = ID / 100,
				// mainRange = the last digit, and subRange = ID / 10, whose parity is that of the
				// tens digit. For an ID of 1234 these are 12, 4 and 123. The ID comes from the
				// argument, not from the table entry found above.
				int alignment1 = (beaconAddress.ChannelInformation.ChannelID / 100);
				int mainRange1 = (beaconAddress.ChannelInformation.ChannelID % 10);
				int subRange1 = (beaconAddress.ChannelInformation.ChannelID / 10);

				// Frees every HPR400-family entry that shares the released ID's last digit, the
				// parity of its tens digit and the parity of ID / 100; the released entry matches
				// itself and is freed again. This runs whatever NumberOfHPRs is, whereas
				// AcquireHPRAddresses blocks the group only when there is more than one HPR.
				foreach (Beacon_Address currentAddress in s__AllAddresses)
				{
					if (currentAddress.ChannelInformation.ChannelType.IsSubclassOf(typeof(HPR400InterrogateChannel)) ||
						(currentAddress.ChannelInformation.ChannelType == typeof(HPR400InterrogateChannel)))
					{
						int alignment2 = (currentAddress.ChannelInformation.ChannelID / 100);
						int mainRange2 = (currentAddress.ChannelInformation.ChannelID % 10);
						int subRange2 = (currentAddress.ChannelInformation.ChannelID / 10);

						// Taken together, the even and odd branches require subRange2 to have the
						// same parity as subRange1, and the inner pair of tests requires
						// alignment2 to have the same parity as alignment1. Example: 1234 and 1454
						// share the last digit 4, an odd tens part (123 and 145) and an even
						// alignment (12 and 14), so 1454 is freed. 1334 is not freed, because its
						// alignment 13 is odd.
						if ((subRange1 % 2) == 0)
						{
							if ((mainRange1 == mainRange2) && (subRange2 % 2) == 0)
							{
								if ((alignment1 % 2) == 0 && (alignment2 % 2) == 0)
								{
									currentAddress.Available = true;
								}
								else if ((alignment1 % 2) != 0 && (alignment2 % 2) != 0)
								{
									currentAddress.Available = true;
								}
							}
						}
						else if ((subRange1 % 2) == 1)
						{
							if ((mainRange1 == mainRange2) && (subRange2 % 2) != 0)
							{
								if ((alignment1 % 2) == 0 && (alignment2 % 2) == 0)
								{
									currentAddress.Available = true;
								}
								else if ((alignment1 % 2) != 0 && (alignment2 % 2) != 0)
								{
									currentAddress.Available = true;
								}
							}
						}
					}
				}

				//allow the last used addresses to be active again
				if (NumberOfHPRs == 1)
				{
					// With a single HPR left, the parity groups no longer apply: every
					// HPR400-family entry is reset, and it stays taken only if its Value appears
					// in ActiveHPRAddress. NumberOfHPRs and ActiveHPRAddress must therefore
					// already describe the remaining HPR before this release is made; otherwise an
					// address that is still in use would be freed.
					foreach (Beacon_Address hpr in s__AllAddresses)
					{
						if (hpr.ChannelInformation.ChannelType.IsSubclassOf(typeof(HPR400InterrogateChannel)) ||
							(hpr.ChannelInformation.ChannelType == typeof(HPR400InterrogateChannel)))
						{
							// Compares Value only, not channel type, so any active entry with the
							// same Value keeps this address reserved.
							if (ActiveHPRAddress.Exists(delegate (Beacon_Address n) { return n.Value == hpr.Value; }))
							{
								hpr.Available = false;
							}
							else
							{
								// Any HPR400-family entry not in ActiveHPRAddress is freed here,
								// including entries a previous group block had marked as taken.
								hpr.Available = true;
							}
						}
					}
				}
			}
			#endregion
		}
		/// <summary>
		/// acquires the address with the matching channel ID, setting it to not available
		/// </summary>
		/// <param name="beaconAddress">the channelID of the address to be acquired</param>
		public static void AcquireAddress(Beacon_Address beaconAddress)
		{
			// Returns without doing anything when beaconAddress is null or when no Available entry
			// matches it; in the second case nothing is reserved and no HPR blocking happens.
			Beacon_Address address = null;

			if (beaconAddress != null)
			{

				foreach (Beacon_Address currentAddress in s__AllAddresses)
				{
					// Only an entry that is still Available can be taken, matched by Value and
					// channel type. The loop stops at the first match, so a later entry with the
					// same Value and type is left untouched.
					if (currentAddress.Available && currentAddress.Value == beaconAddress.Value
						&& currentAddress.ChannelInformation.ChannelType == beaconAddress.ChannelInformation.ChannelType)
					{
						currentAddress.Available = false;
						address = currentAddress;
						break;
					}
				}
				if (address != null)
				{
					#region HPR Addresses
					// Subclasses of HPR400InterrogateChannel count as HPR400 here, as they do in
					// the release path.
					if (address.ChannelInformation.ChannelType.IsSubclassOf(typeof(HPR400InterrogateChannel)) ||
					   (address.ChannelInformation.ChannelType == typeof(HPR400InterrogateChannel)))
					{
						// Passes the caller's address, not the table entry, so the blocked group
						// is worked out from the argument's ChannelID.
						AcquireHPRAddresses(beaconAddress);
					}
					#endregion
				}
			}
		}


		/// <summary>
		/// acquires the appropriate HPR addresses (to avoid clashing) 
		/// </summary>
		/// <param name="beaconAddress">the channelID of the address that is about to be acquired</param>
		public static void AcquireHPRAddresses(Beacon_Address beaconAddress)
		{
			//if the number of HPRs being used is greater, start disabling some other addresses too.
			if (NumberOfHPRs > 1)
			{
				// Blocks addresses only once NumberOfHPRs exceeds 1, so the count must be raised
				// before the second HPR's address is acquired; with a single HPR, only the
				// acquired entry is reserved. The ID is split the same way as in ReleaseAddress.
				// Because the method is public it can be called without AcquireAddress, and it
				// then uses the argument's ID without checking the argument's channel type.
				int alignment1 = (beaconAddress.ChannelInformation.ChannelID / 100);
				int mainRange1 = (beaconAddress.ChannelInformation.ChannelID % 10);
				int subRange1 = (beaconAddress.ChannelInformation.ChannelID / 10);

				// Marks as taken every HPR400-family entry in the same group as the acquired one,
				// using the same three tests as ReleaseAddress, so ReleaseAddress for the same ID
				// frees exactly this set. Entries that are already taken stay taken. Example:
				// acquiring 1234 while two HPRs run blocks 1454 but not 1334.
				foreach (Beacon_Address hpr in s__AllAddresses)
				{
					if (hpr.ChannelInformation.ChannelType.IsSubclassOf(typeof(HPR400InterrogateChannel)) ||
						(hpr.ChannelInformation.ChannelType == typeof(HPR400InterrogateChannel)))
					{
						int alignment2 = (hpr.ChannelInformation.ChannelID / 100);
						int mainRange2 = (hpr.ChannelInformation.ChannelID % 10);
						int subRange2 = (hpr.ChannelInformation.ChannelID / 10);

						if ((subRange1 % 2) == 0)
						{
							if ((mainRange1 == mainRange2) && (subRange2 % 2) == 0)
							{
								if ((alignment1 % 2) == 0 && (alignment2 % 2) == 0)
								{
									hpr.Available = false;
								}
								else if ((alignment1 % 2) != 0 && (alignment2 % 2) != 0)
								{
									hpr.Available = false;
								}
							}
						}
						else if ((subRange1 % 2) == 1)
						{
							if ((mainRange1 == mainRange2) && (subRange2 % 2) != 0)
							{
								if ((alignment1 % 2) == 0 && (alignment2 % 2) == 0)
								{
									hpr.Available = false;
								}
								else if ((alignment1 % 2) != 0 && (alignment2 % 2) != 0)
								{
									hpr.Available = false;
								}
							}
						}
					}
				}
			}
		}

		#region Get Next Available Address Function
		/// <summary>
		/// Get an available address of the specified type.  Note: if one of methods as below are "not implemented"
		/// will return null
		/// </summary>
		/// <param name="addressType">the addressing type to be found</param>
		/// <param name="bInitialUpdate">should be passed in as true when for the initial update validation in Beacon::Update method</param>
		/// <returns></returns>
		public static Beacon_Address GetNextAvailableAddress(AddressingType addressType, bool bInitialUpdate = false)
		{
			// Proposes a free address for a device family without reserving it. The caller must
			// pass the result to AcquireAddress, otherwise repeated calls keep returning the same
			// entry. bInitialUpdate changes the search only for AvTrak6 and Compatt6.
			Beacon_Address address = null;

			// When a family has no free address, AvTrak2, AvTrak6, Compatt5, Compatt6 and WMT
			// return null, while AODC, HPR, NanoResponder, WSM and WSM6 return a new
			// Beacon_Address built from 0 that is not part of the table. SST and OBC ignore
			// availability altogether.
			switch (addressType)
			{
				case AddressingType.AvTrak2:
					address = GetNextAvailableAvTrak2Address();
					break;
				case AddressingType.AvTrak6:
					address = GetNextAvailableAvTrak6Address(bInitialUpdate);
					break;
				case AddressingType.Compatt5:
					address = GetNextAvailableCompatt5Address();
					break;
				case AddressingType.Compatt6:
					address = GetNextAvailableCompatt6Address(bInitialUpdate);
					break;
				case AddressingType.AODC:
					address = GetNextAvailableAODCAddress();
					break;
				case AddressingType.HPR:
					address = GetNextAvailableHPRAddress();
					break;
				case AddressingType.NanoResponder:
					address = GetNextAvailableNanoResponderAddress();
					break;
				case AddressingType.OBC:
					address = GetNextAvailableOBCAddress();
					break;
				case AddressingType.SST:
					address = GetNextAvailableSSTAddress();
					break;
				case AddressingType.WMT:
					address = GetNextAvailableWMTAddress();
					break;
				case AddressingType.WSM:
					address = GetNextAvailableWSMAddress();
					break;
				case AddressingType.WSM6:
					address = GetNextAvailableWSM6Address();
					break;
				// DPT, DPTi, Nodal and any other family without its own case end up here. They get
				// the first free address of any channel type in table order, or null if none is
				// free.
				case AddressingType.Unknown:
				default:
					//find the next available
					foreach (Beacon_Address currentAddress in s_allAddresses)
					{
						if (currentAddress.Available)
						{
							address = currentAddress;
							break;
						}
					}
					break;
			}
			return address;
		}
		#endregion

		#region Collection of Addresses per addressing type
		/// <summary>
		/// Fills addresses with the choices to show for a device of the given family, including the
		/// channel the device uses now, and returns the first free one. The ref argument is
		/// replaced by a new list, so a list the caller already holds is never changed.
		/// </summary>
		public static Beacon_Address GetAvailableAddresses(AddressingType addressType, Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			Beacon_Address firstAvailableAddress = null;

			// A fresh list is made before dispatching, so a family without a case below, such as
			// Unknown, returns null together with an empty list.
			addresses = new List<Beacon_Address>();

			switch (addressType)
			{

				case AddressingType.AODC:
					firstAvailableAddress = GetAvailableAODCAddresses(currentAddress, ref addresses);
					break;
				case AddressingType.AvTrak2:
					firstAvailableAddress = GetAvailableAvTrak2Addresses(currentAddress, ref addresses);
					break;
				case AddressingType.AvTrak6:
					firstAvailableAddress = GetAvailableAvTrak6Addresses(currentAddress, ref addresses);
					break;
				case AddressingType.Compatt6:
					firstAvailableAddress = GetAvailableCompatt6Addresses(currentAddress, ref addresses);
					break;
				case AddressingType.Compatt5:
					firstAvailableAddress = GetAvailableCompatt5Addresses(currentAddress, ref addresses);
					break;
				case AddressingType.DPT:
					firstAvailableAddress = GetAvailableDPTAddresses(currentAddress, ref addresses);
					break;
				case AddressingType.DPTi:
					firstAvailableAddress = GetAvailableDPTiAddresses(currentAddress, ref addresses);
					break;
				case AddressingType.HPR:
					firstAvailableAddress = GetAvailableHPRAddresses(ref addresses);
					break;
				case AddressingType.NanoResponder:
					firstAvailableAddress = GetAvailableNanoResponderAddresses(currentAddress, ref addresses);
					break;
				case AddressingType.OBC:
					firstAvailableAddress = GetAvailableOBCAddresses(ref addresses);
					break;
				case AddressingType.SST:
					firstAvailableAddress = GetAvailableSSTAddresses(ref addresses);
					break;
				case AddressingType.WMT:
					firstAvailableAddress = GetAvailableWMTAddresses(currentAddress, ref addresses);
					break;
				case AddressingType.WSM:
					firstAvailableAddress = GetAvailableWSMAddresses(currentAddress, ref addresses);
					break;
				case AddressingType.WSM6:
					firstAvailableAddress = GetAvailableWSM6Addresses(currentAddress, ref addresses);
					break;
				case AddressingType.Nodal:
					firstAvailableAddress = GetAvailableNodalAddresses(currentAddress, ref addresses);
					break;
				default:
					break;
			}
			return firstAvailableAddress;
		}
		#endregion

		#region Collection of Addresses per addressing type West
		/// <summary>
		/// Gets a list of available address' for WSM6 beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableWSM6Addresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// The WSM6 list offers wideband reply channels and both WSM6 and WSM quick-set
			// channels within the value limits below, plus the device's current channel.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			// Every family helper follows the same two-phase pattern. While the family cache is
			// empty, the whole table is filtered and a copy of the result becomes the cache at the
			// end. Once the cache exists, only the cache is walked, and the first free entry found
			// replaces addresses with a full copy of the cache and ends the loop. A cache
			// therefore reflects the table as it was at the first call: entries that were taken
			// then, other than the current one, never join it.
			if (s_WSM6Addresses.Count > 0)
				allAddresses = s_WSM6Addresses;
			else
				allAddresses = s__AllAddresses;

			//adding available WSMAddresses that aren't used/reserved due to what is being simulated
			foreach (Beacon_Address currentOtherAddress in allAddresses)
			{
				// An entry qualifies if it is free or if it has the same ChannelInformation
				// (compared with ==) as currentAddress, so the device's own channel stays
				// selectable even though it is taken. currentAddress is read only for entries that
				// are taken, and it must be non-null when that happens.
				if (currentOtherAddress.Available || (currentAddress.ChannelInformation != null && currentOtherAddress.ChannelInformation == currentAddress.ChannelInformation))
				{
					if (currentOtherAddress.ChannelInformation is WidebandIndividualReplyChannel || currentOtherAddress.ChannelInformation is WSM6QuickSetChannel || currentOtherAddress.ChannelInformation is WSMQuickSetChannel)
					{
						// && binds tighter than ||, so this keeps values up to 3300 and values
						// from 5000 up to but not including 5001.
						if (currentOtherAddress.Value <= 3300 || currentOtherAddress.Value >= 5000 && currentOtherAddress.Value < 5001)
						{
							// Only the first free match becomes the result, both while the cache
							// is first being built and once it exists. Once the cache exists, the
							// loop also stops at that first free match.
							if (currentOtherAddress.Available && firstAvailableAddress == null)
							{
								firstAvailableAddress = currentOtherAddress;
								if (s_WSM6Addresses.Count > 0)
								{
									addresses = new List<Beacon_Address>(s_WSM6Addresses);
									break;
								}
							}

							addresses.Add(currentOtherAddress);
						}
					}
				}

			}
			// Only the first call stores a cache, even if the list it built is short. If the list
			// is empty, the cache stays empty and the next call filters the full table again.
			if (s_WSM6Addresses.Count < 1)
				s_WSM6Addresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for WSM beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableWSMAddresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			//Non-Quickset Addresses can only be on addresses up to 1514
			int maxAddressValue = 1514;

			// WSM quick-set channels are always offered. Wideband reply channels are added only
			// when ProductSettings allows non-quick-set WSM channels, and only those with a
			// ChannelID of at most 1514.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_WSMAddresses.Count > 0)
				allAddresses = s_WSMAddresses;
			else
				allAddresses = s__AllAddresses;

			//adding available WSMAddresses that aren't used/reserved due to what is being simulated
			foreach (Beacon_Address currentOtherAddresses in allAddresses)
			{
				// Entries without ChannelInformation are skipped, so every type and ID test below
				// has a channel to read.
				if (currentOtherAddresses.ChannelInformation != null)
				{
					if (currentOtherAddresses.Available || (currentAddress.ChannelInformation != null && currentOtherAddresses.ChannelInformation == currentAddress.ChannelInformation))
					{
						if (currentOtherAddresses.ChannelInformation is WSMQuickSetChannel)
						{
							// The first free quick-set channel becomes the result; during a cached
							// call it also ends the loop, with the whole cache as the list.
							if (currentOtherAddresses.Available && firstAvailableAddress == null)
							{
								firstAvailableAddress = currentOtherAddresses;
								if (s_WSMAddresses.Count > 0)
								{
									addresses = new List<Beacon_Address>(s_WSMAddresses);
									break;
								}
							}
							addresses.Add(currentOtherAddresses);
						}
					}

					// Wideband reply channels are considered only when this setting returns true.
					// The first free one becomes the result only if no free quick-set channel came
					// before it.
					if (ProductSettings.SupportsWSMNonQuicksetChannels())
					{
						if (currentOtherAddresses.Available || (currentAddress.ChannelInformation != null && currentOtherAddresses.ChannelInformation == currentAddress.ChannelInformation))
						{
							if (currentOtherAddresses.ChannelInformation is Ixmebex.Acoustics.WidebandIndividualReplyChannel)
							{
								// The result is chosen before the 1514 limit below is applied, so
								// a free wideband channel with a larger ChannelID can be returned
								// while being left out of addresses.
								if (currentOtherAddresses.Available && firstAvailableAddress == null)
								{
									firstAvailableAddress = currentOtherAddresses;
									if (s_WSMAddresses.Count > 0)
									{
										addresses = new List<Beacon_Address>(s_WSMAddresses);
										break;
									}
								}

								if (currentOtherAddresses.ChannelInformation.ChannelID <= maxAddressValue)
								{
									addresses.Add(currentOtherAddresses);
								}
							}
						}
					}
				}
			}
			if (s_WSMAddresses.Count < 1)
				s_WSMAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for WMT beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableWMTAddresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// Offers wideband reply and Type4 quick-set channels whose Value is below 3200 or at
			// least 5000. Entries are compared with currentAddress without a null check, so
			// currentAddress must be non-null whenever a taken entry is reached.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_WMTAddresses.Count > 0)
				allAddresses = s_WMTAddresses;
			else
				allAddresses = s__AllAddresses;

			//adding available WMTAddresses
			foreach (Beacon_Address currentWMTAddress in allAddresses)
			{
				if (currentWMTAddress.Available || currentWMTAddress.ChannelInformation == currentAddress.ChannelInformation)
				{
					if (currentWMTAddress.ChannelInformation is WidebandIndividualReplyChannel ||
						currentWMTAddress.ChannelInformation is Type4QuickSet)
					{
						// The value test comes before the result is chosen, so the returned
						// address is always one of the listed entries.
						if (currentWMTAddress.Value < 3200 || currentWMTAddress.Value >= 5000)
						{
							if (currentWMTAddress.Available && firstAvailableAddress == null)
							{
								firstAvailableAddress = currentWMTAddress;
								if (s_WMTAddresses.Count > 0)
								{
									addresses = new List<Beacon_Address>(s_WMTAddresses);
									break;
								}
							}

							addresses.Add(currentWMTAddress);
						}
					}
				}
			}
			if (s_WMTAddresses.Count < 1)
				s_WMTAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for SST beacons, including the current
		/// </summary>
		/// <returns></returns>
		private static Beacon_Address GetAvailableSSTAddresses(ref List<Beacon_Address> addresses)
		{
			// Availability is not checked, so every SST interrogate entry is offered and no
			// currentAddress is needed, because taken channels stay in the list anyway.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_SSTAddresses.Count > 0)
				allAddresses = s_SSTAddresses;
			else
				allAddresses = s__AllAddresses;

			//adding available SSTAddresses
			foreach (Beacon_Address currentSSTAddresses in allAddresses)
			{
				if (currentSSTAddresses.ChannelInformation is SSTInterrogateChannel)
				{
					// Only the first match becomes the result, both while the cache is first
					// built and once it exists.
					if (firstAvailableAddress == null)
						firstAvailableAddress = currentSSTAddresses;

					if (s_SSTAddresses.Count > 0)
					{
						addresses = new List<Beacon_Address>(s_SSTAddresses);
						break;
					}
					else
					{
						addresses.Add(currentSSTAddresses);
					}
				}
			}
			if (s_SSTAddresses.Count < 1)
				s_SSTAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for NanoResponder beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableNanoResponderAddresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			//there is only one address a Nanoresponder can ever have so it is not available
			Beacon_Address firstAvailableAddress = new Beacon_Address(101, SignalType.M20FSK, Frequency_Band.Low);

			// The address this method returns is always the new one built from 101, M20FSK and the
			// Low band, never a table entry and never null; only the list depends on the table.
			addresses.Clear();

			// Once a cache exists it is handed out unchanged, with no availability check at all.
			if (s_NanoResponderAddresses.Count > 0)
			{
				// If already in test, then use the same option for all of the beacons we are adding
				addresses = new List<Beacon_Address>(s_NanoResponderAddresses);
			}
			else
			{
				// Only add ones in the "first" test group
				foreach (Beacon_Address currentNanoAddresses in s__AllAddresses)
				{
					// currentAddress must carry ChannelInformation for anything to be offered. If
					// it is null, the list stays empty and no cache is stored, so the next call
					// scans the table again.
					if (currentAddress.ChannelInformation != null)
					{
						if (currentNanoAddresses.Available || currentNanoAddresses.ChannelInformation == currentAddress.ChannelInformation)
						{
							if (currentNanoAddresses.ChannelInformation is NanoResponderType4QuickSet)
								addresses.Add(currentNanoAddresses);
						}
					}
				}
			}
			if (s_NanoResponderAddresses.Count < 1)
				s_NanoResponderAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for HPR beacons, including the current
		/// </summary>
		/// <returns></returns>
		private static Beacon_Address GetAvailableHPRAddresses(ref List<Beacon_Address> addresses)
		{
			// Every HPR400 or HPR300 interrogate entry is offered whether it is free or not, so no
			// currentAddress is needed. The result is the first free entry, or null if all are
			// taken, in which case a cached call still lists the whole cache.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_HPRAddresses.Count > 0)
				allAddresses = s_HPRAddresses;
			else
				allAddresses = s__AllAddresses;

			//adding available HPRAddressess
			foreach (Beacon_Address currentHPRAddress in allAddresses)
			{
				// Entries blocked by AcquireHPRAddresses stay in the list but cannot become the
				// result, because they are marked as taken.
				if (currentHPRAddress.ChannelInformation is HPR400InterrogateChannel || currentHPRAddress.ChannelInformation is HPR300InterrogateChannel)
				{
					if (currentHPRAddress.Available && firstAvailableAddress == null)
					{
						firstAvailableAddress = currentHPRAddress;
						if (s_HPRAddresses.Count > 0)
						{
							addresses = new List<Beacon_Address>(s_HPRAddresses);
							break;
						}
					}

					addresses.Add(currentHPRAddress);
				}
			}
			if (s_HPRAddresses.Count < 1)
				s_HPRAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for OBC beacons, including the current
		/// </summary>
		/// <returns></returns>
		private static Beacon_Address GetAvailableOBCAddresses(ref List<Beacon_Address> addresses)
		{
			// Works like the SST helper, for OBC interrogate channels: availability is ignored,
			// and both the first build and a cached call return the first OBC entry, a cached
			// call together with the whole cache.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_OBCAddresses.Count > 0)
				allAddresses = s_OBCAddresses;
			else
				allAddresses = s__AllAddresses;

			//adding available OBCAddresses
			foreach (Beacon_Address currentOBCAddresses in allAddresses)
			{
				if (currentOBCAddresses.ChannelInformation is OBCInterrogateChannel)
				{
					if (firstAvailableAddress == null)
						firstAvailableAddress = currentOBCAddresses;

					if (s_OBCAddresses.Count > 0)
					{
						addresses = new List<Beacon_Address>(s_OBCAddresses);
						break;
					}
					else
					{
						addresses.Add(currentOBCAddresses);
					}
				}
			}
			if (s_OBCAddresses.Count < 1)
				s_OBCAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		#endregion

		#region Collection of available addresses per addressing type East
		/// <summary>
		/// Gets a list of available address' for DPTi beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableDPTiAddresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// Offers DPT quick-set and wideband reply channels whose ChannelID is at most 1514,
			// plus the current channel. As in the WSM helper, the returned free entry is chosen
			// before that limit is applied, so it may be missing from the list.
			int maxAddressValue = 1514;

			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_DPTiAddresses.Count > 0)
				allAddresses = s_DPTiAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentDPTi in allAddresses)
			{
				if (currentDPTi.Available || currentDPTi.ChannelInformation == currentAddress.ChannelInformation)
				{
					// Channels of any other type are never offered here, even when they are free.
					if (currentDPTi.ChannelInformation is DPTQuickSetChannel || currentDPTi.ChannelInformation is WidebandIndividualReplyChannel) //only add channels that can be used with a DPTi
					{
						if (currentDPTi.Available && firstAvailableAddress == null)
						{
							firstAvailableAddress = currentDPTi;
							if (s_DPTiAddresses.Count > 0)
							{
								addresses = new List<Beacon_Address>(s_DPTiAddresses);
								break;
							}
						}

						if (currentDPTi.ChannelInformation.ChannelID <= maxAddressValue)
						{
							addresses.Add(currentDPTi);
						}
					}
				}
			}
			if (s_DPTiAddresses.Count < 1)
				s_DPTiAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}


		/// <summary>
		/// Gets a list of available address' for AvTrak6 beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableAvTrak6Addresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// Offers wideband reply channels whose Value is below 3200 or at least 5000, plus the
			// device's current channel. currentAddress must be non-null whenever a taken entry is
			// reached.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_AvTrak6Addresses.Count > 0)
				allAddresses = s_AvTrak6Addresses;
			else
				allAddresses = s__AllAddresses;

			//adding available AvTrak6
			foreach (Beacon_Address currentAddressInList in allAddresses)
			{
				if (currentAddressInList.Available || currentAddressInList.ChannelInformation == currentAddress.ChannelInformation)
				{
					if (currentAddressInList.ChannelInformation is WidebandIndividualReplyChannel) //only add channels that can be used with a AvTrak6
					{
						// The value test comes before the result is chosen, so the returned
						// address is always one of the listed entries.
						if (currentAddressInList.Value < 3200 || currentAddressInList.Value >= 5000)
						{
							if (currentAddressInList.Available && firstAvailableAddress == null)
							{
								firstAvailableAddress = currentAddressInList;
								if (s_AvTrak6Addresses.Count > 0)
								{
									addresses = new List<Beacon_Address>(s_AvTrak6Addresses);
									break;
								}
							}

							addresses.Add(currentAddressInList);
						}
					}
				}
			}
			if (s_AvTrak6Addresses.Count < 1)
				s_AvTrak6Addresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for AvTrak2 beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableAvTrak2Addresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			//AvTrak2 can only be on addresses up to 1514
			int maxAddressValue = 1514;

			// The 1514 limit here is applied to Value, whereas the DPT, DPTi and Compatt5 helpers
			// apply theirs to ChannelID.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_AvTrak2Addresses.Count > 0)
				allAddresses = s_AvTrak2Addresses;
			else
				allAddresses = s__AllAddresses;

			//adding available AvTrak2 Addresses
			foreach (Beacon_Address currentAvTrak2Addresses in allAddresses)
			{
				if (currentAvTrak2Addresses.Available || (currentAddress.ChannelInformation != null && currentAvTrak2Addresses.ChannelInformation == currentAddress.ChannelInformation))
				{
					// The type test and the limit are applied together before the result is
					// chosen, so the returned address is always in the list.
					if (currentAvTrak2Addresses.ChannelInformation is WidebandIndividualReplyChannel && currentAvTrak2Addresses.Value <= maxAddressValue) //only add channels that can be used with a AvTrak2
					{
						if (currentAvTrak2Addresses.Available && firstAvailableAddress == null)
						{
							firstAvailableAddress = currentAvTrak2Addresses;
							if (s_AvTrak2Addresses.Count > 0)
							{
								addresses = new List<Beacon_Address>(s_AvTrak2Addresses);
								break;
							}
						}

						addresses.Add(currentAvTrak2Addresses);
					}
				}
			}
			if (s_AvTrak2Addresses.Count < 1)
				s_AvTrak2Addresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for DPT beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableDPTAddresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// Uses the same filter as the DPTi helper, except that the DPTi_Tx_1 to DPTi_Tx_3
			// channels are never listed. A channel that passes the type test can still be returned
			// as the first free address, because the result is chosen before these limits.
			int maxAddressValue = 1514;

			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_DPTAddresses.Count > 0)
				allAddresses = s_DPTAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentDPT in allAddresses)
			{
				if (currentDPT.Available || currentDPT.ChannelInformation == currentAddress.ChannelInformation)
				{
					if (currentDPT.ChannelInformation is DPTQuickSetChannel || currentDPT.ChannelInformation is WidebandIndividualReplyChannel) //only add channels that can be used with a DPT
					{
						if (currentDPT.Available && firstAvailableAddress == null)
						{
							firstAvailableAddress = currentDPT;
							if (s_DPTAddresses.Count > 0)
							{
								addresses = new List<Beacon_Address>(s_DPTAddresses);
								break;
							}
						}
						// All four tests must hold for an entry to be listed; one with a ChannelID
						// of 1515 or one of the three DPTi transmit channels is left out.
						if (currentDPT.ChannelInformation.ChannelID <= maxAddressValue
							&& currentDPT.ChannelInformation.ChannelEnum != ChannelEnumerate.DPTi_Tx_1
							&& currentDPT.ChannelInformation.ChannelEnum != ChannelEnumerate.DPTi_Tx_2
							&& currentDPT.ChannelInformation.ChannelEnum != ChannelEnumerate.DPTi_Tx_3)
						{
							addresses.Add(currentDPT);
						}
					}
				}
			}
			if (s_DPTAddresses.Count < 1)
				s_DPTAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for Compatt5 beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableCompatt5Addresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			//Compatt5s can only be on addresses up to 1514
			int maxAddressValue = 1514;

			// Offers wideband reply channels with a ChannelID of at most 1514, plus the current
			// channel. The result is chosen before that limit is applied, so it may lie outside
			// the list.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_Compatt5Addresses.Count > 0)
				allAddresses = s_Compatt5Addresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentCompatt5 in allAddresses)
			{
				if (currentCompatt5.Available || currentCompatt5.ChannelInformation == currentAddress.ChannelInformation)
				{
					if (currentCompatt5.ChannelInformation is WidebandIndividualReplyChannel) //only add channels that can be used with a Compatt5
					{
						if (currentCompatt5.Available && firstAvailableAddress == null)
						{
							firstAvailableAddress = currentCompatt5;
							if (s_Compatt5Addresses.Count > 0)
							{
								addresses = new List<Beacon_Address>(s_Compatt5Addresses);
								break;
							}
						}

						if (currentCompatt5.ChannelInformation.ChannelID <= maxAddressValue
							)
						{
							addresses.Add(currentCompatt5);
						}
					}
				}
			}
			if (s_Compatt5Addresses.Count < 1)
				s_Compatt5Addresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for Compatt6 beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableCompatt6Addresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// Uses the same filter as the AvTrak6 helper: wideband reply channels with a Value
			// below 3200 or from 5000 up.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_Compatt6Addresses.Count > 0)
				allAddresses = s_Compatt6Addresses;
			else
				allAddresses = s__AllAddresses;

			//adding available Compatt6
			foreach (Beacon_Address currentCompatt6 in allAddresses)
			{
				if (currentCompatt6.Available || currentCompatt6.ChannelInformation == currentAddress.ChannelInformation)
				{
					if (currentCompatt6.ChannelInformation is WidebandIndividualReplyChannel) //only add channels that can be used with a Compatt6
					{
						// The value test comes before the result is chosen, so the result is
						// always in the list.
						if (currentCompatt6.Value < 3200 || currentCompatt6.Value >= 5000)
						{
							if (currentCompatt6.Available && firstAvailableAddress == null)
							{
								firstAvailableAddress = currentCompatt6;
								if (s_Compatt6Addresses.Count > 0)
								{
									addresses = new List<Beacon_Address>(s_Compatt6Addresses);
									break;
								}
							}

							addresses.Add(currentCompatt6);
						}
					}
				}
			}
			if (s_Compatt6Addresses.Count < 1)
				s_Compatt6Addresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for Nodal beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableNodalAddresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// Offers only nodal unique reply channels, which come from the slot and address loop
			// in CreateAddressTable (numbers requested from 10001 to 11595), plus the current
			// channel.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_NodalAddresses.Count > 0)
				allAddresses = s_NodalAddresses;
			else
				allAddresses = s__AllAddresses;

			//adding available Nodal
			foreach (Beacon_Address currentNodalAddresses in allAddresses)
			{
				if (currentNodalAddresses.Available || currentNodalAddresses.ChannelInformation == currentAddress.ChannelInformation)
				{
					if (currentNodalAddresses.ChannelInformation is NodalUniqueReplyChannel)
					{
						if (currentNodalAddresses.Available && firstAvailableAddress == null)
						{
							firstAvailableAddress = currentNodalAddresses;
							if (s_NodalAddresses.Count > 0)
							{
								addresses = new List<Beacon_Address>(s_NodalAddresses);
								break;
							}
						}

						addresses.Add(currentNodalAddresses);
					}
				}
			}
			if (s_NodalAddresses.Count < 1)
				s_NodalAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}

		/// <summary>
		/// Gets a list of available address' for AODC beacons, including the current
		/// </summary>
		/// <param name="currentAddress"></param>
		/// <returns></returns>
		private static Beacon_Address GetAvailableAODCAddresses(Beacon_Address currentAddress, ref List<Beacon_Address> addresses)
		{
			// Offers AODC channels that are free, plus the current channel.
			Beacon_Address firstAvailableAddress = null;
			addresses.Clear();
			List<Beacon_Address> allAddresses;

			if (s_AODCAddresses.Count > 0)
				allAddresses = s_AODCAddresses;
			else
				allAddresses = s__AllAddresses;

			//adding available AODCAddresses
			foreach (Beacon_Address currentAODCAddresses in allAddresses)
			{
				// Tested for every entry, so when currentAddress has no ChannelInformation nothing
				// is offered, null is returned and no cache is stored. currentAddress itself must
				// be non-null whenever the table is not empty.
				if (currentAddress.ChannelInformation != null)
				{
					if (currentAODCAddresses.Available || currentAODCAddresses.ChannelInformation == currentAddress.ChannelInformation)
					{
						if (currentAODCAddresses.ChannelInformation is AODCChannel)
						{
							if (currentAODCAddresses.Available && firstAvailableAddress == null)
							{
								firstAvailableAddress = currentAODCAddresses;
								if (s_AODCAddresses.Count > 0)
								{
									addresses = new List<Beacon_Address>(s_AODCAddresses);
									break;
								}
							}

							addresses.Add(currentAODCAddresses);
						}
					}
				}
			}
			if (s_AODCAddresses.Count < 1)
				s_AODCAddresses = new List<Beacon_Address>(addresses);

			return firstAvailableAddress;
		}
		#endregion

		#region Get next available addresses per addressing type
		/// <summary>
		/// Finds the next address available to be used for a Compatt5.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available address</returns>
		private static Beacon_Address GetNextAvailableCompatt5Address()
		{
			// Reads the family cache if GetAvailableAddresses has built one, otherwise the whole
			// table. None of these next-address helpers changes a flag, so the same entry keeps
			// being returned until it is acquired.
			Beacon_Address nextCompatt5Address = null;
			List<Beacon_Address> allAddresses;

			if (s_Compatt5Addresses.Count > 0)
				allAddresses = s_Compatt5Addresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentCompatt5Address in allAddresses)
			{
				// An entry must be a wideband reply channel that is not also an IQuickSetChannel.
				// No 1514 limit applies when the whole table is searched, so the proposal can
				// differ from what the list helper would offer.
				if (currentCompatt5Address.Available && currentCompatt5Address.ChannelInformation is WidebandIndividualReplyChannel && !(currentCompatt5Address.ChannelInformation is IQuickSetChannel))
				{ //is a non quickset wide band channel and is an available address then choose it
					nextCompatt5Address = currentCompatt5Address;
					break;
				}
			}
			return nextCompatt5Address;
		}

		/// <summary>
		/// Finds the next address available to be used for a Compatt6.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available Compatt6 address</returns>
		private static Beacon_Address GetNextAvailableCompatt6Address(bool bInitialUpdate = false)
		{
			Beacon_Address nextCompatt6Address = null;
			List<Beacon_Address> allAddresses;

			if (s_Compatt6Addresses.Count > 0)
				allAddresses = s_Compatt6Addresses;
			else
				allAddresses = s__AllAddresses;

			if (bInitialUpdate)
			{
				// Narrows the search to Value 2400–3014 or 5100–6214, both inclusive: 2405 and
				// 6214 qualify, while 3101 and 5000 do not. If nothing in those ranges is free,
				// the result is null even when other free wideband channels exist.
				List<Beacon_Address> addressRange = allAddresses.FindAll(a => (a.Value >= 2400 && a.Value <= 3014) || (a.Value >= 5100 && a.Value <= 6214)); //This method is called many times to get a new free address to use. this is a quicker search.
				foreach (Beacon_Address currentCompatt6Address in addressRange)
				{
					if (currentCompatt6Address.Available && currentCompatt6Address.ChannelInformation is WidebandIndividualReplyChannel && !(currentCompatt6Address.ChannelInformation is IQuickSetChannel))
					{ //is a non quickset wide band channel and is an available address then choose it
						nextCompatt6Address = currentCompatt6Address;
						break;
					}
				}
			}
			else
			{
				foreach (Beacon_Address currentCompatt6Address in allAddresses)
				{
					// Without bInitialUpdate, the search covers every entry with no value range.
					if (currentCompatt6Address.Available && currentCompatt6Address.ChannelInformation is WidebandIndividualReplyChannel && !(currentCompatt6Address.ChannelInformation is IQuickSetChannel))
					{ //is a non quickset wide band channel and is an available address then choose it
						nextCompatt6Address = currentCompatt6Address;
						break;
					}
				}
			}
			return nextCompatt6Address;
		}

		/// <summary>
		/// Finds the next address available to be used for a AODC.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available AODC address</returns>
		private static Beacon_Address GetNextAvailableAODCAddress()
		{
			// Starts from a placeholder built from 0, OPSK and the Low band, which is returned
			// unchanged when no free AODC channel is found, so this path never yields null.
			Beacon_Address addresses = new Beacon_Address(0, SignalType.OPSK, Frequency_Band.Low);
			List<Beacon_Address> allAddresses;

			if (s_AODCAddresses.Count > 0)
				allAddresses = s_AODCAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentAODCAddress in allAddresses)
			{
				if (currentAODCAddress.Available && currentAODCAddress.ChannelInformation is AODCChannel)
				{
					addresses = currentAODCAddress;
					break;
				}
			}
			return addresses;
		}

		/// <summary>
		/// Finds the next address available to be used for a WMT.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available WMT address</returns>
		private static Beacon_Address GetNextAvailableWMTAddress()
		{
			// Unlike GetAvailableWMTAddresses, no Value range is applied when the whole table is
			// searched, so any free wideband or Type4 quick-set channel may be proposed; the
			// result is null if none is free.
			Beacon_Address addresses = null;
			List<Beacon_Address> allAddresses;

			if (s_WMTAddresses.Count > 0)
				allAddresses = s_WMTAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentWMTAddress in allAddresses)
			{
				if (currentWMTAddress.Available == true)
				{
					if (currentWMTAddress.ChannelInformation is WidebandIndividualReplyChannel ||
						   currentWMTAddress.ChannelInformation is Type4QuickSet)
					{
						addresses = currentWMTAddress;
						break;
					}
				}
			}
			return addresses;
		}

		/// <summary>
		/// Finds the next address available to be used for a WSM6.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available WSM6 address</returns>
		private static Beacon_Address GetNextAvailableWSM6Address()
		{
			// Returns a placeholder built from 0 when nothing matches. When the whole table is
			// searched, WSM6 quick-set channels come before wideband ones in table order, and no
			// Value limit applies.
			Beacon_Address addresses = new Beacon_Address(0);
			List<Beacon_Address> allAddresses;

			if (s_WSM6Addresses.Count > 0)
				allAddresses = s_WSM6Addresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentWSM6Address in allAddresses)
			{
				if (currentWSM6Address.Available == true)
				{
					if (currentWSM6Address.ChannelInformation is WSM6QuickSetChannel ||
						currentWSM6Address.ChannelInformation is WidebandIndividualReplyChannel)
					{
						addresses = currentWSM6Address;
						break;
					}
				}
			}
			return addresses;
		}

		/// <summary>
		/// Finds the next address available to be used for a WSM.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available WSM address</returns>
		private static Beacon_Address GetNextAvailableWSMAddress()
		{
			// Takes whichever qualifying entry comes first. In the full table, and in a cache
			// built from it, every quick-set channel comes before the wideband ones, so a wideband
			// channel is proposed only when no WSM quick-set channel is free and ProductSettings
			// allows non-quick-set channels.
			Beacon_Address address = new Beacon_Address(0);
			List<Beacon_Address> allAddresses;

			if (s_WSMAddresses.Count > 0)
				allAddresses = s_WSMAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentWSMAddress in allAddresses)
			{
				if (currentWSMAddress.Available && currentWSMAddress.ChannelInformation is WSMQuickSetChannel)
				{ //is a WSMQuickSet and available then choose it
					address = currentWSMAddress;
					break;
				}
				if(ProductSettings.SupportsWSMNonQuicksetChannels() && 
					currentWSMAddress.Available && 
					currentWSMAddress.ChannelInformation is WidebandIndividualReplyChannel)
				{
					//is a WidebandIndivChannel and available then choose it
					address = currentWSMAddress;
					break;
				}
			}
			return address;
		}

		/// <summary>
		/// Finds the next address available to be used for a SST.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available SST address</returns>
		private static Beacon_Address GetNextAvailableSSTAddress()
		{
			// Availability is not checked: the first SST interrogate entry is always proposed,
			// even if it is taken. The placeholder built from 0 is returned only when no such
			// entry exists.
			Beacon_Address addresses = new Beacon_Address(0);
			List<Beacon_Address> allAddresses;

			if (s_SSTAddresses.Count > 0)
				allAddresses = s_SSTAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentSSTAddress in allAddresses)
			{
				if (currentSSTAddress.ChannelInformation is SSTInterrogateChannel)
				{
					addresses = currentSSTAddress;
					break;
				}
			}
			return addresses;
		}

		/// <summary>
		/// Finds the next address available to be used for a AvTrak6.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available AvTrak6 address</returns>
		private static Beacon_Address GetNextAvailableAvTrak6Address(bool bInitialUpdate = false)
		{
			Beacon_Address nextAvTrak6Address = null;
			List<Beacon_Address> allAddresses;

			if (s_AvTrak6Addresses.Count > 0)
				allAddresses = s_AvTrak6Addresses;
			else
				allAddresses = s__AllAddresses;

			if (bInitialUpdate)
			{
				// Uses the same value ranges as the Compatt6 search, but quick-set channels are
				// not excluded here; the result is null if nothing in those ranges is free.
				List<Beacon_Address> addressRange = allAddresses.FindAll(a => (a.Value >= 2400 && a.Value <= 3014) || (a.Value >= 5100 && a.Value <= 6214)); //This method is called many times to get a new free address to use. this is a quicker search.
				foreach (Beacon_Address currentAvTrak6Address in addressRange)
				{
					if (currentAvTrak6Address.Available && currentAvTrak6Address.ChannelInformation is WidebandIndividualReplyChannel)
					{ //is a wide band channel and is an available address then choose it
						nextAvTrak6Address = currentAvTrak6Address;
						break;
					}
				}
			}
			else
			{
				foreach (Beacon_Address currentAvTrak6Address in allAddresses)
				{
					if (currentAvTrak6Address.Available && currentAvTrak6Address.ChannelInformation is WidebandIndividualReplyChannel)
					{ //is a wide band channel and is an available address then choose it
						nextAvTrak6Address = currentAvTrak6Address;
						break;
					}
				}
			}
			return nextAvTrak6Address;
		}

		/// <summary>
		/// Finds the next address available to be used for an AvTrak2.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available AvTrak2 address</returns>
		private static Beacon_Address GetNextAvailableAvTrak2Address()
		{
			// When no cache exists yet, any free wideband reply channel may be proposed, including
			// ones above the 1514 limit the list helper applies; the result is null if none is
			// free.
			Beacon_Address nextAvTrak2Address = null;
			List<Beacon_Address> allAddresses;

			if (s_AvTrak2Addresses.Count > 0)
				allAddresses = s_AvTrak2Addresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentAvTrak2Address in allAddresses)
			{
				if (currentAvTrak2Address.Available && currentAvTrak2Address.ChannelInformation is WidebandIndividualReplyChannel)
				{ //is a wide band channel and available then choose it
					nextAvTrak2Address = currentAvTrak2Address;
					break;
				}
			}
			return nextAvTrak2Address;
		}

		/// <summary>
		/// Finds the next address available to be used for a OBC.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available OBC address</returns>
		private static Beacon_Address GetNextAvailableOBCAddress()
		{
			// Availability is not checked: the first OBC interrogate entry is always proposed, and
			// the placeholder built from 0 is returned only when there is none.
			Beacon_Address addresses = new Beacon_Address(0);
			List<Beacon_Address> allAddresses;

			if (s_OBCAddresses.Count > 0)
				allAddresses = s_OBCAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentOBCAddress in allAddresses)
			{
				if (currentOBCAddress.ChannelInformation is OBCInterrogateChannel)
				{
					addresses = currentOBCAddress;
					break;
				}
			}
			return addresses;
		}

		/// <summary>
		/// Finds the next address available to be used for a NanoResponder.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available NanoResponder address</returns>
		private static Beacon_Address GetNextAvailableNanoResponderAddress()
		{
			// The placeholder built from 0 is returned when no free NanoResponder quick-set
			// channel is found. This differs from GetAvailableNanoResponderAddresses, which always
			// returns the fixed 101 address.
			Beacon_Address address = new Beacon_Address(0);
			List<Beacon_Address> allAddresses;

			if (s_NanoResponderAddresses.Count > 0)
				allAddresses = s_NanoResponderAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentNanoResponderAddress in allAddresses)
			{
				if (currentNanoResponderAddress.Available && currentNanoResponderAddress.ChannelInformation is NanoResponderType4QuickSet)
				{ //is a NanoResponder quickset channel and is available so choose it
					address = currentNanoResponderAddress;
					break;
				}
			}
			return address;

		}

		/// <summary>
		/// Finds the next address available to be used for an HPR.
		/// Will not use or alter the used address.
		/// </summary>
		/// <returns>new available HPR address</returns>
		private static Beacon_Address GetNextAvailableHPRAddress()
		{
			// Proposes the first free HPR400 or HPR300 entry. Group members blocked by
			// AcquireHPRAddresses are skipped because they are marked as taken, and the
			// placeholder built from 0 is returned when none is free.
			Beacon_Address address = new Beacon_Address(0);
			List<Beacon_Address> allAddresses;

			if (s_HPRAddresses.Count > 0)
				allAddresses = s_HPRAddresses;
			else
				allAddresses = s__AllAddresses;

			foreach (Beacon_Address currentHPR in allAddresses)
			{
				if (currentHPR.Available)
				{
					if (currentHPR.ChannelInformation is HPR400InterrogateChannel || currentHPR.ChannelInformation is HPR300InterrogateChannel)
					{ //is an HPR400 or HPR300 interrogate channel and is available so choose it
						address = currentHPR;
						break;
					}
				}
			}
			return address;
		}
		#endregion
	}
}

/*
 * Defines a nano-responder quick-set channel built the same way as Type4QuickSet. It stores an
 * address, a turnaround time and a reply channel on top of a common wideband interrogation
 * channel, and forces the GenericWideband signal type.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class NanoResponderType4QuickSet : WidebandCommonInterrogateChannel, IQuickSetChannel
	{
		#region Constructor

		public NanoResponderType4QuickSet( int nAddress, ChannelEnumerate eChannelID, int nChannelNum, int nFamily, double dTAT, IChannel iReplyChannel )
									: base( eChannelID, nChannelNum, nFamily, Frequency_Band.FB_V )
		{
			Address = nAddress;
			TurnAroundTime = dTAT;
			ReplyChannel = iReplyChannel;
			// Overwrites the CIS, IIS or IRS choice the base made from the family.
			m_eSignalType = SignalType.GenericWideband;
			m_frequencyBand = Frequency_Band.FB_V;
		}
		#endregion

		#region IQuickSetChannel Members

		public int Address
		{
			get;
			set;
		}

		public double TurnAroundTime
		{
			get;
			set;
		}

		public IChannel ReplyChannel
		{
			get;
			set;
		}

		/// <summary>
		/// The mode flag has no effect; the stored turnaround time is always returned.
		/// </summary>
		public double GetTurnAroundTime(bool bResponderMode)
		{
			return TurnAroundTime;
		}

		#endregion
	}// Type4QuickSet : WidebandCommonInterrogateChannel, IQuickSetChannel
}// Ixmebex.Acoustics

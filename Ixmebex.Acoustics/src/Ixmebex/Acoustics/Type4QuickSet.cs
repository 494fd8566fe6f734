/*
 * Defines a quick-set interrogation channel that adds an address, a turnaround time and a reply
 * channel to a common wideband interrogation channel. The bases derive the ID and frequency from
 * family and channel number. This constructor then replaces the family-based signal type with
 * GenericWideband.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class Type4QuickSet : WidebandCommonInterrogateChannel, IQuickSetChannel
	{
		#region Constructor

		public Type4QuickSet( int nAddress, ChannelEnumerate eChannelID, int nChannelNum, int nFamily, double dTAT, IChannel iReplyChannel )
									: base( eChannelID, nChannelNum, nFamily, Frequency_Band.FB_V )
		{
			Address = nAddress;
			TurnAroundTime = dTAT;
			ReplyChannel = iReplyChannel;
			// Runs after WidebandChannel has chosen CIS, IIS or IRS, so that choice is always
			// replaced. The pulse length and bandwidth picked by the base remain.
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
		/// Returns the stored TurnAroundTime and ignores the mode.
		/// </summary>
		public double GetTurnAroundTime(bool bResponderMode)
		{
			return TurnAroundTime;
		}

		#endregion
	}// Type4QuickSet : WidebandCommonInterrogateChannel, IQuickSetChannel
}// Ixmebex.Acoustics

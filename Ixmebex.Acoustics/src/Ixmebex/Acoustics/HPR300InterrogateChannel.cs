/*
 * Defines an HPR300 interrogation channel. It stores the reply channel's enum, uses the channel
 * number as its address, and sets the HPR300 signal type and FB_V band. The ReplyChannel object
 * and TurnAroundTime are left for the caller to set.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class HPR300InterrogateChannel : HPRChannel, IHPR300InterrogateChannel
	{
		#region Constructor

		public HPR300InterrogateChannel( ChannelEnumerate eChannelID, int nChannelNumber, int nFrequency, int nDuration, int nBandwidth, ChannelEnumerate eReplyChannel )
			: base( eChannelID, nChannelNumber, nFrequency, nDuration, nBandwidth )
		{
			m_eReplyChannel = eReplyChannel;
			// Address starts equal to the channel number but can be changed on its own afterwards.
			Address = nChannelNumber;
			m_eSignalType = SignalType.HPR300;
			m_frequencyBand = Frequency_Band.FB_V;
		}
		#endregion

		#region Public properties
		public virtual ChannelEnumerate HPRReplyChannel
		{
			get
			{
				return m_eReplyChannel;
			}
		}
		#endregion

		#region IHPR300InterrogateChannel Members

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
		/// Returns 30 in both modes and does not read the TurnAroundTime property.
		/// </summary>
		public double GetTurnAroundTime(bool bResponderMode)
		{
			return 30;
		}

		#endregion
		#region Private members
		private ChannelEnumerate m_eReplyChannel;
		#endregion// Private members
	}// HPR300InterrogateChannel : HPRChannel
}// Namespace Ixmebex.Acoustics

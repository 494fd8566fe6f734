/*
 * Defines a placeholder channel whose signal type is None and whose band is FB_Undefined, with
 * whatever single frequency it is given.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class Channel_Invalid : Channel
	{
		public Channel_Invalid( ChannelEnumerate eChannelID, int nChannelNum, int nFrequencyHz, int nDuration, int nBandwidth )
			: base( eChannelID, nChannelNum, nFrequencyHz, nDuration, nBandwidth )
		{
			m_eSignalType = SignalType.None;
			m_frequencyBand = Frequency_Band.FB_Undefined;
		}
	}// Channel_Invalid : Channel
}// Ixmebex.Acoustics

/*
 * Defines a single-frequency channel that sets only the band to FB_V and keeps the base SRS signal
 * type.
 */
using System;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class Channel_Ixmebex  : Channel
	{
		public Channel_Ixmebex( ChannelEnumerate eChannelID, int nChannelNum, int nFrequencyHz, int nDuration, int nBandwidth )
			: base( eChannelID, nChannelNum, nFrequencyHz, nDuration, nBandwidth )
		{
			m_frequencyBand = Frequency_Band.FB_V;
		}
	}// Channel_Ixmebex
}// Ixmebex.Acoustics

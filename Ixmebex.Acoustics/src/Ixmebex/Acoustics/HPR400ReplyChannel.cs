/*
 * Defines an HPR400 reply channel with one frequency, the HPR300 signal type and the FB_V band.
 */
using System;

using Ixmebex.Acoustics.Interfaces;


namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class HPR400ReplyChannel : Channel
	{
		public HPR400ReplyChannel( ChannelEnumerate eChannelID, int nChannelNumber, int nFrequency, int nDuration, int nBandwidth )
			: base( eChannelID, nChannelNumber, nFrequency, nDuration, nBandwidth )
		{
			m_eSignalType = SignalType.HPR300;
			m_frequencyBand = Frequency_Band.FB_V;
		}

	}// HPR400ReplyChannel : Channel
}// Ixmebex.Acoustics

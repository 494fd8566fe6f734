/*
 * Defines an HPR-derived channel whose constructor fixes the signal type to AODC and the band to
 * FB_V after the base stores the single frequency.
 */
using System;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class AODCChannel : HPRChannel, IAODCChannel
	{
		public AODCChannel( ChannelEnumerate eChannelID, int nChannelNum, int nFrequency, int nDuration, int  nBandwidth )
			: base( eChannelID, nChannelNum, nFrequency, nDuration, nBandwidth )
		{
			m_eSignalType = SignalType.AODC;
			m_frequencyBand = Frequency_Band.FB_V;
		}
	}// Class AODCChannel
}// Namespace Ixmebex.Acoustics

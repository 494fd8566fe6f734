/*
 * Defines a wideband navigation channel built through the channel-number-only WidebandChannel
 * constructor in V band. It then sets its own signal type and pulse length, and picks one of
 * sixteen frequencies from the channel number.
 */
using System;

using Ixmebex.Acoustics.Interfaces;


namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class WidebandNavigationChannel : WidebandChannel 
	{
		public WidebandNavigationChannel( ChannelEnumerate eChannelID, int nChannelNum )
			: base( eChannelID, nChannelNum, Frequency_Band.FB_V )
		{
			m_eSignalType = SignalType.IFMNCIS;
			m_nDataPayloadLengthMs = 0;
			m_nPulseLengthMs = 8;
			// Channels 128 and above switch to the IRS navigation type with a 16 ms pulse. Lower
			// channels keep CIS and 8 ms.
			if(nChannelNum >= 128)
			{
				m_nPulseLengthMs = 16;
				m_eSignalType = SignalType.IFMNIRS;
			}

			// Channel 45 gives 45 / 8 = 5, so the frequency is 25500 Hz. Channel 130 wraps to 2,
			// giving 0 and 20500 Hz.
			int nBandFrequency = nChannelNum %128 / 8 ;
			m_FrequencyHzList.Add( 20500 + (nBandFrequency * 1000) );
		}
	}// WidebandNavigationChannel : WidebandChannel 
}// Ixmebex.Acoustics

/*
 * Defines a common wideband interrogation channel. The base sets the ID and signal settings from
 * the family, and this constructor adds one frequency computed from the channel number alone.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class WidebandCommonInterrogateChannel : WidebandChannel, IWidebandInterrogateChannel
	{
		public WidebandCommonInterrogateChannel( ChannelEnumerate eChannelID, int nChannelNum, int nFamily, Frequency_Band band  ) 
			: base( eChannelID, nChannelNum, nFamily, band )
		{
			if( nChannelNum == 0 && nFamily == 0 )
			{
				// Channel 0 with family 0 uses 26500 Hz instead of the formula, which would give
				// 18750 Hz.
				m_FrequencyHzList.Add( 26500 );
			}
			else
			{
				// Adds 0.5 kHz per channel: channel 5 gives 21.25 kHz, stored as 21250 Hz. The
				// family and band do not affect the frequency.
				m_FrequencyHzList.Add( Convert.ToInt32( ( 18.75 + nChannelNum / 2.0 ) * 1000.0 ) );
			}
		}

		public virtual int Code
		{
			get
			{
				return m_nCode;
			}
		}

		#region Private members
		int m_nCode;
		#endregion
	}// WidebandCommonInterrogateChannel : WidebandChannel
}// Ixmebex.Acoustics

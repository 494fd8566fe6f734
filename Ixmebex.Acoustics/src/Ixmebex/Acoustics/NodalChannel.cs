/*
 * Abstract base for nodal channels. It starts with an empty frequency list, an 8 ms pulse and a
 * 400 Hz bandwidth, and sets the Nodal signal type. Subclass constructors then append the single
 * frequency.
 */
using System;
using System.Collections.Generic;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public abstract class NodalChannel : Channel
	{
		public NodalChannel( ChannelEnumerate eChannelID, int nChannel, int nGroup )
			: base( eChannelID, nChannel, new List<int>(), 8, 0 )
		{
			m_eSignalType = SignalType.Nodal;
			m_frequencyBand = Frequency_Band.FB_V;

			// Builds the ID as "1", a two-digit group and a two-digit channel; group 3, channel 7
			// gives "10307", which is 10307.
			m_nChannelID = Convert.ToInt32( string.Format( "{0:0}{1:00}{2:00}", 1, nGroup, nChannel ) );
			m_nBandwidthHz = 400;
		}

		public NodalChannel( ChannelEnumerate eChannelID, int nChannel )
			: base( eChannelID, nChannel, new List<int>(), 8, 0 )
		{
			m_eSignalType = SignalType.Nodal;
			// Without a group the ID is just the channel number, for example 7 → "07" → 7. The
			// band keeps the base default.
			m_nChannelID = Convert.ToInt32( string.Format( "{0:00}", nChannel ) );
			m_nBandwidthHz = 400;
		}
	}// NodalChannel : Channel
}// Sonardyen.Acoustics

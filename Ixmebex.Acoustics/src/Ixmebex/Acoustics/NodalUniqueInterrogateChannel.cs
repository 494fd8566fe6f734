/*
 * Defines a nodal interrogation channel for one group and channel. Its frequency is derived from a
 * combined group-and-channel ID.
 */
using System;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class NodalUniqueInterrogateChannel: NodalChannel, INodalUniqueInterrogateChannel
	{
		public NodalUniqueInterrogateChannel( ChannelEnumerate eChannelID, int nChannel, int nGroup )
			: base( eChannelID, nChannel, nGroup )
		{
			// Group 3, channel 7 gives "0307", which is 307.
			int nInterrogateID = Convert.ToInt32( string.Format( "{0:00}{1:00}", nGroup, nChannel ) );

			// Raises 23 kHz by 0.25 kHz for each whole 200 in the ID: 307 gives 1, so the result
			// is 23.25 kHz, stored as 23250 Hz.
			double frequencykHz = 23.0 + ( ( int ) ( nInterrogateID / 200.0 ) ) * 0.25;

			m_FrequencyHzList.Add( ( int )( frequencykHz * 1000.0 ) );
		}
	}// NodalUniqueInterrogateChannel : NodalChannel, INodalUniqueInterrogateChannel
}// Ixmebex.Acoustics

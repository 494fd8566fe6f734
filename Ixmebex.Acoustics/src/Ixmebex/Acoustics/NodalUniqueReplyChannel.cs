/*
 * Defines a nodal reply channel for one group and channel. Its frequency is derived the same way
 * as the interrogation channel's, but starts from 25.75 kHz.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class NodalUniqueReplyChannel : NodalChannel, INodalUniqueReplyChannel
	{
		public NodalUniqueReplyChannel( ChannelEnumerate eChannelID, int nChannel, int nGroup ) 
			: base( eChannelID, nChannel, nGroup )
		{
			int nInterrogateID = Convert.ToInt32( string.Format("{0:00}{1:00}", nGroup, nChannel ) );

			// Group 3, channel 7 gives ID 307, which truncates to 1 after dividing by 200, so the
			// result is 26.0 kHz, stored as 26000 Hz.
			double frequencykHz = 25.75 + ( ( int ) ( nInterrogateID / 200.0 ) ) * 0.25;

			m_FrequencyHzList.Add( ( int )( frequencykHz * 1000.0 ) );
		}
	}// NodalUniqueReplyChannel : NodalChannel, INodalUniqueReplyChannel
}// Ixmebex.Acoustics

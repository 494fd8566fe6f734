/*
 * Defines a nodal group interrogation channel whose frequency depends only on the channel number.
 */
using System;
using Ixmebex.Acoustics.Interfaces;


namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class NodalGroupInterrogateChannel : NodalChannel, INodalGroupInterrogateChannel
	{
		public NodalGroupInterrogateChannel( ChannelEnumerate eChannelID, int nChannel )
			: base( eChannelID, nChannel )
		{
			// The cast truncates: channel 5 gives 2, so the result is 23.5 kHz, stored as 23500
			// Hz.
			double frequencykHz = 23.0 + ( ( int ) ( nChannel / 2.0 ) ) * 0.25;

			m_FrequencyHzList.Add( ( int )( frequencykHz * 1000.0 ) );
		}
	}// NodalGroupInterrogateChannel : NodalChannel, INodalGroupInterrogateChannel
}// Namespace Ixmebex.Acoustics

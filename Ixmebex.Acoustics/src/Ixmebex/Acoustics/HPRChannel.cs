/*
 * Intermediate abstract base for the HPR interrogation channels. It forwards all five values
 * unchanged to Channel, so the channel starts with one frequency.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public abstract class HPRChannel : Channel 
	{
		public HPRChannel( ChannelEnumerate eChannelID, int nChannelNumber, int nFirstInterrogateFrequencyHz, int nDuration, int nBandwidth )
			:
			base( eChannelID, nChannelNumber, nFirstInterrogateFrequencyHz, nDuration, nBandwidth )
		{
		}
	}// HPRChannel : Channel
}// Ixmebex.Acoustics

/*
 * Part of the Channel class: orders channels by channel ID and then by channel enum, so sorted
 * channel lists run in address order. Anything that is not a Channel sorts before every channel.
 */
using System;

namespace Ixmebex.Acoustics
{
	public abstract partial class Channel
	{
		public int CompareTo( Object obj )
		{
			Channel other = obj as Channel;
			if( ( Object ) other == null )
			{
				return 1;
			}

			int nResult = ChannelID.CompareTo( other.ChannelID );
			return nResult != 0 ? nResult : ChannelEnum.CompareTo( other.ChannelEnum );
		}
	}// Class Channel
}// Ixmebex.Acoustics

/*
 * Defines a nodal group reply channel. Every instance uses the same reply frequency of 25500 Hz.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class NodalGroupReplyChannel : NodalChannel, INodalGroupReplyChannel
	{
		public NodalGroupReplyChannel(  ChannelEnumerate eChannelID, int nChannelNum )
			: base( eChannelID, nChannelNum )
		{
			m_FrequencyHzList.Add( 25500 );
		}
	}// NodalGroupReplyChannel : NodalChannel, NodalGroupReplyChannel
}// Ixmebex.Acoustics

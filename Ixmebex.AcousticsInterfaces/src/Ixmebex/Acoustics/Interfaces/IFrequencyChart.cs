/*
 * Looks up channels from one chart of IChannel objects. The single-result methods find a channel
 * by name, enum value, ID, type with address, or responder port. The list methods return every
 * match for a frequency, a frequency range, a set of types, a type with channel or family, an
 * interrogate address, or the position data tied to a channel. ChannelList, ChannelArray and
 * ChannelTypes expose the chart's contents directly.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Acoustics.Interfaces
{
    public interface IFrequencyChart
    {
        IChannel GetChannelFromName( string sChannelName );
	    IChannel GetChannelFromEnum( ChannelEnumerate eChannelEnum );
	    IChannel GetChannelFromID( int nChannelID );
	    IChannel GetChannelFromTypeAndAddress( Type ChannelType, int nAddress );
        IChannel GetResponderChannel( string sPort );
        List<IChannel> GetChannelFromFrequency( int nFrequency );
        List<IChannel> GetChannelsInRange( int nFrequency, int nRange );
        /// <summary>
        /// Takes an array of types, so several channel types can be matched in one call.
        /// </summary>
        List<IChannel> GetChannelsOfType( Type[] channelTypeArray );
        List<IChannel> GetChannelsOfTypeAndChannel( Type ChannelType, int nChannel );
        List<IChannel> GetChannelsOfTypeAndFamily( Type ChannelType, int nFamily );
        List<IChannel> GetCommonInterrogateForAddress( int nAddress );
        /// <summary>
        /// The PulsePositionDataType argument selects Riser or Depth data channels for the given
        /// channel.
        /// </summary>
        List<IChannel> GetPulsePositionDataChannelsForChannel( PulsePositionDataType eType, IChannel iChannel );
        List<IChannel> ChannelList { get; }
        IChannel[] ChannelArray { get; }
        Type[] ChannelTypes { get; }
    }
}

/*
 * Describes one acoustic channel: its frequencies, timing, bandwidth, identity, type and band, all
 * read-only to consumers; the frequency chart returns these from its lookups.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Acoustics.Interfaces
{
    public interface IChannel
    {
        /// <summary>
        /// A list rather than a single value, so one channel can carry several frequencies.
        /// </summary>
        List<int> FrequencyHz                   { get; }
        int PulseLengthMs                       { get; }
        int BandwidthHz                         { get; }
        ChannelEnumerate ChannelEnum            { get; }
        int ChannelID                           { get; }
        /// <summary>
        /// A Type, matched by the chart's type-based lookups to group channels of one kind.
        /// </summary>
        Type ChannelType                        { get; }
        SignalType SignalType                   { get; }
        string ChannelTag                       { get; }
        int DataPayLoadLengthMs                 { get; }
        Frequency_Band Band                     { get; }
    }
}

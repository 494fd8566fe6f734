/*
 * The channel field GDT commands write after C (receive) or G (transmit): the channel type's
 * mnemonic followed by the channel number, the inverse of GetChannelTypeFromMnemonic, as in the
 * replies "GB011" (narrowband), "GM062" (wideband reply) and "G01" (standard channel).
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;

public partial class GDT_Command
{
    protected static string GetChannelMnemonic(IChannel channel)
    {
        if (channel.ChannelType == typeof(WidebandCommonReplyChannel))
            return string.Format("MCR{0:000}", channel.ChannelID);
        if (channel.ChannelType == typeof(WidebandCommonInterrogateChannel))
            return string.Format("MCI{0:000}", channel.ChannelID);
        if (channel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
            return string.Format("MII{0:000}", channel.ChannelID);
        if (channel.ChannelType == typeof(WidebandIndividualReplyChannel))
            return string.Format("M{0:000}", channel.ChannelID);
        if (channel.ChannelType == typeof(HPRChannel))
            return string.Format("B{0:000}", channel.ChannelID);
        if (channel.ChannelType == typeof(SSTReplyChannel) || channel.ChannelType == typeof(OBCReplyChannel))
            return string.Format("VR{0}", channel.ChannelID);
        if (channel.ChannelType == typeof(SSTInterrogateChannel) || channel.ChannelType == typeof(OBCInterrogateChannel))
            return string.Format("V{0}", channel.ChannelID);
        return string.Format("{0:00}", channel.ChannelID);
    }
}

/*
 * Marks an AODC channel, on which a beacon replies on its own interrogate channel.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IAODCChannel : IChannel
    {
    }
}

/*
 * Marks a wideband common interrogate channel, shared by an address block.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IWidebandInterrogateChannel : IChannel
    {
    }
}

/*
 * Marks a wideband common channel: the common interrogate shared by an address block and the common reply of a family.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IWidebandInterrogateChannel : IChannel
    {
    }
}

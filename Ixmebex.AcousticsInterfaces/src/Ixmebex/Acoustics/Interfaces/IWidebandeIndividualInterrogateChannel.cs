/*
 * Marks a wideband individual interrogate channel, unique to one address.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IWidebandeIndividualInterrogateChannel : IChannel
    {
    }
}

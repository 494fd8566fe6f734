/*
 * Marks a nodal channel that interrogates one node by its group and channel.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface INodalUniqueInterrogateChannel : INodalChannel
    {
    }
}

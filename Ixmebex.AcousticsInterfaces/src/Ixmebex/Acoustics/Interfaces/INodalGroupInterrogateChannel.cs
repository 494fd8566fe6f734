/*
 * Marks a nodal channel that interrogates every node of a group at once.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface INodalGroupInterrogateChannel : INodalChannel
    {
    }
}

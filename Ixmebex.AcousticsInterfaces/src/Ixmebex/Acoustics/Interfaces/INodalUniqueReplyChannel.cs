/*
 * Marks the nodal channel on which one node replies.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface INodalUniqueReplyChannel : INodalChannel
    {
    }
}

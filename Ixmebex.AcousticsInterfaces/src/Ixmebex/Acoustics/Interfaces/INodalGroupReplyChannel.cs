/*
 * Marks the nodal channel on which a group of nodes replies.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface INodalGroupReplyChannel : INodalChannel
    {
    }
}

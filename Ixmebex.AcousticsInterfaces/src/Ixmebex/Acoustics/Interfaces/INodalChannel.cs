/*
 * Marks a channel of the nodal signalling family, whose group and unique channels beacon setup treats alike.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface INodalChannel : IChannel
    {
    }
}

/*
 * A time source behind a port that reports its synchronisation offset.
 */
namespace Ixmebex.Communication
{
    public interface ITimeSync
    {
        int GetSyncOffset();
    }
}

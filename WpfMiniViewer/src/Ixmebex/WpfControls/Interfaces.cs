/*
 * Shared enums for row kinds and event severity, plus a minimal update contract.
 */
namespace Ixmebex.WpfControls
{
    public enum RowType
    {
        Normal,
        EndOfSequence
    }

    public enum EventType
    {
        None,
        Information,
        Warning,
        Alarm
    }

    public interface IVisual
    {
        void Update();
    }
}

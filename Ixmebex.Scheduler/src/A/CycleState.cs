/*
 * Lifecycle states of a ranging cycle; Unknown and None share the value zero.
 */
namespace A
{
    enum CycleState
    {
        Unknown = 0,
        None = 0,
        Pending = 1,
        Started = 2,
        Completed = 3,
        Aborted = 4
    }
}

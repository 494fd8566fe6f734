/*
 * Delivery priority of a SuperDelegate subscriber. Normal subscribers are called on a pool thread
 * at their notify rate; High ones are called at once on the firing thread.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    public enum PriorityLevel
    {
        Normal,
        High
    }
}

/*
 * Why a single filter fired its state-change event; carried as the code of FilterXUpdateEventArgs.
 */
namespace Ixmebex.Filters
{
    public enum FilterStateChangeModifier
    {
        StateDataUpdate = 0
    }
}

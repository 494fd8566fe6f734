/*
 * Sort direction for file listings.
 */
namespace Ixmebex.Helpers
{
    public enum eOrder
    {
        ASC,
        DESC
    }
}

/*
 * A logged record tying a display name to the UID it carries.
 */
using Ixmebex.Observations;

namespace Ixmebex.Data
{
    public interface INameUIDMap : IDataItem
    {
        string Name { get; set; }
    }
}

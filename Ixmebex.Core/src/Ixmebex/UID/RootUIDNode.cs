/*
 * The job tree entry for the root of a job tree; the category roots hang under it.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class RootUIDNode : BaseUIDNode
    {
    }
}

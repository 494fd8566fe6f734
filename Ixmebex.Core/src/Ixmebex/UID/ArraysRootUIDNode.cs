/*
 * The job tree entry for the Arrays category of a job tree.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ArraysRootUIDNode : BaseUIDNode
    {
    }
}

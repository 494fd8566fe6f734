/*
 * The job tree entry for the System category of a job tree, holding system devices such as the navigation controller.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class SystemRootUIDNode : BaseUIDNode
    {
    }
}

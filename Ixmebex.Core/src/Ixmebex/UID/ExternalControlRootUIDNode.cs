/*
 * The job tree entry for the External Control category of a job tree, holding remote control and output devices.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class ExternalControlRootUIDNode : BaseUIDNode
    {
    }
}

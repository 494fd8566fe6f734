/*
 * One participant in a range exchange, with its turn-around time and its transmit and receive
 * associations.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    public interface INode
    {
        TimeSpan TurnAroundTime { get; set; }

        DeviceUID NodeID { get; set; }

        AssociationUID TxAssocID { get; set; }

        AssociationUID RxAssocID { get; set; }
    }
}

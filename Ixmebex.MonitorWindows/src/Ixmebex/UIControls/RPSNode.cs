/*
 * Defines nodes that carry a 3D position and a comparer that orders them by ascending Z.
 * BeaconNode places a named beacon with attitude at X = Y = 0 and Z = −depth, so larger depths
 * give lower Z.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public class RPSNode
    {
        #region Data Members
        public Point3D Position { get; set; }
        public RPSNode( Point3D pos )
        {
            Position = pos;
        }
        #endregion
    }

    public class RPSNodeSorter : System.Collections.Generic.IComparer<RPSNode>
    {
        public int Compare(RPSNode nx, RPSNode ny)
        {
            // Orders nodes by ascending Z. For example, depths 100 and 50 become Z = -100 and -50,
            // so the deeper beacon sorts first. A NaN Z compares equal to anything.
            return nx.Position.Z < ny.Position.Z ? -1 : (nx.Position.Z > ny.Position.Z ? 1 : 0);
        }
    }

    /// <summary>
    /// This is the "Type" class that is used to construct a PCIO beacon.
    /// </summary>
    public class BeaconNode : RPSNode
    {
        #region Data Members
        public ReferenceFrameUID UID { get; set; }
        public string Name { get; set; }
        public double Pitch { get; set; }
        public double Roll { get; set; }
        public double Heading { get; set; }

        /// <summary>
        /// The depth is negated into Z. The three-number Point3D constructor marks all coordinates
        /// valid.
        /// </summary>
        public BeaconNode(ReferenceFrameUID uid, string name, double pitch, double roll, double heading, double depth) : base(new Point3D(0,0,-depth))
        {

            this.Name = name;
            this.UID = uid;
            this.Pitch = pitch;
            this.Roll = roll;
            this.Heading = heading;
        }
        #endregion
    }
}

/*
 * Describes one acoustic ranging node: its turnaround time, its device identifier, and optional
 * transmit and receive association identifiers for the range between two nodes. The fields are
 * plain holders with no checks, and the properties read and write them directly. ToString gives a
 * readable line or a three-column CSV form that carries the ID and turnaround time but not the
 * association identifiers.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    [Serializable()]
    public class Node : INode
    {
        #region Class members
        /// <summary>
        /// Turnaround time; the parameterless constructor sets it to TimeSpan.MinValue instead of
        /// zero.
        /// </summary>
        TimeSpan TAT;
        DeviceUID ID;

        // Node Identifiers
        // Transmit and receive association identifiers of the range measured between reciving node and
        // transmitting node. 
        AssociationUID m_TxAssociationID;
        AssociationUID m_RxAssociationID;
        #endregion Class members

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Node()
        {
            // Every identifier starts null, so consumers must handle a node whose ID and
            // associations were never set.
            TAT = TimeSpan.MinValue;
            ID = null;
            m_TxAssociationID = null;
            m_RxAssociationID = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="turnaroundtime"></param>
        /// <param name="nodeid"></param>
        public Node(TimeSpan turnaroundtime, DeviceUID nodeid)
        {
            // This overload leaves both association identifiers null; only the four-argument
            // constructor or the properties set them.
            TAT = turnaroundtime;
            ID = nodeid;
            m_TxAssociationID = null;
            m_RxAssociationID = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="turnaroundtime"></param>
        /// <param name="nodeid"></param>
        /// <param name="TxAssocUID"></param>
        /// <param name="RxAssocUID"></param>
        public Node(TimeSpan turnaroundtime, DeviceUID nodeid, AssociationUID TxAssocUID, AssociationUID RxAssocUID)
        {
            TAT = turnaroundtime;
            ID = nodeid;
            m_TxAssociationID = TxAssocUID;
            m_RxAssociationID = RxAssocUID;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Provides access to Node Identifier Turnaroundtime.
        /// </summary>
        public virtual TimeSpan TurnAroundTime
        {
            get { return TAT; }
            set { TAT = value; }
        }

        /// <summary>
        /// Provides access to Node Identifier.
        /// </summary>
        public virtual DeviceUID NodeID
        {
            get { return ID; }
            set { ID = value; }
        }

        /// <summary>
        /// Provides access to Node Transmit Association UID.
        /// </summary>
        public virtual AssociationUID TxAssocID
        {
            get { return m_TxAssociationID; }
            set { m_TxAssociationID = value; }
        }

        /// <summary>
        /// Provides access to Node Receive Association UID.
        /// </summary>
        public virtual AssociationUID RxAssocID
        {
            get { return m_RxAssociationID; }
            set { m_RxAssociationID = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Format class contents as a string
        /// </summary>
        /// <returns>Formatted Class Data</returns>
        public override string ToString()
        {
            // string.Format writes a null ID as an empty field, so a default-constructed node
            // prints with an empty ID and TimeSpan.MinValue as its TAT.
            return string.Format("Node (ID={0},TAT={1})", ID, TAT);
        }

        /// <summary>
        /// Format class contents as a string
        /// </summary>
        /// <param name="type"></param>
        /// <returns>Formatted Class Data</returns>
        public string ToString(string type)
        {
            string nodeString = "";

            // Plain string comparison, so only the exact lowercase csvheader and csv select the
            // CSV forms. Anything else, including null, falls back to the readable line.
            if (type == "csvheader")
                nodeString = string.Format("Node,NodeID,NodeTAT");
            else if (type == "csv")
                nodeString = string.Format("Node,{0},{1}", ID, TAT);
            else
                nodeString = ToString();

            return nodeString;
        }

        #endregion Methods
    }
}

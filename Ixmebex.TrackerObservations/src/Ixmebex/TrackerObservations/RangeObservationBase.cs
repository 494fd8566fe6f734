/*
 * Defines bit-flag status values for a range and a display record that pairs a source and a
 * destination reference frame with the device nodes involved and that status. The record fixes its
 * frames and node list at construction, and only the status can change afterwards.
 */
using System;
using Ixmebex.UID;
using System.Collections.Generic;

namespace Ixmebex.TrackerObservations
{
    /// <summary>
    /// Values combine with bitwise OR, for example RANGE_OK | DIRECTION_PRESENT | DIRECTION_OK
    /// gives 0x7; ALL_FAILED is zero, so HasFlag(ALL_FAILED) is always true.
    /// </summary>
    [Flags]
    public enum RangeStatus : uint
    {
        /// <summary>
        /// Complete failure
        /// </summary>
        ALL_FAILED = 0,
        /// <summary>
        /// Valid measured range 
        /// </summary>
        RANGE_OK = 0x00000001,
        /// <summary>
        /// Direction is present (USBL)
        /// </summary>
        DIRECTION_PRESENT = 0x00000002,
        /// <summary>
        /// Direction is valid
        /// </summary>
        DIRECTION_OK = 0x00000004,
        /// <summary>
        /// Range Rejected
        /// </summary>
        RANGE_REJECTED = 0x00000008,
        /// <summary>
        /// Direction is rejected
        /// </summary>
        DIRECTION_REJECTED = 0x00000010,
        eAttitudeDetectTimeOut = 0x00000020,
        ePointToPointTimeOut = 0x00000040,
        eValidAttitudeDetectReply = 0x00000080,
        // The names the observation manager sets and the reply status viewer tests: a range with a
        // valid travel time is a measured range; a USBL range carries a direction, valid with Jx/Jy.
        Measured = RANGE_OK,
        TravelTimeValid = RANGE_OK,
        USBLRange = DIRECTION_PRESENT,
        USBLVector = DIRECTION_OK
    }

   
    /// <summary>
    /// Stores info for a range that is being displayed
    /// </summary>
    [Serializable]
    public class RangeDisplayInfo
    {
        private ReferenceFrameUID m_Source;
        private ReferenceFrameUID m_Destination;
        /// <summary>
        /// The constructor stores the caller's list reference directly, so later changes the caller
        /// makes to that list also show through NodeList.
        /// </summary>
        private List<DeviceUID> m_Nodes;
        private RangeStatus m_Status;

        public RangeDisplayInfo(ReferenceFrameUID source, ReferenceFrameUID destination, List<DeviceUID> nodes, RangeStatus status)
        {
            m_Source = source;
            m_Destination = destination;
            m_Nodes = nodes;
            m_Status = status;
        }

        public ReferenceFrameUID SourceUID
        { get { return m_Source; } }

        public ReferenceFrameUID DestinationUID
        { get { return m_Destination; } }

        public RangeStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public List<DeviceUID> NodeList
        { get { return m_Nodes; } }
    }
}

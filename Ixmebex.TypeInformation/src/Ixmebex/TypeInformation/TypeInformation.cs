/*
 * Ranks the nodes of a job tree for display. JobUIDTreeNodeSorter places each node by its exact
 * runtime type in UIDNodeOrder, then breaks ties within a type: reference frame nodes use
 * ReferenceFrameOrder, observation nodes use their kind or sub-kind, and all nodes finally fall
 * back to their name. ObservationHelper maps a frame or device to the observation kinds it
 * supports and maps each kind to the sub-kinds it offers. It also reads the DescriptionAttribute
 * text of either enum for display. The two order lists are shared static state read on every
 * comparison, so their order is the sort order, and no method depends on the order of calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixmebex.UID;

namespace Ixmebex.TypeInformation
{
    /// <summary>
    /// Simple class to define the tree node order required on Grouped.
    /// You can only group by the immediate parent node type for each type, so for Observations it could not
    /// be achieved with string tags alone.
    /// </summary>
    public static class UIDNodeOrder
    {
        /// <summary>
        /// Returns the shared list itself, so any change a caller makes to it alters the sort order
        /// for every later comparison.
        /// </summary>
        public static List<Type> List
        {
            get
            {
                return m_List;
            }
        }
        /// <summary>
        /// Position in this list is the primary sort key. Lookup is by exact runtime type, so a
        /// subclass not listed here sorts after all of these, and BaseUIDNode sits last only when a
        /// node's type is exactly BaseUIDNode.
        /// </summary>
        private static readonly List<Type> m_List = new List<Type>()
        {
            typeof(Ixmebex.UID.RootUIDNode),
            typeof(Ixmebex.UID.SystemRootUIDNode),
            typeof(Ixmebex.UID.MobilesRootUIDNode),
            typeof(Ixmebex.UID.ArraysRootUIDNode),
            typeof(Ixmebex.UID.WayPointsRootUIDNode),
            typeof(Ixmebex.UID.DepthThresholdsRootUIDNode),
            typeof(Ixmebex.UID.ExternalControlRootUIDNode),
            typeof(Ixmebex.UID.TrackerRootUIDNode),
            typeof(Ixmebex.UID.ReferenceFrameUIDNode),
            typeof(Ixmebex.UID.ObservationGroupUIDNode),
            typeof(Ixmebex.UID.ObservationUIDNode),
            typeof(Ixmebex.UID.BaseUIDNode)

        };
    }

    /// <summary>
    /// Simple class to define the tree node order required on Grouped for ReferenceFrame Nodes.
    /// You can only group by the immediate parent node type for each type, so for Observations it could not
    /// be achieved with string tags alone.
    /// </summary>
    public static class ReferenceFrameOrder
    {        
        /// <summary>
        /// Returns the shared list itself, so changes to it change how sibling reference frame
        /// nodes are ordered.
        /// </summary>
        public static List<Type> List
        {
            get
            {
                return m_List;
            }
        }
        /// <summary>
        /// Secondary key for ReferenceFrameUIDNode siblings, matched against the exact type of each
        /// node's TreeNodeUID. For example, a WorldReferenceFrameUID (index 0) sorts before any
        /// DiverReferenceFrameUID (index 15).
        /// </summary>
        private static List<Type> m_List = new List<Type>()
        {
            typeof(Ixmebex.UID.WorldReferenceFrameUID),
            typeof(Ixmebex.UID.BeaconGroupReferenceFrameUID),
            typeof(Ixmebex.UID.DPRefWayPointReferenceFrameUID),
            typeof(Ixmebex.UID.WayPointReferenceFrameUID),
            typeof(Ixmebex.UID.DepthThresholdReferenceFrameUID),
            typeof(Ixmebex.UID.VehicleReferenceFrameUID),
            typeof(Ixmebex.UID.SurfaceVesselReferenceFrameUID),
            typeof(Ixmebex.UID.ArrayReferenceFrameUID),
            typeof(Ixmebex.UID.RigReferenceFrameUID),
            typeof(Ixmebex.UID.ShipReferenceFrameUID),
            typeof(Ixmebex.UID.ROVReferenceFrameUID),
            typeof(Ixmebex.UID.StructureReferenceFrameUID),
            typeof(Ixmebex.UID.AUVReferenceFrameUID),
            typeof(Ixmebex.UID.TowfishReferenceFrameUID),
            typeof(Ixmebex.UID.USVReferenceFrameUID),
            typeof(Ixmebex.UID.DiverReferenceFrameUID),
            typeof(Ixmebex.UID.TransceiverDeviceUID),
            typeof(Ixmebex.UID.PositionDeviceUID), 
            typeof(Ixmebex.UID.HeadingDeviceUID), 
            typeof(Ixmebex.UID.PitchRollDeviceUID),
            typeof(Ixmebex.UID.ERA_DeviceUID),
            typeof(Ixmebex.UID.NavControllerDeviceUID),
            typeof(Ixmebex.UID.RCDDeviceUID),
            typeof(Ixmebex.UID.SystemStatusDeviceUID),
            typeof(Ixmebex.UID.AlarmReportDeviceUID),
            typeof(Ixmebex.UID.GuidanceDeviceUID),
            typeof(Ixmebex.UID.SoundSpeedDeviceUID),
            typeof(Ixmebex.UID.TODDeviceUID),
            typeof(Ixmebex.UID.DepthDeviceUID),
            typeof(Ixmebex.UID.INSDeviceUID),
            typeof(Ixmebex.UID.VehicleReferencePointReferenceFrameUID),
            typeof(Ixmebex.UID.BeaconDeviceUID),
            typeof(Ixmebex.UID.ScoutAHRSDeviceUID),
            typeof(Ixmebex.UID.DeploymentMachineDeviceUID)
        };
    }

    /// <summary>
    /// Comparer for sorting sibling nodes that returns negative, zero or positive as IComparer
    /// requires. Both nodes are dereferenced, so neither may be null.
    /// </summary>
    public class JobUIDTreeNodeSorter : IComparer<BaseUIDNode>
    {
        public int Compare(BaseUIDNode nx, BaseUIDNode ny)
        {
            // IndexOf returns -1 for an unlisted type. Mapping that to int.MaxValue below makes
            // unlisted nodes sort after every listed one instead of before.
            int lxType = UIDNodeOrder.List.IndexOf(nx.GetType());
            int lyType = UIDNodeOrder.List.IndexOf(ny.GetType());

            // Two nodes of different unlisted types both become int.MaxValue, so neither wins
            // here, and they match none of the branches below and are ordered by name regardless
            // of type.
            if (lxType == -1)
                lxType = int.MaxValue;
            if (lyType == -1)
                lyType = int.MaxValue;

            // Example: a RootUIDNode (0) against a TrackerRootUIDNode (7) returns -1 here without
            // looking at names.
            if (lxType < lyType)
                return -1;
            else if(lxType > lyType)
                return 1;

            // Same type, do a more complex sort
            if(nx.GetType() == typeof(ReferenceFrameUIDNode))
            {
                // Reaching here with a listed type means both indexes matched, so ny has the same
                // exact type as nx and also carries a TreeNodeUID to rank.
                int lxRefFrameType = ReferenceFrameOrder.List.IndexOf(nx.TreeNodeUID.GetType());
                int lyRefFrameType = ReferenceFrameOrder.List.IndexOf(ny.TreeNodeUID.GetType());

                // Unlisted TreeNodeUID types get int.MaxValue, so they come after every listed
                // frame and device kind.
                if (lxRefFrameType == -1)
                    lxRefFrameType = int.MaxValue;
                if (lyRefFrameType == -1)
                    lyRefFrameType = int.MaxValue;

                // Ties, including two frames whose TreeNodeUID types are both unlisted, fall to
                // String.Compare on Name, which is culture-sensitive and puts a null name before
                // any string.
                if (lxRefFrameType < lyRefFrameType)
                    return -1;
                else if (lxRefFrameType > lyRefFrameType)
                    return 1;

                // Same type, order by name
                return String.Compare(nx.Name, ny.Name);                
            }
            else if (nx.GetType() == typeof(ObservationGroupUIDNode))
            {
                // The casts hold because equal UIDNodeOrder indexes mean ny is also exactly an
                // ObservationGroupUIDNode.
                EObservationType lxObsType = ((ObservationGroupUIDNode)nx).ObservationType;
                EObservationType lyObsType = ((ObservationGroupUIDNode)ny).ObservationType;

                // Enum values compare by their underlying numbers, so groups follow the numeric
                // order of EObservationType, not its descriptions.
                if (lxObsType < lyObsType)
                    return -1;
                else if (lxObsType > lyObsType)
                    return 1;

                // Same type, order by name
                return String.Compare(nx.Name, ny.Name);
            }
            else if (nx.GetType() == typeof(ObservationUIDNode))
            {
                // Observation leaves are ranked by sub-kind rather than kind, again numerically,
                // then by name.
                EObservationSubType lxObsType = ((ObservationUIDNode)nx).ObservationSubType;
                EObservationSubType lyObsType = ((ObservationUIDNode)ny).ObservationSubType;

                if (lxObsType < lyObsType)
                    return -1;
                else if (lxObsType > lyObsType)
                    return 1;

                // Same type, order by name
                return String.Compare(nx.Name, ny.Name);
            }


            // Otherwise order the by the name
            return String.Compare(nx.Name, ny.Name);
        }
    }

    /// <summary>
    /// Provides user-friendly descriptions for instances of the EObservationType and EObservationSubType enums.  The
    /// descriptions are implemented using the DescriptionAttributes from the "System.ComponentModel" namespace.
    /// </summary>
    public static class ObservationHelper
    {
        /// <summary>
        /// Returns a list of all supported EObservationType's for a particular device.  
        /// </summary>
        public static List<EObservationType> GetSupportedObservationTypes(ReferenceFrameUID uid)
        {
            // A new list is built per call, so callers may change it freely. Any other frame type,
            // and a null uid, match no branch and give an empty list, never null.
            List<EObservationType> lObservationTypes = new List<EObservationType>();

            // Branches use is, which also matches derived types, and the first match wins, so a
            // class deriving from two checked types would get only the earlier list.
            if(uid is VehicleReferenceFrameUID)
            {
                // Vehicle frames offer the vehicle-specific pitch/roll and heading kinds rather
                // than the EOT_PitchRoll and EOT_Heading kinds used by devices.
                lObservationTypes.Add(EObservationType.EOT_Delay);
                lObservationTypes.Add(EObservationType.EOT_Distance);
                lObservationTypes.Add(EObservationType.EOT_Range);
                lObservationTypes.Add(EObservationType.EOT_Vehicle_PitchRoll);
                lObservationTypes.Add(EObservationType.EOT_Vehicle_Heading);      
            }
            else if(uid is WayPointReferenceFrameUID)
            {
                lObservationTypes.Add(EObservationType.EOT_Delay);
                lObservationTypes.Add(EObservationType.EOT_Range);                
            }
            else if(uid is BeaconDeviceUID)
            {
                // Beacons get the largest set here, eight kinds, including both device attitude
                // kinds.
                lObservationTypes.Add(EObservationType.EOT_Delay);
                lObservationTypes.Add(EObservationType.EOT_Distance);
                lObservationTypes.Add(EObservationType.EOT_Range);
                lObservationTypes.Add(EObservationType.EOT_PitchRoll);
                lObservationTypes.Add(EObservationType.EOT_Heading);
                lObservationTypes.Add(EObservationType.EOT_ROV_Altimeter);
                lObservationTypes.Add(EObservationType.EOT_Observe_In_Listen);
                lObservationTypes.Add(EObservationType.EOT_USBL_InWater_Fix);
            }
            else if(uid is PositionDeviceUID)
            {
                lObservationTypes.Add(EObservationType.EOT_Position);
                lObservationTypes.Add(EObservationType.EOT_SurfaceVessel_State);                
            }
            else if(uid is HeadingDeviceUID)
            {
                lObservationTypes.Add(EObservationType.EOT_Heading);
            }
            else if(uid is PitchRollDeviceUID)
            {
                lObservationTypes.Add(EObservationType.EOT_PitchRoll);
            }
            else if(uid is ERA_DeviceUID)
            {
                // ERA_DeviceUID gets the same single kind as PitchRollDeviceUID.
                lObservationTypes.Add(EObservationType.EOT_PitchRoll);
            }
            else if (uid is INSDeviceUID)
            {
                // INS devices are the only ones offering EOT_FullUVW, and they also share
                // EOT_Position with position devices.
                lObservationTypes.Add(EObservationType.EOT_FullUVW);
                lObservationTypes.Add(EObservationType.EOT_Position);
            }
            
            else if(uid is DepthDeviceUID)
            {
                lObservationTypes.Add(EObservationType.EOT_ROV_Altimeter);
            }


            return lObservationTypes;
        }

        /// <summary>
        /// Maps an observation kind to the sub-kinds that can be chosen for it, in the order added.
        /// Kinds with no case, and values outside the enum, give an empty new list.
        /// </summary>
        public static List<EObservationSubType> GetSupportedObservationSubTypes(EObservationType obsType)
        {
            List<EObservationSubType> lObservationSubTypes = new List<EObservationSubType>();

            switch(obsType)
            {
                // Stacked labels share one body, so Range, Distance and Delay each return the same
                // five navigation sub-kinds.
                case EObservationType.EOT_Range:
                case EObservationType.EOT_Distance:
                case EObservationType.EOT_Delay:
                    lObservationSubTypes.Add(EObservationSubType.EOST_Nav_Position);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Nav_UVW);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Nav_XYZ);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Nav_RangeOnly_X_Y);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Nav_RangeOnly_XYZ_Z);
                    break;

                case EObservationType.EOT_Heading:
                    lObservationSubTypes.Add(EObservationSubType.EOST_Heading_Degrees);
                    break;

                case EObservationType.EOT_PitchRoll:
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Degrees);
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Radians);
                    break;

                // EOT_FullUVW and EOT_Vehicle_FullUVW return identical lists: both pitch/roll
                // units followed by heading in degrees.
                case EObservationType.EOT_FullUVW:                    
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Degrees);
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Radians);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Heading_Degrees);
                    break;

                case EObservationType.EOT_ROV_Altimeter:
                    lObservationSubTypes.Add(EObservationSubType.EOST_ROV_Altimeter_Depth);
                    break;

                case EObservationType.EOT_Observe_In_Listen:
                    lObservationSubTypes.Add(EObservationSubType.EOST_ObserveInListen_MaxRange);
                    break;

                case EObservationType.EOT_USBL_InWater_Fix:
                    lObservationSubTypes.Add(EObservationSubType.EOST_InWaterFix_3D);
                    lObservationSubTypes.Add(EObservationSubType.EOST_InWaterFix_2D);
                    break;

                case EObservationType.EOT_Vehicle_FullUVW:
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Degrees);
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Radians);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Heading_Degrees);
                    break;

                case EObservationType.EOT_Vehicle_PitchRoll:
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Degrees);
                    lObservationSubTypes.Add(EObservationSubType.EOST_PitchRoll_Radians);
                    break;

                case EObservationType.EOT_Vehicle_Heading:
                    lObservationSubTypes.Add(EObservationSubType.EOST_Heading_Degrees);
                    break;

                case EObservationType.EOT_Position:
                    lObservationSubTypes.Add(EObservationSubType.EOST_Position_LatLong);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Position_EastingNorthing);
                    lObservationSubTypes.Add(EObservationSubType.EOST_Position_Height);
                    // Position also offers EOST_Nav_RangeOnly_X_Y, the only navigation sub-kind
                    // that appears outside the Range, Distance and Delay group.
                    lObservationSubTypes.Add(EObservationSubType.EOST_Nav_RangeOnly_X_Y);
                    break;

                case EObservationType.EOT_SurfaceVessel_State:
                    lObservationSubTypes.Add(EObservationSubType.EOST_SurfaceVessel_State);
                    break;

                case EObservationType.EOT_AddOn_Data:
                    lObservationSubTypes.Add(EObservationSubType.EOST_AddOn_Data_Hexidecimal);
                    lObservationSubTypes.Add(EObservationSubType.EOST_AddOn_Data_StringUTF16);
                    lObservationSubTypes.Add(EObservationSubType.EOST_AddOn_Data_StringUTF8);
                    break;

            }


            return lObservationSubTypes;
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of the kind, or an empty string when the member
        /// has none.
        /// </summary>
        public static string GetUserFriendlyObservationTypeName(EObservationType observationType)
        {
            return GetDescriptionAttributeFromEnumValue(observationType);
        }

        /// <summary>
        /// Returns a user-friendly string description of an EObservationSubType enum instance.
        /// </summary>
        public static string GetUserFriendlyObservationSubTypeName(EObservationSubType observationSubType)
        {
            // Same lookup as for kinds, applied to the sub-kind enum.
            return GetDescriptionAttributeFromEnumValue(observationSubType);
        }

        /// <summary>
        /// Reads the DescriptionAttribute, without inheritance, of the enum members that have the
        /// value (an alias shares its kind's value, and value.ToString() may give either name). It
        /// returns the first one's text, so a member marked Description("Range") yields Range, and
        /// a value no member marks yields an empty string.
        /// </summary>
        private static string GetDescriptionAttributeFromEnumValue(Enum value)
        {
            string lString = "";
            DescriptionAttribute[] lAttributes = value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
              .Where(f => value.Equals(f.GetValue(null))).SelectMany(f => (DescriptionAttribute[])f.GetCustomAttributes(
                typeof(DescriptionAttribute), false)).ToArray();
            // Only the first attribute is used, since DescriptionAttribute cannot be applied twice
            // to one member.
            if (lAttributes.Length > 0)
            {
                lString = lAttributes[0].Description.ToString();
            }
            else
            {
                lString = "";
            }
            return lString;
        }
    }

}

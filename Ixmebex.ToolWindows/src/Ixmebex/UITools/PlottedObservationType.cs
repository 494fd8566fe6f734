/*
 * Records one plotted measurement so it can be kept in per-user settings or re-applied on undo and
 * redo: its reference frame, source, with-respect-to frame, optional acoustic node path,
 * observation type, axis, channel, colour and marker. The constructor sets only identifiers.
 * UpdateStringDescriptions must then be called with a reference frame manager to fill in the
 * names, colour and marker, and GetDescription builds the readable label from them. Acoustic
 * items, those with a non-empty node list, draw their marker from a static table shared by all
 * instances, so a node path keeps the same marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.Colours;
using Ixmebex.UIControls;
using Iocomp.Types;

namespace Ixmebex.UITools
{
	/// <summary>
	/// Class to hold the relevant infomation for a plotted observation.
	/// This is used when storing per user settings, or undoing/redoing actions in the User interface
	/// </summary>
	[System.Serializable]
	public class PlottedObservationType
	{
		#region Class Variables

		// Here are all the properties
		private ReferenceFrameUID	m_ParentRefUID;
		private ReferenceFrameUID	m_RefUID;
		private BaseUID				m_SourceUID;
		private ReferenceFrameUID	m_WithRespectToRefUID;
		/// <summary>
		/// A non-empty list marks the item as acoustic; the node order and values choose its
		/// marker.
		/// </summary>
		private List<ReferenceFrameUID>	m_AcousticNodeList;
		private Type				m_ObsType;
		private int					m_YAxisIndex;
		private AxisType			m_AxisType;
		private int					m_ChannelIndex;
		private String				m_AcousticNodePath = string.Empty;	// The vehicle name, path of the acoustic vector
		private String				m_VehicleName = string.Empty;		// The name of the vehicle this refs to
		private String				m_DeviceName = string.Empty;		// The name of the device within  the vehicle
		private String				m_ObservationName = string.Empty;	// This is the observation name.
		private String				m_SubObservationName = string.Empty;	// This is the sub observation name.

		// we have assigned all the possible markers we can choose to this array
		private static Dictionary<long, PlotMarkerStyle> m_UsedMarkerStyles = new Dictionary<long, PlotMarkerStyle>();
		/// <summary>
		/// Markers are handed out to acoustic paths in this order; static, so shared by every
		/// instance and not part of the serialized state.
		/// </summary>
		private static PlotMarkerStyle[] m_AvailableMarkerStyles = new PlotMarkerStyle[]
			{
				PlotMarkerStyle.Diamond,
				PlotMarkerStyle.Rectangle,
				PlotMarkerStyle.Down,
				PlotMarkerStyle.Up,
				PlotMarkerStyle.Right,
				PlotMarkerStyle.Left,
				PlotMarkerStyle.Ellipse,
			};
		/// <summary>
		/// Starts at -1 so the first new path gets Diamond.
		/// </summary>
		private static int m_nUsedMarkerStyle = -1;	// the number of marker styles we have used in the array above
		private String				m_WithRespectToName = string.Empty;	// The seleected 'with respect to' object's name
		private Color				m_Color = Color.Black;
		private PlotMarkerStyle		m_MarkerStyle;

		#endregion Class Variables

		#region Properties

		/// <summary>
		/// Gets the ParentUID, immutable so only provide a getter
		/// </summary>
		public ReferenceFrameUID ParentUID
		{
			get
			{
				// Set only when UpdateStringDescriptions resolves a device frame, from the
				// device's parent; otherwise null.
				return m_ParentRefUID;
			}
		}		

		/// <summary>
		/// Reference Frame from the display tree 
		/// </summary>
		public ReferenceFrameUID ReferenceFrameUID
		{
			get
			{
				return m_RefUID;
			}
			set
			{
				m_RefUID = value;
			}
		}

		/// <summary>
		/// The source UID
		/// </summary>
		public BaseUID SourceUID
		{
			get
			{
				return m_SourceUID;
			}
			set
			{
				m_SourceUID = value;
			}
		}

		/// <summary>
		/// With Respect to Reference Frame from the display tree
		/// </summary>
		public ReferenceFrameUID WithRespectToRefUID
		{
			get
			{
				return m_WithRespectToRefUID;
			}
			set
			{
				m_WithRespectToRefUID = value;
			}
		}

		/// <summary>
		/// The list of travel time nodes
		/// </summary>
		public List<ReferenceFrameUID> TravelTimeNodeList
		{
			get
			{
				return m_AcousticNodeList;
			}
			set
			{
				m_AcousticNodeList = value;
			}
		}

		/// <summary>
		/// The observation type that we are plotting
		/// </summary>
		public Type ObservationType
		{
			get
			{
				return m_ObsType;
			}
			set
			{
				m_ObsType = value;
			}
		}

		/// <summary>
		/// The vehicle name
		/// </summary>
		public string VehicleName
		{
			get
			{
				// Empty until UpdateStringDescriptions resolves it.
				return m_VehicleName;
			}
		}

		/// <summary>
		/// The selected "With Respect To" object's name
		/// </summary>
		public string WithRespectToName
		{
			get
			{
				return m_WithRespectToName;
			}
		}

		/// <summary>
		/// The device name
		/// </summary>
		public string DeviceName
		{
			get
			{
				return m_DeviceName;
			}
		}

		/// <summary>
		/// The observation name
		/// </summary>
		public string ObservationName
		{
			get
			{
				return m_ObservationName;
			}
			set
			{
				m_ObservationName = value;
			}
		}

		/// <summary>
		/// The sub observation name
		/// </summary>
		public string SubObservationName
		{
			get
			{
				return m_SubObservationName;
			}
			set
			{
				m_SubObservationName = value;
			}
		}

		/// <summary>
		/// The Y Axis index in the collection
		/// </summary>
		public int YAxisIndex
		{
			get
			{
				return m_YAxisIndex;
			}
			set
			{
				m_YAxisIndex = value;
			}
		}

		/// <summary>
		/// The type of axis we are plotting in
		/// </summary>
		public AxisType AxisType
		{
			get
			{
				return m_AxisType;
			}
			set
			{
				m_AxisType = value;
			}
		}

		/// <summary>
		/// The channel index of this item, used when re-plotting
		/// </summary>
		public int ChannelIndex
		{
			get
			{
				return m_ChannelIndex;
			}
			set
			{
				m_ChannelIndex = value;
			}
		}

		/// <summary>
		/// The colour of the plotted item.
		/// </summary>
		public Color Color
		{
			get
			{
				return m_Color;
			}
			set
			{
				m_Color = value;
			}
		}

		/// <summary>
		/// The marker to display when plotted
		/// </summary>
		public PlotMarkerStyle MarkerStyle
		{
			get
			{
				return m_MarkerStyle;
			}
			set
			{
				m_MarkerStyle = value;
			}
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Default Constructor
		/// </summary>
		public PlottedObservationType()
		{
		}
		
		/// <summary>
		/// Main Costructor
		/// </summary>
		/// <param name="rfUID">Reference Frame UID</param>
		/// <param name="sourceUID">Source UID</param>
		/// <param name="withRespectToRefUID">With Respect to Reference Frame UID</param>
		/// <param name="travelTimeNodeList">A list of acoustic node UIDs in the path</param>
		/// <param name="obsType">The observation Type</param>
		/// <param name="yAxisIndex">The Y Axis Index</param>
		/// <param name="AxisType">The axis we are plotting in</param>
		/// <param name="observationName">Observation name</param>
		/// <param name="subObsName">Sub Observation name</param>
		public PlottedObservationType(ReferenceFrameUID rfUID, BaseUID sourceUID, ReferenceFrameUID withRespectToRefUID, List<ReferenceFrameUID> travelTimeNodeList, Type obsType, int yAxisIndex, AxisType AxisType, string observationName, string subObsName = "")
		{
			m_RefUID = rfUID;
			m_SourceUID = sourceUID;
			m_WithRespectToRefUID = withRespectToRefUID;
			m_ObsType = obsType;
			m_YAxisIndex = yAxisIndex;
			m_AxisType = AxisType;
			m_ObservationName = observationName;
			m_SubObservationName = subObsName;
			m_Color = Color.Black;
			// Defaults; for acoustic items UpdateStringDescriptions replaces the marker, and may
			// replace the colour.
			m_MarkerStyle = PlotMarkerStyle.Right;
			m_AcousticNodeList = travelTimeNodeList;
		}

		#endregion Constructors

		#region Overriden Methods
		/// <summary>
		/// Compares this plotted observation with another one
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj != null && obj is PlottedObservationType)
			{
				PlottedObservationType that = obj as PlottedObservationType;
				// Colour, marker, channel, node list and display names take no part, so a
				// recoloured item still equals its original.
				return (m_RefUID							== that.ReferenceFrameUID
					&&  m_SourceUID							== that.m_SourceUID
					&&  m_WithRespectToRefUID				== that.m_WithRespectToRefUID
					&&  m_ObsType							== that.ObservationType
					&&  m_ObservationName					== that.ObservationName
					&&  m_SubObservationName				== that.SubObservationName
					&&  m_YAxisIndex						== that.YAxisIndex);
			}
			return false;
		}

		/// <summary>
		/// Overriden GetHashCode implementation to ensure we do smart comparisons in Dictionaries etc
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// XORs the hashes of the identifying fields, skipping nulls so an unset UID adds
			// nothing instead of throwing.
			int hashCode = 0;
			if (m_RefUID != null)
			{
				hashCode ^= m_RefUID.GetHashCode();
			}
			if (m_SourceUID != null)
			{
				hashCode ^= m_SourceUID.GetHashCode();
			}
			if (m_WithRespectToRefUID != null)
			{
				hashCode ^= m_WithRespectToRefUID.GetHashCode();
			}
			if (m_ObsType != null)
			{
				hashCode ^= m_ObsType.GetHashCode();
			}
			if (m_ObservationName != null)
			{
				hashCode ^= m_ObservationName.GetHashCode();
			}
			if (m_SubObservationName != null)
			{
				hashCode ^= m_SubObservationName.GetHashCode();
			}
			hashCode ^= m_YAxisIndex.GetHashCode();
			return hashCode;
		}
		#endregion Overriden Methods

		#region Public Methods

		/// <summary>
		/// Sets the UID description strings from the Reference Frame Manager.
		/// This needs to be done when we want it because it is a large list of stored strings.
		/// </summary>
		/// <param name="iRFM">The reference frame manager</param>
		public void UpdateStringDescriptions(IReferenceFrameManager iRFM)
		{
			if (m_AcousticNodeList != null && m_AcousticNodeList.Count > 0)
			{
				// This is an acoustic item....
				// To get the exact same marker combo each time, we need to use a unique code, same order etc...
				// We cant guarantee they have been reconnected in the same order with the concrete id's (they are temp up to now) so we
				// just use a combo of them all bit shifted to do bitwise xor...
				// The possible combinations of three are :
				// 123
				// 132
				// 213
				// 231
				// 312
				// 321
				// Giving 6, which is the number min marker IDs we have in the array (7 not including cross)
				// Two means 6.
				// Only 3 about travel time stations in the path so numbers aren't too big
				long hash = 0;
				long prefix = 0;
				if (string.IsNullOrEmpty(m_SubObservationName) == false)
				{
					// Seeds the key so different sub observations over the same nodes get separate
					// markers.
					prefix = m_SubObservationName.GetHashCode();
				}
				if (m_AcousticNodeList.Count == 3)
				{
					// Shifts bind tighter than XOR, so this is prefix ^ (n0 << 2) ^ (n1 << 1) ^
					// n2, and order matters: with no prefix, nodes 1,2,3 give 4^4^3 = 3 while
					// 3,2,1 give 12^4^1 = 9.
					hash = prefix ^ m_AcousticNodeList[0].Value << 2 ^ m_AcousticNodeList[1].Value << 1 ^ m_AcousticNodeList[2].Value;
				}
				else if (m_AcousticNodeList.Count == 2)
				{
					// e.g. nodes 5,1 with no prefix give 10^1 = 11. Lists of any other length
					// leave the key at 0.
					hash = prefix ^ m_AcousticNodeList[0].Value << 1 ^ m_AcousticNodeList[1].Value;
				}
				// A key already seen by any instance reuses its stored marker, so re-plotting the
				// same path keeps the same marker.
				if (m_UsedMarkerStyles.ContainsKey(hash))
				{
					m_MarkerStyle = m_UsedMarkerStyles[hash];
				}
				else
				{
					// A new key takes the next marker; after all seven are used the counter wraps
					// to 0 and markers repeat.
					++m_nUsedMarkerStyle;
					if (m_nUsedMarkerStyle < m_AvailableMarkerStyles.Length)
					{
						m_MarkerStyle = m_AvailableMarkerStyles[m_nUsedMarkerStyle];
						m_UsedMarkerStyles.Add(hash, m_MarkerStyle);
					}
					else
					{
						m_nUsedMarkerStyle = 0;
						m_MarkerStyle = m_AvailableMarkerStyles[m_nUsedMarkerStyle];
						m_UsedMarkerStyles.Add(hash, m_MarkerStyle);
					}
				}

				// The label starts with the sub observation name when one is set, and each node
				// name is then appended in list order after an arrow.
				m_AcousticNodePath = string.Empty;
				if (string.IsNullOrEmpty(m_SubObservationName) == false)
				{
					m_AcousticNodePath = m_SubObservationName;
				}
				foreach (ReferenceFrameUID nodeUID in m_AcousticNodeList)
				{
					IReferenceFrame iRF = iRFM.GetReferenceFrame(nodeUID);
					// Nodes the manager can't resolve add neither a name nor a colour.
					if (iRF != null)
					{
						if (m_AcousticNodePath.Length > 0)
						{
							m_AcousticNodePath += " ► ";
						}
						m_AcousticNodePath += iRF.GetName();

						// Only a key colour with a non-zero red, green or blue part is taken, so
						// pure black counts as unset and the last coloured node wins.
						if (iRF.Data.KeyColor.R != 0 || iRF.Data.KeyColor.G != 0 || iRF.Data.KeyColor.B != 0)
						{
							m_Color = iRF.Data.KeyColor;
						}
					}
				}
				// Acoustic labels use none of these names, so they are cleared.
				m_VehicleName		= "";
				m_DeviceName		= "";
				m_WithRespectToName	= "";
			}
			else
			{
				IReferenceFrame iRF = iRFM.GetReferenceFrame(m_RefUID);
				if (iRF != null)
				{
					if (m_RefUID is VehicleReferenceFrameUID)
					{
						m_VehicleName = iRF.GetName();
						m_DeviceName = string.Empty;
					}
					else if (m_RefUID is DeviceUID)
					{
						// The device's parent frame is taken as its vehicle; if the parent doesn't
						// resolve, the vehicle name is blanked.
						m_ParentRefUID		= iRF.GetParentUID();
						m_DeviceName		= iRF.GetName();
						IReferenceFrame iRFP = iRFM.GetReferenceFrame(iRF.GetParentUID());
						if (iRFP != null)
						{
							m_VehicleName = iRFP.GetName();
						}
						else
						{
							m_VehicleName = "";
						}
					}
				}

				// The with-respect-to name changes only when that frame resolves.
				if (m_WithRespectToRefUID != null)
				{
					IReferenceFrame iRFwith = iRFM.GetReferenceFrame(m_WithRespectToRefUID);
					if (iRFwith != null)
					{
						m_WithRespectToName = iRFwith.GetName();
					}
				}
			}
			GetDescription();
		}

		/// <summary>
		/// Gets a textual description of this plot object
		/// </summary>
		/// <returns></returns>
		public string GetDescription()
		{
			string description = string.Empty;
			if (m_AcousticNodePath.Length > 0)
			{
				// An acoustic path takes priority over every UID-based format.
				description = m_AcousticNodePath;
			}
			else if (m_RefUID is VehicleReferenceFrameUID)
			{
				description = String.Format("{0} - {1} wrt {2}", m_VehicleName, m_ObservationName, m_WithRespectToName);
			}
			else if (m_RefUID is BeaconDeviceUID)
			{
				// Tested before the DeviceUID branch, so a BeaconDeviceUID that is also a
				// DeviceUID gets this format.
				description = String.Format("{0} - {1} wrt {2}", m_DeviceName, m_ObservationName, m_WithRespectToName);
			}
			else if (m_RefUID is DeviceUID)
			{
				// e.g. vehicle "V1", device "D1" and observation "Range" give "V1 - D1 - Range";
				// other UID types give an empty string.
				description = String.Format("{0} - {1} - {2}", m_VehicleName, m_DeviceName, m_ObservationName);
			}
			return description;
		}

		/// <summary>
		/// Implicitly decrements the Channel index leaving a gap in the collection
		/// This is done as we are plotting the channels the same as we store them
		/// </summary>
		public void DecrementChannelIndex()
		{
			// Changes only this item's index; other items are untouched.
			--m_ChannelIndex;
		}

		#endregion Public Methods
	}
}

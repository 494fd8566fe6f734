/*
 * Defines the data shared across the tool: event argument wrappers that hand lists of observations
 * to handlers, a validity record for one observation type at one time, a grid position
 * observation, and helpers for reference frame names and colours. The grid position observation
 * keeps two coordinate vectors, its own and a parent's, each with a valid flag per axis, together
 * with standard deviations, a UTM zone and the solution filter. It can write itself as readable
 * text or as CSV and can clone itself. RefFrameProperties looks up names and colours in a caller's
 * dictionary keyed by Base64 ids, and all callers share one static colour generator. It also
 * builds and parses separator-joined node paths and maps each solution filter to a label suffix
 * and a plot marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UITools;
using Ixmebex.UIControls;
using Ixmebex.UID;
using System.Drawing;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.IDAT
{
    #region EventDelegates

    /// <summary>
    /// Each event argument class stores the list reference it is given and does not copy it, so
    /// handlers see any later change the sender makes to that list. A null list is stored as it is.
    /// </summary>
    [Serializable]
	public class NewUSBLRangeObservationEventArgs : EventArgs
	{
		private List<IUSBLRangeObs> m_data;

		public NewUSBLRangeObservationEventArgs(List<IUSBLRangeObs> data)
		{
			m_data = data;
		}
		public List<IUSBLRangeObs> USBLRangeObservation		
		{
			get { return m_data; }
		}
	}

	[Serializable]
	public class NewPRHObservationEventArgs : EventArgs
	{
		private List<IPitchRollHeadingObs> m_data;

		public NewPRHObservationEventArgs(List<IPitchRollHeadingObs> data)
		{
			m_data = data;
		}
		public List<IPitchRollHeadingObs> PRHObservation
		{
			get { return m_data; }
		}
	}

	[Serializable]
	public class NewDepthObservationEventArgs : EventArgs
	{
		private List<IDepthObs> m_data;

		public NewDepthObservationEventArgs(List<IDepthObs> data)
		{
			m_data = data;
		}
		public List<IDepthObs> DepthObservation
		{
			get { return m_data; }
		}
	}

	[Serializable]
	public class NewGPSLatLongObservationEventArgs : EventArgs
	{
		private List<IGPSLatLongObs> m_data;

		public NewGPSLatLongObservationEventArgs(List<IGPSLatLongObs> data)
		{
			m_data = data;
		}
		public List<IGPSLatLongObs> LatLongObservation
		{
			get { return m_data; }
		}
	}

	[Serializable]
	public class NewGridPositionObservationEventArgs : EventArgs
	{
		private List<IDATGridPositionObs> m_data;

		public NewGridPositionObservationEventArgs(List<IDATGridPositionObs> data)
		{
			m_data = data;
		}
		public List<IDATGridPositionObs> GridPositionObservation
		{
			get { return m_data; }
		}
	}

	public class NewObsValidEventArgs : EventArgs
	{
		private List<IObsValid> m_data;
		
		public NewObsValidEventArgs(List<IObsValid> data)
		{
			m_data = data;
		}
		public List<IObsValid> ObsValid
		{
			get { return m_data; }
		}
	}
	#endregion EventDelegates

	#region IObsValid

	/// <summary>
	/// A new record defaults to ObsType.Unknown, not valid, InstrumentTime.MinValue and an empty
	/// Description until a constructor or setter changes them.
	/// </summary>
	public class ObsValid : IObsValid{
		private ObsType m_ObsType = ObsType.Unknown;
		private bool m_bValid;
		private Ixmebex.Helpers.InstrumentTime m_TimeStampVal = InstrumentTime.MinValue;
		private string m_sDescription = "";
		public ObsValid()
		{
			m_ObsType = ObsType.Unknown;
			m_bValid = false;
		}
		/// <summary>
		/// Description is not a parameter here, so it stays empty until it is set.
		/// </summary>
		public ObsValid(InstrumentTime timestamp, ObsType ObsType, bool bValid)
		{
			this.TimeStamp = timestamp;
			m_ObsType = ObsType;
			m_bValid = bValid;
		}
		/// <summary>
		/// Builds a new instance and copies all four properties, so changing Valid or Description
		/// on the copy leaves the original unchanged.
		/// </summary>
		public IObsValid Clone()
		{
			ObsValid newObs = new ObsValid();
			newObs.TimeStamp = this.TimeStamp;
			newObs.ObsType = this.m_ObsType;
			newObs.Valid = this.m_bValid;
			newObs.Description = this.Description;
			return newObs as IObsValid;
		}

		public virtual ObsType ObsType
		{
			get { return m_ObsType; }
			set { m_ObsType = value; }
		}
		public virtual InstrumentTime TimeStamp
		{
			get { return m_TimeStampVal; }
			set { m_TimeStampVal = value; }
		}
		public virtual bool Valid
		{
			get { return m_bValid; }
			set { m_bValid = value; }
		}
		public virtual string Description
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}
		/// <summary>
		/// Description is left out of this text.
		/// </summary>
		public override string ToString()
		{
			return String.Format("ObsType = {0} validity = {1}  Timestamp=({2})", m_ObsType, m_bValid, m_TimeStampVal.ToString());		
		}
	}
	#endregion IObsValid

	#region IDATGridPositionObs

	public class DATGridPositionObs : DataItem, IDATGridPositionObs
	{
		private PositionXYZ m_PositionXYZ;
		private PositionXYZ m_ParentXYZ;
		private double m_HorizontalPositionSD;
		private double m_VerticalPositionSD;
        private string m_sUTMZone = "";
		private eFilterID m_Filter;

		/// <summary>
		/// Gives the item a fresh GridPositionObsUID and two separate empty vectors. The standard
		/// deviations start at zero, UTMZone is empty and Filter holds the enum's zero value.
		/// </summary>
		public DATGridPositionObs()
			: base(new GridPositionObsUID())
		{
			m_PositionXYZ = new PositionXYZ();
			m_ParentXYZ = new PositionXYZ();
		}

		/// <summary>
		/// Only SrcUID and the timestamp reach the base; the other base arguments are null. The
		/// valid flags are assigned after each vector is built, so the caller's flags replace
		/// whatever the PositionXYZ constructor sets.
		/// </summary>
		public DATGridPositionObs(BaseUID SrcUID,
			InstrumentTime timestamp,
			double ParentX, bool ParentXValid,
			double ParentY, bool ParentYValid,
			double ParentZ, bool ParentZValid,
			double X, bool XValid,
			double Y, bool YValid,
			double Z, bool ZValid,
			double HorizSD, double VertSD, string sUTMZone, eFilterID Filter)
		: base(null,SrcUID,null,null,timestamp)
		{
			m_ParentXYZ = new PositionXYZ(ParentX, ParentY, ParentZ);
			m_ParentXYZ.XValid = ParentXValid;
			m_ParentXYZ.YValid = ParentYValid;
			m_ParentXYZ.ZValid = ParentZValid;

			m_PositionXYZ = new PositionXYZ(X, Y, Z);
			m_PositionXYZ.XValid = XValid;
			m_PositionXYZ.YValid = YValid;
			m_PositionXYZ.ZValid = ZValid;
			this.HorizontalPositionSD = HorizSD;
			this.VerticalPositionSD = VertSD;
			m_sUTMZone = sUTMZone;
			this.m_Filter = Filter;
		}

		/// <summary>
		/// Setting Vector swaps in the caller's object, not a copy. X, Y, Z and the axis flags then
		/// read and write through that shared object.
		/// </summary>
		public virtual Ixmebex.Generic.DataTypes.Primitives.PositionXYZ Vector 
		{
			get { return m_PositionXYZ; }
			set { m_PositionXYZ=value; }
		}
		public virtual double X
		{
			get { return m_PositionXYZ.X; }
			set { m_PositionXYZ.X = value; }
		}
		public virtual double Y
		{
			get { return m_PositionXYZ.Y; }
			set { m_PositionXYZ.Y = value; }
		}
		public virtual double Z
		{
			get { return m_PositionXYZ.Z; }
			set { m_PositionXYZ.Z = value; }
		}

		/// <summary>
		/// Derived from the per-axis flags and read-only. Set XValid, YValid and ZValid to change
		/// it.
		/// </summary>
		public virtual bool Valid { get { return m_PositionXYZ.AllValid; } }

		public virtual bool XValid
		{
			get { return m_PositionXYZ.XValid; }
			set { m_PositionXYZ.XValid = value; }
		}
		public virtual bool YValid
		{
			get { return m_PositionXYZ.YValid; }
			set { m_PositionXYZ.YValid = value; }
		}
		public virtual bool ZValid
		{
			get { return m_PositionXYZ.ZValid; }
			set { m_PositionXYZ.ZValid = value; }
		}

		public virtual PositionXYZ ParentVector
		{
			get { return m_ParentXYZ; }
			set { m_ParentXYZ = value; }
		}
		public virtual double ParentX
		{
			get { return m_ParentXYZ.X; }
			set { m_ParentXYZ.X = value; }
		}
		public virtual double ParentY
		{
			get { return m_ParentXYZ.Y; }
			set { m_ParentXYZ.Y = value; }
		}
		public virtual double ParentZ
		{
			get { return m_ParentXYZ.Z; }
			set { m_ParentXYZ.Z = value; }
		}
		public virtual bool ParentValid { get { return m_ParentXYZ.AllValid; } }

		public virtual bool ParentXValid
		{
			get { return m_ParentXYZ.XValid; }
			set { m_ParentXYZ.XValid = value; }
		}
		public virtual bool ParentYValid
		{
			get { return m_ParentXYZ.YValid; }
			set { m_ParentXYZ.YValid = value; }
		}
		public virtual bool ParentZValid
		{
			get { return m_ParentXYZ.ZValid; }
			set { m_ParentXYZ.ZValid = value; }
		}

		public virtual double HorizontalPositionSD
		{
			get { return m_HorizontalPositionSD; }
			set { m_HorizontalPositionSD = value; }
		}
		public virtual double VerticalPositionSD
		{
			get { return m_VerticalPositionSD; }
			set { m_VerticalPositionSD = value; }
		}
		public virtual string UTMZone
		{
			get { return m_sUTMZone; }
			set { m_sUTMZone = value; }
		}
		public virtual eFilterID Filter
		{
			get { return m_Filter; }
			set { m_Filter = value; }
		}

		/// <summary>
		/// The parent vector and Filter do not appear in this text.
		/// </summary>
		public override string ToString(CommonTime commonTime)
		{
			return String.Format("DATGridPosition (x={0},y={1},z={2}) validity(x={3},y={4},z={5}) SD(HPos={6},VPos={7}) UTMZone={8} DataItem=({9})",
				X, Y, Z, 
				XValid, YValid, ZValid, 
				HorizontalPositionSD, VerticalPositionSD,
				UTMZone,
				base.ToString(commonTime));
		}

		/// <summary>
		/// The type strings must match exactly, case included. Any other value, null included,
		/// gives the readable form. The header and the row list their columns in the same order
		/// after the base columns, so add a column to both or the CSV misaligns. For example,
		/// X=1.5, Y=2, Z=-3 with all flags true gives
		/// "DATGridPositionObs,&lt;base&gt;,1.5,2,-3,True,True,True,...".
		/// </summary>
		public override string ToString(string type, CommonTime commonTime)
		{
			string sOut = "";
			if (type == "csvheader")
			{
				sOut = String.Format("DATGridPositionObs,{0},X,Y,Z,Valid X,Valid Y,Valid Z,Horizontal Position SD,Vertical Position SD,UTM Zone",
					base.ToString(type, commonTime));
			}
			else if (type == "csv")
			{
				sOut = String.Format("DATGridPositionObs,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
					base.ToString(type, commonTime), 
					X, Y, Z, XValid, YValid, ZValid,
                    HorizontalPositionSD, VerticalPositionSD, UTMZone);
			}
			else
			{
				sOut = ToString(commonTime);
			}
			return sOut;
		}

		/// <summary>
		/// The default constructor supplies new vectors, and base.Clone then fills in the base
		/// fields. Every coordinate and flag is then copied one value at a time, so the clone never
		/// shares a PositionXYZ object with the original.
		/// </summary>
		public override IDataItem Clone()
		{
			IDATGridPositionObs newDataItem = new DATGridPositionObs();
			base.Clone(newDataItem as DataItem);
			newDataItem.ParentX = this.ParentX;
			newDataItem.ParentXValid = this.ParentXValid;
			newDataItem.ParentY = this.ParentY;
			newDataItem.ParentYValid = this.ParentYValid;
			newDataItem.ParentZ= this.ParentZ;
			newDataItem.ParentZValid= this.ParentZValid;
			newDataItem.X = this.X;
			newDataItem.XValid = this.XValid;
			newDataItem.Y = this.Y;
			newDataItem.YValid = this.YValid;
			newDataItem.Z = this.Z;
			newDataItem.ZValid = this.ZValid;
			newDataItem.HorizontalPositionSD = this.HorizontalPositionSD;
			newDataItem.VerticalPositionSD = this.VerticalPositionSD;
			newDataItem.UTMZone = this.UTMZone;
			newDataItem.Filter = this.Filter;
			return newDataItem;
		}
	}

	public interface IDATGridPositionObs : IPositionObs
	{
		PositionXYZ Vector { get; set; }
		double X { get; set; }
		double Y { get; set; }
		double Z { get; set; }
		bool Valid { get; }
		bool XValid { get; set; }
		bool YValid { get; set; }
		bool ZValid { get; set; }
		PositionXYZ ParentVector { get; set; }
		double ParentX { get; set; }
		double ParentY { get; set; }
		double ParentZ { get; set; }
		bool ParentValid { get; }
		bool ParentXValid { get; set; }
		bool ParentYValid { get; set; }
		bool ParentZValid { get; set; }
		double HorizontalPositionSD { get; set; }
		double VerticalPositionSD { get; set; }
		string UTMZone { get; set; }
		eFilterID Filter { get; set; }
	}
	#endregion IDATGridPositionObs


	public interface IObsValid{
		ObsType ObsType{get;set;}
		InstrumentTime TimeStamp{get;set;}
		bool Valid{get;set;}
		string Description { get; set; }
		IObsValid Clone();
	}
	/// <summary>
	/// Unknown is -1 and JobData is 0. Each later member takes the next integer, so GridPositionObs
	/// is 7. Inserting a member mid-list renumbers everything after it. The Description attribute
	/// holds the short display text.
	/// </summary>
	public enum ObsType : int{
		[Description("Unknown")]Unknown=-1,

		[Description("JobSave")]JobData=0,
		[Description("Range")] USBLRangeObs,
		[Description("USBL Vector")] USBLVectorObs, 
		[Description("Attitude")] PitchRollObs,
		[Description("Heading")] HeadingObs,
		[Description("LatLong")] LatLongObs,
		[Description("GNSS")] GPSLatLongObs,
		[Description("GridPos")] GridPositionObs,
		[Description("Depth")] DepthObs, 
		[Description("Battery")] BatteryObs, 
		[Description("Alarm")] Alarms,
		[Description("CalEvent")] CalibrationEvent,
		[Description("LS Status")] MUSBLObs,
		[Description("SoundSpeed")] SoundSpeedObs,
		[Description("UserTrans")] UserTrans,
		
	}

	/// <summary>
	/// Pairs a display name with a colour for one reference frame. The static members work on a
	/// dictionary, supplied by the caller, that maps Base64 ids to these objects.
	/// </summary>
	public class RefFrameProperties
	{
		private string m_sName;
		private Color m_Color;
		/// <summary>
		/// CreateNodeList joins path segments with this separator, and the single-argument GetName
		/// splits paths on it, so both depend on the same string.
		/// </summary>
		private static string Separator = @" ► ";
		/// <summary>
		/// One generator is static and shared by every caller, so each colour it hands out advances
		/// the sequence for all of them.
		/// </summary>
		private static DeviceColourGenerator m_DeviceColourGenerator = new DeviceColourGenerator();

		public RefFrameProperties(string sName, Color color)
		{
			// String.Copy throws ArgumentNullException when given null, so a name must be
			// supplied.
			m_sName = String.Copy(sName);
			m_Color = color;
		}
		public string Name
		{
			get { return m_sName; }
		}
		public Color Color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
		
		/// <summary>
		/// Because the generator is static, this restarts the colour sequence for every caller.
		/// </summary>
		public static void ResetColor()
		{
			m_DeviceColourGenerator.ResetColor();
		}

		/// <summary>
		/// An unknown id gets a temporary entry named after the id and coloured White. That entry
		/// is not added to the dictionary, so its colour is never replaced. A stored entry whose R,
		/// G and B are all zero, whatever its alpha, gets the next generated colour. That colour is
		/// written into the stored object, so later lookups return the same colour. Always returns
		/// true.
		/// </summary>
		public static bool GetName(string base64id, IDictionary<string, RefFrameProperties> uid2rfrm, out string sName, out Color Color)
		{
			sName = "";
			RefFrameProperties rfrmProperties = null;
			if (!uid2rfrm.TryGetValue(base64id, out rfrmProperties))
			{
				rfrmProperties = new RefFrameProperties(base64id, Color.White);
			}
			if (((rfrmProperties.Color.R == 0) && (rfrmProperties.Color.G == 0) && (rfrmProperties.Color.B == 0)))
			{
				rfrmProperties.Color = m_DeviceColourGenerator.GetColour();
			}
			sName = rfrmProperties.Name;
			Color = rfrmProperties.Color;
			return true;
		}

		/// <summary>
		/// Takes a path apart on the separator. For "A ► B ► C" the last segment is cut, leaving "A
		/// ► B", and then the first segment is dropped, giving "B". With four segments the two
		/// middle ones remain. "A ► B" gives "A". Without a separator, text before the first "(" is
		/// kept, so "Beacon(K)" gives "Beacon". An empty input comes back empty. Always returns
		/// true.
		/// </summary>
		public static bool GetName(string sChName, out string sName)
		{
			sName = sChName;
			if (sChName.Length > 0)
			{
				int iIndex = sChName.LastIndexOf(Separator);
				if (iIndex>=0)
				{
					sName = sChName.Substring(0,iIndex);
					iIndex = sName.IndexOf(Separator);
					if(iIndex>=0)
					{
						sName = sName.Substring(iIndex+Separator.Length);
					}
				}
				else
				{
					iIndex = sName.IndexOf("(");
					if(iIndex>=0)
					{
						sName = sChName.Substring(0,iIndex);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Builds the path from the names of the nodes in list order. An id missing from the
		/// dictionary appears as its Base64 text. Any exception is logged and the method returns
		/// false, with sNodeListPath holding what was built so far.
		/// </summary>
		public static bool CreateNodeList(List<INode> nodeList, IDictionary<string, RefFrameProperties> uid2rfrm, out string sNodeListPath, out Color BeaconColor)
		{
			RefFrameProperties rfrmProperties = null;
			BeaconColor = Color.White;
			sNodeListPath = String.Empty;
			try
			{
				foreach(INode node in nodeList)
				{
					if(sNodeListPath.Length>0)
					{
						sNodeListPath += Separator;
					}
					string base64id = node.NodeID.ValueAsBase64String();
					if (base64id != null && uid2rfrm.TryGetValue(base64id,out rfrmProperties))
					{
						sNodeListPath += rfrmProperties.Name;
					}
					else
					{
						sNodeListPath += base64id.ToString();
					}
				}
				// The colour comes from the second-to-last node. With nodes N0, N1 and N2, N1's
				// colour is used. A list with fewer than two nodes still gets a path but returns
				// false with White. An id missing from the dictionary leaves White, and a stored
				// colour with zero R, G and B becomes LightGray.
				if (nodeList.Count >= 2)
				{
					string base64id = nodeList[nodeList.Count-2].NodeID.ValueAsBase64String();
					if (base64id != null && uid2rfrm.TryGetValue(base64id, out rfrmProperties))
					{
						BeaconColor = rfrmProperties.Color;
					}
					if ((BeaconColor.R == 0) && (BeaconColor.G == 0) && (BeaconColor.B == 0))
					{
						BeaconColor = Color.LightGray;
					}
					return true;
				}
			}
			catch(Exception ex)
			{
				WindowsEvent.Log(ex);
			}
			return false;
		}

		/// <summary>
		/// Filters not listed here return an empty string. The bracketed suffix is cut off by the
		/// single-argument GetName, which keeps only the text before the first "(".
		/// </summary>
		public static string GetFilterAbbrev(eFilterID Filter)
		{
			string sFilterAbbrev = string.Empty;
			if (Filter == eFilterID.LeastSquares)
			{
				sFilterAbbrev = "(L)";
			}
			else if (Filter == eFilterID.INSPassthrough)
			{
				sFilterAbbrev = "(I)";
			}
			else if (Filter == eFilterID.Kalman)
			{
				sFilterAbbrev = "(K)";
			}
			else if (Filter == eFilterID.SprintFilter)
			{
				sFilterAbbrev = "(S)";
			}
			return sFilterAbbrev;
		}
		/// <summary>
		/// Keep this mapping in step with GetMarker and GetFilterAbbrev so that each filter has the
		/// same marker and label across graph types. Unlisted filters get a Circle.
		/// </summary>
		public static GraphingChannelXY.MarkerShape GetXYMarker(eFilterID Filter)
		{
			GraphingChannelXY.MarkerShape markerShape = GraphingChannelXY.MarkerShape.Circle;
			if (Filter == eFilterID.LeastSquares)
			{
				markerShape = GraphingChannelXY.MarkerShape.UpTriangle;
			}
			else if (Filter == eFilterID.INSPassthrough)
			{
				markerShape = GraphingChannelXY.MarkerShape.DownTriangle;
			}
			else if (Filter == eFilterID.Kalman)
			{
				markerShape = GraphingChannelXY.MarkerShape.Diamond;
			}
			else if (Filter == eFilterID.SprintFilter)
			{
				markerShape = GraphingChannelXY.MarkerShape.Square;
			}

			return markerShape;
		}
		/// <summary>
		/// Uses the same filter-to-shape mapping as GetXYMarker, applied to the date-time graph's
		/// own MarkerShape enum.
		/// </summary>
		public static GraphingChannelWithDateTime.MarkerShape GetMarker(eFilterID Filter)
		{
			GraphingChannelWithDateTime.MarkerShape markerShape = GraphingChannelWithDateTime.MarkerShape.Circle;
			if (Filter == eFilterID.LeastSquares)
			{
				markerShape = GraphingChannelWithDateTime.MarkerShape.UpTriangle;
			}
			else if (Filter == eFilterID.INSPassthrough)
			{
				markerShape = GraphingChannelWithDateTime.MarkerShape.DownTriangle;
			}
			else if (Filter == eFilterID.Kalman)
			{
				markerShape = GraphingChannelWithDateTime.MarkerShape.Diamond;
			}
			else if (Filter == eFilterID.SprintFilter)
			{
				markerShape = GraphingChannelWithDateTime.MarkerShape.Square;
			}

			return markerShape;
		}
	}
}

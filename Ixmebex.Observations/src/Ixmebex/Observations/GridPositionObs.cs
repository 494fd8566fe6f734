/*
 * Holds one grid position observation: X, Y and Z, each with a validity flag, in a PositionXYZ,
 * plus position standard deviations, the UTM zone, depth aiding state and a free Tag object.
 * LinearInterpolate builds a new observation at a wanted time from two samples in the same zone.
 * It takes identifiers and zone from the earlier sample and each numeric value from the shared
 * interpolation helper. ToString gives a readable line or CSV, and Clone copies every member into
 * a fresh instance.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;


namespace Ixmebex.Observations
{
    [Serializable()]
    public class GridPositionObs : DataItem, IGridPositionObs
    {
        #region Class members

        /// <summary>
        /// Single store for coordinates and flags. X, Y, Z and the flag properties all dereference
        /// it, and Vector exposes this same instance rather than a copy.
        /// </summary>
        private PositionXYZ m_PositionXYZ;

        // The data item is hardware agnostic, so don't expect the
        // consumer to know about individual vagaries, i.e. all data
        // consuming applications such as J2K should use these members
        // for display, rather than pull these from the element types below.
        private double m_HorizontalPositionSD;
        /// <summary>
        /// Both SDs, this one and the horizontal one above, have no initialiser, so they start at
        /// zero, unlike LatLongObs, which starts them at 1.0.
        /// </summary>
        private double m_VerticalPositionSD;
        /// <summary>
        /// Starts as an empty string rather than null, so two observations whose zone was never set
        /// compare equal in LinearInterpolate and are interpolated.
        /// </summary>
        private string m_sUTMZone = "";

        // A mechanism for simple consumer data expression, that avoids a cast.
        // The Tag object is properly serializeable and whatever you assign to it
        // will be serialized respectively, provided it can be serialized.
        //
        // You need to be careful if you use the Tag member, since it means that
        // it is an inserted member within a base type, that will be
        // serialized, and thus flushed to a file, so if you're using
        // the tight storage mechanism to store data and you're not able to
        // detect whether the Tag object is present and is in scope that will make the
        // playback of that data impossible.
        private object m_Tag;

        // Position depth aiding related if depth aiding information is available
        private DepthAidingModes m_DepthAidingMode;
        /// <summary>
        /// As in LatLongObs, the aided flag is stored independently of DepthAidingMode, and Clone
        /// copies both.
        /// </summary>
        private bool m_bPositionAided;
        #endregion Class members

        #region Contructors

        /// <summary>
        /// Class GridPositionObs constructor
        /// </summary>
        public GridPositionObs()
            : base(new GridPositionObsUID())
        {
            // Each instance gets its own PositionXYZ, so Clone and LinearInterpolate write into
            // the new object's holder.
            m_PositionXYZ = new PositionXYZ();
        }

        /// <summary>
        /// Class GridPositionObs constructor
        /// </summary>
        public GridPositionObs(GridPositionObsUID ObsUID,
                          BaseUID SrcUID,
                          ReferenceFrameUID ParentUID,
                          AssociationUID AssocUID,
                          InstrumentTime timestamp,
                          double dXPosition,
                          bool xPositionValid,
                          double dYPosition,
                          bool yPositionValid,
                          double dZPosition,
                          bool zPositionValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_PositionXYZ = new PositionXYZ(dXPosition, dYPosition, dZPosition);

            // The flags are applied after the holder is built. A coordinate passed with a false
            // flag is still stored and is only reported invalid.
            m_PositionXYZ.XValid = xPositionValid;
            m_PositionXYZ.YValid = yPositionValid;
            m_PositionXYZ.ZValid = zPositionValid;
        }

        #endregion Constructors

        

        #region Properties

        /// <summary>
        /// Position Value
        /// </summary>
        public virtual PositionXYZ Vector
        {
            // Returns the live holder. Replacing it with null would break every coordinate and
            // validity property, since they all dereference it.
            get { return m_PositionXYZ; }
            set { m_PositionXYZ = value; }
        }

        /// <summary>
        /// X Position Value
        /// </summary>
        public virtual double X
        {
            get { return m_PositionXYZ.X; }
            set { m_PositionXYZ.X = value; }
        }

        /// <summary>
        /// Y Position Value
        /// </summary>
        public virtual double Y
        {
            get { return m_PositionXYZ.Y; }
            set { m_PositionXYZ.Y = value; }
        }

        /// <summary>
        /// Z Position Value
        /// </summary>
        public virtual double Z
        {
            get { return m_PositionXYZ.Z; }
            set { m_PositionXYZ.Z = value; }
        }

        /// <summary>
        /// Determine whether all X, Y and Z
        /// are all valid.
        /// </summary>
        public virtual bool Valid
        {
            get { return m_PositionXYZ.AllValid; }
        }

        /// <summary>
        /// X Validity
        /// </summary>
        public virtual bool XValid
        {
            get { return m_PositionXYZ.XValid; }
            set { m_PositionXYZ.XValid = value; }
        }

        /// <summary>
        /// Y Validity
        /// </summary>
        public virtual bool YValid
        {
            get { return m_PositionXYZ.YValid; }
            set { m_PositionXYZ.YValid = value; }
        }

        /// <summary>
        /// Z Validity
        /// </summary>
        public virtual bool ZValid
        {
            get { return m_PositionXYZ.ZValid; }
            set { m_PositionXYZ.ZValid = value; }
        }

        /// <summary>
        /// Horizontal Position Standard Deviation
        /// depending on how rich the data provided by the instrument
        /// is, this is either a derived value, or pulled straight from
        /// the instrument's internal filter. (Gravity Meter and SMART USBL
        /// supply the standard deviation data)
        /// </summary>
        public virtual double HorizontalPositionSD
        {
            get { return m_HorizontalPositionSD; }
            set { m_HorizontalPositionSD = value; }
        }

        /// <summary>
        /// Vertical Position Standard Deviation
        /// depending on how rich the data provided by the instrument
        /// is, this is either a derived value, or pulled straight from
        /// the instrument's internal filter. (Gravity Meter and SMART USBL
        /// supply the standard deviation data)
        /// </summary>
        public virtual double VerticalPositionSD
        {
            get { return m_VerticalPositionSD; }
            set { m_VerticalPositionSD = value; }
        }

        /// <summary>
        /// The UTM Zone
        /// </summary>
        public virtual string UTMZone
        {
            // The zone is a free string compared exactly (ordinal), so a difference in case or
            // spacing counts as a different zone when interpolating.
            get { return m_sUTMZone; }
            set { m_sUTMZone = value; }
        }

        /// <summary>
        /// A tag to provide attached data during processing
        /// </summary>
        public virtual object Tag
        {
            // Any object can be attached. Clone copies the reference, and LinearInterpolate does
            // not set it, so an interpolated point has no Tag.
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// The Depth Aiding Mode
        /// </summary>
        public virtual DepthAidingModes DepthAidingMode
        {
            get { return m_DepthAidingMode; }
            set { m_DepthAidingMode = value; }
        }

        /// <summary>
        /// Identifies if the position is Depth Aided
        /// </summary>
        public virtual bool PositionAided
        {
            get { return m_bPositionAided; }
            set { m_bPositionAided = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Implements IDataItem
        /// Linearly interpolate between two data items. This routine is invoked be a linear interpolator
        /// </summary>
        /// <param name="wantedTime">Instant we want to interpolate to</param>
        /// <param name="prevSample">Previous observation item used to to interpolate use</param>
        /// <param name="nextSample">Next observation time used as to interpolate towards</param>
        /// <returns>The interpolated position, or null when the samples lie in different UTM zones</returns>
        public override IDataItem LinearInterpolate(InstrumentTime wantedTime, IDataItem prevSample, IDataItem nextSample)
        {
            // The result is always a plain GridPositionObs, whatever the runtime type of the
            // samples.
            IGridPositionObs iPosition = new GridPositionObs();

            // Precondition: both samples must be non-null and implement IGridPositionObs, since
            // the zone comparison below reads from both results of these casts.
            IGridPositionObs prevPosition = prevSample as IGridPositionObs;
            IGridPositionObs nextPosition = nextSample as IGridPositionObs;

            // check we have same zone - if so proceed as usual
            if (prevPosition.UTMZone != nextPosition.UTMZone)
            {
                // Only the instrument that produced the data knows how to manage zone changes,
                // so crossing points are not interpolated here.
                return null;
            }

            // Identifiers come from the earlier sample only, and the timestamp becomes the wanted
            // time, so the result reads as an observation from the same source at that instant.
            iPosition.ParentUID = prevSample.ParentUID;
            iPosition.SourceUID = prevSample.SourceUID;
            iPosition.AssocUID = prevSample.AssocUID;
            iPosition.TimeStamp = wantedTime;

            // Either sample's zone would do here, since the check above has made them equal.
            iPosition.UTMZone = prevPosition.UTMZone;

            
            // Each value, SDs included, is interpolated independently with the same call: wanted
            // time, then the earlier time and value, then the later time and value. With a
            // straight-line result, X of 100 at t=10 and 200 at t=20 gives 150 at t=15.
            iPosition.VerticalPositionSD = InterpolationHelper.LinearInterpolator(wantedTime, 
                                                                                  prevSample.TimeStamp, 
                                                                                  prevPosition.VerticalPositionSD,
                                                                                  nextSample.TimeStamp, 
                                                                                  nextPosition.VerticalPositionSD);

            iPosition.HorizontalPositionSD = InterpolationHelper.LinearInterpolator(wantedTime, 
                                                                                    prevSample.TimeStamp, 
                                                                                    prevPosition.HorizontalPositionSD,
                                                                                    nextSample.TimeStamp, 
                                                                                    nextPosition.HorizontalPositionSD);
            
            iPosition.X = InterpolationHelper.LinearInterpolator(wantedTime, 
                                                                 prevSample.TimeStamp, 
                                                                 prevPosition.X,
                                                                 nextSample.TimeStamp, 
                                                                 nextPosition.X);
            // An interpolated axis is valid only when it was valid in both samples. Prev true and
            // next false gives false, even when the wanted time equals the earlier sample's time.
            iPosition.XValid = (prevPosition.XValid && nextPosition.XValid);

            iPosition.Y = InterpolationHelper.LinearInterpolator(wantedTime, 
                                                                 prevSample.TimeStamp, 
                                                                 prevPosition.Y,
                                                                 nextSample.TimeStamp, 
                                                                 nextPosition.Y);
            iPosition.YValid = (prevPosition.YValid && nextPosition.YValid);

            iPosition.Z = InterpolationHelper.LinearInterpolator(wantedTime, 
                                                                 prevSample.TimeStamp, 
                                                                 prevPosition.Z,
                                                                 nextSample.TimeStamp, 
                                                                 nextPosition.Z);
            iPosition.ZValid = (prevPosition.ZValid && nextPosition.ZValid);

            // Callers must treat a null return as the zone-crossing case above; otherwise they
            // receive this new observation.
            return iPosition;
        }

        /// <summary>
        /// Return this class as a formatted string.
        /// </summary>
        /// <param name="commonTime">Common time</param>
        /// <returns>Formatted string</returns>
        public override string ToString(CommonTime commonTime)
        {
            // The readable form includes the SDs and the zone, which the LatLongObs readable form
            // leaves out, and ends with the DataItem text.
            return string.Format("GridPosition (x={0},y={1},z={2}) validity(x={3},y={4},z={5}) SD(HPos={6},VPos={7}) UTMZone={8} DataItem=({9})",
                                 X,
                                 Y,
                                 Z,
                                 XValid,
                                 YValid,
                                 ZValid,
                                 HorizontalPositionSD,
                                 VerticalPositionSD,
                                 UTMZone,
                                 base.ToString(commonTime));

        }

        /// <summary>
        /// Return this class as a formated string.
        /// </summary>
        /// <param name="type">String type</param>
        /// <param name="commonTime">Common time</param>
        /// <returns>Formatted string</returns>
        public override string ToString(string type, CommonTime commonTime)
        {
            string stringValue = "";

            // Only csv and csvheader have their own layout here; there are no base-prefixed forms
            // as in LatLongObs. Any other type gives the readable line.
            switch (type)
            {
                case "csvheader":
                    stringValue =
                        string.Format("GridPositionObs,{0},X,Y,Z,Valid X,Valid Y,Valid Z,Horizontal Position SD,Vertical Position SD,UTM Zone",
                                      base.ToString("csvheader", commonTime));
                    break;
                case "csv":
                    // The row's column order matches the header above: DataItem csv, X, Y, Z, the
                    // three flags, both SDs, then the zone.
                    stringValue =
                        string.Format("GridPositionObs,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
                                      base.ToString("csv", commonTime), X, Y, Z, XValid, YValid, ZValid, HorizontalPositionSD, VerticalPositionSD, UTMZone);
                    break;

                default:
                    stringValue = ToString(commonTime);
                    break;
            }

            return stringValue;
        }

        // ICloneable

        /// <summary>
        /// Implements IDataItem
        /// This deep copies data within a GridPositionObs object and returns an IDataItem instance of the clone
        /// </summary>
        /// <returns>GridPositionObs the cloned object</returns>
        public override IDataItem Clone()
        {
            IGridPositionObs c = new GridPositionObs();
            // base.Clone(c) fills the DataItem part first. The coordinates then go through the
            // clone's properties into the PositionXYZ its constructor created, so the two objects
            // do not share a holder.
            base.Clone(c);

            c.X = X;
            c.XValid = XValid;
            c.Y = Y;
            c.YValid = YValid;
            c.Z = Z;
            c.ZValid = ZValid;

            c.HorizontalPositionSD = HorizontalPositionSD;
            c.VerticalPositionSD = VerticalPositionSD;
            c.UTMZone = UTMZone;
            // Tag is copied by reference, so the clone and the original share the same tagged
            // object, and per the Tag field comment it is serialized with either one.
            c.Tag = Tag;

            c.DepthAidingMode = DepthAidingMode;
            c.PositionAided = PositionAided;

            return c;
        }

        #endregion

    }
}

/*
 * Holds one tracked item's report options: its UID, frame of reference, zero-based index, real
 * index, orientation, source, mobility status and tracking status. Clone builds a new instance
 * through the full constructor, passing every field. Equals and GetHashCode look at only some
 * fields: both UIDs, the source, whether orientation is BowUp, and whether an index is set.
 * Instances that differ only in real index, mobility status, tracking status, or in which set
 * index they hold, therefore compare equal and hash alike.
 */
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;

namespace Ixmebex.DeviceManager.ReportsInterface
{
    [Serializable]
    public class ReportTrackableItemProperties
    {
        #region Fields
        private ReferenceFrameUID m_TrackableItemUID;
        private ReferenceFrameUID m_FrameOfReferenceUID;
        /// <summary>
        /// -1 marks an index that has not been assigned; Equals and GetHashCode check only whether
        /// the value is -1, never the value itself.
        /// </summary>
        private int m_Index = -1;
        private int m_RealIndex = -1;//sequential item position in device report telegram.

        private ReportOrientation m_Orientation;
        /// <summary>
        /// Source starts as Kalman and TrackingStatus as NotTracked, while Orientation and
        /// MobilityStatus start at their enum's zero value.
        /// </summary>
        private ReportSource m_Source = ReportSource.Kalman;

        private ReportMobilityStatus m_MobilityStatus;
        private ReportTrackingStatus m_TrackingStatus = ReportTrackingStatus.NotTracked;
        #endregion

        #region Methods
        public override string ToString()
        {
            // A null frame of reference turns into nothing through ?. and the string
            // concatenation, so the text then holds two spaces in a row.
            return TrackableItemUID.ValueAsBase64String() + " " + FrameOfReferenceUID?.ToString() + " " + Index.ToString()
                + " " + Orientation.ToString() + " " + Source.ToString();
        }
        #endregion

        #region Properties
        public ReferenceFrameUID TrackableItemUID
        {
            get { return m_TrackableItemUID; }
            set { m_TrackableItemUID = value; }
        }

        public ReferenceFrameUID FrameOfReferenceUID
        {
            get { return m_FrameOfReferenceUID; }
            set { m_FrameOfReferenceUID = value; }
        }

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        public int RealIndex
        {
            get { return m_RealIndex; }
            set { m_RealIndex = value; }
        }

        public ReportOrientation Orientation
        {
            get { return m_Orientation; }
            set { m_Orientation = value; }
        }

        public ReportSource Source
        {
            get { return m_Source; }
            set { m_Source = value; }
        }

        public ReportMobilityStatus MobilityStatus
        {
            get { return m_MobilityStatus; }
            set { m_MobilityStatus = value; }
        }

        public ReportTrackingStatus TrackingStatus
        {
            get { return m_TrackingStatus; }
            set { m_TrackingStatus = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Only the item UID is set here, so both indexes stay at -1 and the other fields keep the
        /// defaults given with the fields.
        /// </summary>
        public ReportTrackableItemProperties(ReferenceFrameUID trackableItemUID)
        {
            TrackableItemUID = trackableItemUID;
        }

        public ReportTrackableItemProperties(ReferenceFrameUID trackableItemUID, ReferenceFrameUID frameOfRefUID,
            ReportOrientation ro, ReportSource rs, ReportMobilityStatus ms, int index, int nRealIndex, ReportTrackingStatus ts)
        {
            TrackableItemUID = trackableItemUID;
            FrameOfReferenceUID = frameOfRefUID;
            Orientation = ro;
            Source = rs;
            Index = index;
            MobilityStatus = ms;
            RealIndex = nRealIndex;
            TrackingStatus = ts;
        }

        public ReportTrackableItemProperties Clone()
        {
            ReportTrackableItemProperties copy = new ReportTrackableItemProperties(TrackableItemUID, FrameOfReferenceUID,
                Orientation, Source, MobilityStatus, Index, RealIndex, TrackingStatus);

            return copy;
        }

        public override bool Equals(object obj)
        {
            // The operands are typed object, so this is a reference check: an instance always
            // equals itself.
            if (this == obj)
            {
                return true;
            }
            var trackableItemProperties = obj as ReportTrackableItemProperties;
            // Orientation is compared only as BowUp or not BowUp, so any two orientations other
            // than BowUp match. Index is compared only as set or -1, so index 3 matches index 7.
            if (trackableItemProperties != null && 
                   m_TrackableItemUID == trackableItemProperties.TrackableItemUID &&
                   m_Source == trackableItemProperties.Source &&
                   m_FrameOfReferenceUID == trackableItemProperties.FrameOfReferenceUID &&
                   ((m_Orientation == ReportOrientation.BowUp) == (trackableItemProperties.Orientation == ReportOrientation.BowUp)) &&
                   ((m_Index != -1) == (trackableItemProperties.Index != -1)))
            {
                return true;
            }

            return false;
        }

        // requested as equality was being checked on device report properties, which contains trackable item properties
        // (to check is trackable item report properties already exist and need an update)
        public override int GetHashCode()
        {
            const int k_DefaultComponentHash = 1;
            const int k_DefaultTrackableItemHash = 8000;

            // calculate individual hashes
            int hashFrameOfReferencedUID = m_FrameOfReferenceUID == null ? k_DefaultComponentHash : m_FrameOfReferenceUID.GetHashCode();
            // Null UIDs hash to fixed constants, so an instance with no UIDs still gets a hash.
            int hashTrackableItemUID = m_TrackableItemUID == null ? k_DefaultTrackableItemHash : m_TrackableItemUID.GetHashCode();
            // Each term uses the same reduced view of a field as Equals does, so instances that
            // compare equal always produce the same hash.
            int hashOrientation = (m_Orientation == ReportOrientation.BowUp) ? 1 : 0;
            int hashIndex = (m_Index == -1) ? 0 : 1;
            int hashSource = ((int) m_Source);

            // calculate overall hash of instance
            int overallHash =
                (hashFrameOfReferencedUID
                ^ hashTrackableItemUID
                ^ hashOrientation  
                ^ hashIndex << 4
                ^ hashSource << 8);

            return overallHash;
        }
        #endregion
    }
}

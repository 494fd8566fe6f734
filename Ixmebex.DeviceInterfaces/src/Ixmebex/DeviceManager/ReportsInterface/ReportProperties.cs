using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.DeviceManager.ReportsInterface
{
    [Serializable]
    public class ReportProperties : DeviceProperties
    {
        public override DeviceProperties Clone()
        {
            return new ReportProperties(this);
        }

        #region Fields
#if !NETSTANDARD
        [OptionalField(VersionAdded = 7200)]
#endif
        private int m_MinTelegramSpacingMilliseconds = 0;

#if !NETSTANDARD
        [OptionalField(VersionAdded = 8322)]
#endif
        private int m_TelegramRepeatCount = 0;

#if !NETSTANDARD
        [OptionalField(VersionAdded = 8332)]
#endif
        private double m_TelegramOutputSDLimit_m = 0;

        private Dictionary<Ixmebex.UID.ReferenceFrameUID, ReportTrackableItemProperties> m_TrackableItemPropertyContainer =
            new Dictionary<ReferenceFrameUID, ReportTrackableItemProperties>();

        private double m_dSDScaleFactor = 1.0;

        private LevelledReaderWriterLockSlim m_TrackableItemPropertyContainerLock =
            new LevelledReaderWriterLockSlim(3.0, "m_TrackableItemPropertyContainerLock");

#if !NETSTANDARD
        [OptionalField(VersionAdded = 8372)]
#endif
        private bool m_InvertPitch = false;

#if !NETSTANDARD
        [OptionalField(VersionAdded = 8372)]
#endif
        private bool m_InvertRoll = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Create a ReportProperties instance.
        /// </summary>
        public ReportProperties(Ixmebex.UID.DeviceUID deviceUID, Type deviceType, string sName)
            : base(deviceUID, deviceType, sName)
        {

        }
        public ReportProperties(ReportProperties rp) : base(rp)
        {
            m_MinTelegramSpacingMilliseconds = rp.MinTelegramSpacingMilliseconds;
            m_InvertPitch = rp.InvertPitch;
            m_InvertRoll = rp.InvertRoll;
            m_TelegramOutputSDLimit_m = rp.TelegramOutputSDLimit_m;
            m_TelegramRepeatCount = rp.TelegramCount;
            m_dSDScaleFactor = rp.SDScaleFactor;
            using (rp.m_TrackableItemPropertyContainerLock.EnterRead())
            {
                m_TrackableItemPropertyContainer = new Dictionary<ReferenceFrameUID, ReportTrackableItemProperties>(rp.m_TrackableItemPropertyContainer);
            }
        }
        #endregion

        #region ReportProperties Properties
        /// <summary>
        /// Get/set a flag to check if pitch data should be reported as inverted
        /// </summary>
        public bool InvertPitch
        {
            get { return m_InvertPitch; }
            set { m_InvertPitch = value; }
        }

        /// <summary>
        /// Maximum SD allowed before a beacon reject telegram is output
        /// </summary>
        public double TelegramOutputSDLimit_m
        {
            get { return m_TelegramOutputSDLimit_m; }
            set { m_TelegramOutputSDLimit_m = value; }
        }

        /// <summary>
        /// Get/set a flag to check if roll data should be reported as inverted
        /// </summary>
        public bool InvertRoll
        {
            get { return m_InvertRoll; }
            set { m_InvertRoll = value; }
        }

        /// <summary>
        /// Get/set the minimum spacing between telegrams
        /// </summary>
        public int MinTelegramSpacingMilliseconds
        {
            get { return m_MinTelegramSpacingMilliseconds; }
            set { m_MinTelegramSpacingMilliseconds = value; }
        }

        /// <summary>
        /// Get/set the number of times each telegram should be repeated
        /// </summary>
        public int TelegramCount
        {
            get { return m_TelegramRepeatCount; }
            set { m_TelegramRepeatCount = value; }
        }

        /// <summary>
        /// Get/set a factor to apply to the Standard Deviation reported in the telegrams.
        /// </summary>
        public double SDScaleFactor
        {
            get { return m_dSDScaleFactor; }
            set { m_dSDScaleFactor = value; }
        }

        /// <summary>
        /// Clears all report trackable item properties
        /// </summary>
        public void ClearAllReportTrackableItemProperties()
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                m_TrackableItemPropertyContainer.Clear();
            }
        }

        /// <summary>
        /// Gets a set of all the ReportTrackableItemProperties instances
        /// </summary>
        /// <returns>List of ReportTrackableItemProperties instances</returns>
        public List<ReportTrackableItemProperties> GetAllReportTrackableItemProperties()
        {
            List<ReportTrackableItemProperties> listReport = new List<ReportTrackableItemProperties>();

            using (m_TrackableItemPropertyContainerLock.EnterRead())
            {
                foreach (ReportTrackableItemProperties rt in m_TrackableItemPropertyContainer.Values)
                {
                    listReport.Add(rt.Clone());
                }
            }
            return listReport;
        }

        /// <summary>
        /// Gets a copy of a ReportTrackableItemProperties instance, by reference UID
        /// </summary>
        /// <param name="uid">the UID of the trackable item</param>
        /// <returns>A copy of the properties, or null if none exist</returns>
        public ReportTrackableItemProperties GetReportTrackableItemProperty(ReferenceFrameUID uid)
        {
            ReportTrackableItemProperties rr = null;
            using(m_TrackableItemPropertyContainerLock.EnterRead())
            {
                if (m_TrackableItemPropertyContainer != null &&
                    m_TrackableItemPropertyContainer.ContainsKey(uid))
                {
                    rr = m_TrackableItemPropertyContainer[uid].Clone();
                }
            }
            return rr;
        }

        public void AddReportTrackableItemProperty(ReferenceFrameUID trackableItemUID)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
            }
        }
        /// <summary>
        /// Add a report trackable item property by detail
        /// </summary>
        public void AddReportTrackableItemProperty(ReferenceFrameUID trackableItemUID, ReferenceFrameUID frameOfRefUID, ReportOrientation ro, 
            ReportSource rs, ReportMobilityStatus ms, int index, int nRealIndex, ReportTrackingStatus ts)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID, frameOfRefUID, 
                        ro, rs, ms, index, nRealIndex, ts);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
            }
        }

        /// <summary>
        /// Removes a specific instance of a trackable item property, using the UID of that trackable item
        /// </summary>
        /// <param name="trackableItemUID">the UID of the trackable item</param>
        public void RemoveReportTrackableItemProperty(ReferenceFrameUID trackableItemUID)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    m_TrackableItemPropertyContainer.Remove(trackableItemUID);
                }
            }
        }

        /// <summary>
        /// Gets the FrameOfReference for a Tracked item
        /// </summary>
        /// <param name="trackableItemUID">The UID of the Tracked item</param>
        /// <returns>The FrameOfReference</returns>
        public ReferenceFrameUID GetFrameOfReferenceUID(ReferenceFrameUID trackableItemUID)
        {
            ReferenceFrameUID rt = null;
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                rt = m_TrackableItemPropertyContainer[trackableItemUID].FrameOfReferenceUID;
            }
            return rt;
        }

        /// <summary>
        /// Sets the FrameOfReference for a Tracked item
        /// </summary>
        /// <param name="trackableItemUID">UID of the Tracked Item</param>
        /// <param name="frameOfReferenceUID">FrameOfReferenceUID of the Tracked item</param>
        public void SetFrameOfReferenceUID(ReferenceFrameUID trackableItemUID, ReferenceFrameUID frameOfReferenceUID)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                m_TrackableItemPropertyContainer[trackableItemUID].FrameOfReferenceUID = frameOfReferenceUID;
            }
        }

        /// <summary>
        /// Gets the orientation setting for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">The UID of the trackable item</param>
        /// <returns>orientation setting</returns>
        public ReportOrientation GetOrientation(ReferenceFrameUID trackableItemUID)
        {
            ReportOrientation rp = ReportOrientation.NorthUp;
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rt = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rt);
                }
                rp = m_TrackableItemPropertyContainer[trackableItemUID].Orientation;
            }
            return rp;
        }

        /// <summary>
        /// Sets the orientation setting for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <param name="orientation">Orientation to use</param>
        public void SetOrientation(ReferenceFrameUID trackableItemUID, ReportOrientation orientation)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                m_TrackableItemPropertyContainer[trackableItemUID].Orientation = orientation;
            }
        }

        /// <summary>
        /// Gets the source for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <returns>source for tracking</returns>
        public ReportSource GetSource(ReferenceFrameUID trackableItemUID)
        {
            ReportSource rs = ReportSource.Kalman;
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                rs = m_TrackableItemPropertyContainer[trackableItemUID].Source;
            }
            return rs;
        }

        /// <summary>
        /// Sets the source for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <param name="source">Source to use (ie raw or filtered)</param>
        public void SetSource(ReferenceFrameUID trackableItemUID, ReportSource source)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                m_TrackableItemPropertyContainer[trackableItemUID].Source = source;
            }
        }

        /// <summary>
        /// Gets the mobility status for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <returns>mobility status for tracking</returns>
        public ReportMobilityStatus GetReportMobilityStatus(ReferenceFrameUID trackableItemUID)
        {
            ReportMobilityStatus result =  ReportMobilityStatus.UseCurrentBeaconMobility;
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                result = m_TrackableItemPropertyContainer[trackableItemUID].MobilityStatus;
            }
            return result;
        }

        /// <summary>
        /// Sets the mobility status for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <param name="s">Status to use   (ie mobile, moored, or derive from mobility)</param>
        public void SetReportMobilityStatus(ReferenceFrameUID trackableItemUID, ReportMobilityStatus s)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                m_TrackableItemPropertyContainer[trackableItemUID].MobilityStatus = s;
            }
        }

        /// <summary>
        /// Gets the TrackingStatus for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <returns>TrackingStatus for the trackable item</returns>
        public ReportTrackingStatus GetReportTrackingStatus(ReferenceFrameUID trackableItemUID)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                return m_TrackableItemPropertyContainer[trackableItemUID].TrackingStatus;
            }
        }

        /// <summary>
        /// Sets the TrackingStatus setting for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <param name="s">TrackingStatus to use (is active, has been dropped, etc)</param>
        public void SetReportTrackingStatus(ReferenceFrameUID trackableItemUID, ReportTrackingStatus s)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                m_TrackableItemPropertyContainer[trackableItemUID].TrackingStatus = s;
            }
        }

        /// <summary>
        /// Get the real index for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <returns>real index (instrument designated index)</returns>
        public int GetRealIndex(ReferenceFrameUID trackableItemUID)
        {
            int index = -1;
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                index = m_TrackableItemPropertyContainer[trackableItemUID].RealIndex;
            }
            return index;
        }
        /// <summary>
        /// Get the index for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <returns>index (zero-based index)</returns>
        public int GetIndex(ReferenceFrameUID trackableItemUID)
        {
            int index = -1;
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                index = m_TrackableItemPropertyContainer[trackableItemUID].Index;
            }
            return index;
        }

        /// <summary>
        /// Sets the index for the trackable item
        /// </summary>
        /// <param name="trackableItemUID">UID of the trackable item</param>
        /// <param name="index">index (zero-based index)</param>
        public void SetIndex(ReferenceFrameUID trackableItemUID, int index)
        {
            using (m_TrackableItemPropertyContainerLock.EnterWrite(33000))
            {
                if (!m_TrackableItemPropertyContainer.ContainsKey(trackableItemUID))
                {
                    //create a new one
                    ReportTrackableItemProperties rp = new ReportTrackableItemProperties(trackableItemUID);
                    if (index >= 0)
                    {
                        rp.RealIndex = index;
                    }
                    rp.Index = index;
                    m_TrackableItemPropertyContainer.Add(trackableItemUID, rp);
                }
                else
                {
                    if (index >= 0)
                    {
                        m_TrackableItemPropertyContainer[trackableItemUID].RealIndex = index;
                    }
                    m_TrackableItemPropertyContainer[trackableItemUID].Index = index;
                }
            }
        }
        /// <summary>
        /// Clone the report properties
        /// </summary>
        public ReportProperties CloneReport()
        {
            ReportProperties rp = null;
            using(m_TrackableItemPropertyContainerLock.EnterRead())
            {
                rp = new ReportProperties(this.DeviceUID, this.DeviceType, this.Name.Clone() as string);
                rp.m_TrackableItemPropertyContainer = new Dictionary<ReferenceFrameUID,ReportTrackableItemProperties>(m_TrackableItemPropertyContainer); 
                rp.InvertPitch = m_InvertPitch;
                rp.InvertRoll = m_InvertRoll;
                rp.TelegramOutputSDLimit_m = m_TelegramOutputSDLimit_m;
                rp.MinTelegramSpacingMilliseconds = m_MinTelegramSpacingMilliseconds;
                rp.TelegramCount = m_TelegramRepeatCount;
                rp.SDScaleFactor = m_dSDScaleFactor;
            }
            return rp;
        }

        /// <summary>
        /// Checks if a specific UID has properties in the Report Properties class
        /// </summary>
        /// <param name="uid">The UID to check</param>
        /// <returns>True, if the UID is recognised</returns>
        public bool IsReferenceUsed (ReferenceFrameUID uid)
        {
            bool bResult = false;
            using(m_TrackableItemPropertyContainerLock.EnterRead())
            {
                bResult = m_TrackableItemPropertyContainer.ContainsKey(uid);
            }
            return bResult;
        }

        public bool TrackableItemPropertyContainerContainsIndex(int index)
        {
            bool bResult = false;
            using (m_TrackableItemPropertyContainerLock.EnterRead())
            {
                foreach (ReportTrackableItemProperties rtp in m_TrackableItemPropertyContainer.Values)
                {
                    if (rtp.Index ==  index)
                    {
                        bResult = true;
                        break;
                    }
                }
            }
            return bResult;
        }

        public bool TrackableItemPropertyContainerContainsRealIndex(int index)
        {
            bool bResult = false;
            using (m_TrackableItemPropertyContainerLock.EnterRead())
            {
                foreach (ReportTrackableItemProperties rtp in m_TrackableItemPropertyContainer.Values)
                {
                    if (rtp.RealIndex == index)
                    {
                        bResult = true;
                        break;
                    }
                }
            }
            return bResult;
        }
        #endregion
    }
}

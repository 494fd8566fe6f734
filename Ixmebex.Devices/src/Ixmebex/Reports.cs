/*
 * Lists the telegram report types this plugin offers, gives each a fixed default port setting, and
 * provides a proxy that stands in for whichever report type is chosen.
 * _Reports.GetAvailablePluginTypes filters its fixed list by product settings on each call, and
 * every Realize overload hands out a new ReportsImpl. A ReportsImpl starts with no inner report.
 * SetDeviceType creates one through CreateDevice and fires the instance-ready event, and after
 * that nearly every member forwards to it. Until then, getters return fixed fallbacks, setters and
 * handlers do nothing, and HasIndexProperty and SupportsCommonProperties cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Devices;
using Ixmebex.Reports;
using Ixmebex.Hardware;
using Devices;
using Ixmebex.DeviceManager.Reports;
using CATNET.Implementations.OutputDevices;

namespace Ixmebex
{
    /// <summary>
    /// The report helpers.
    /// </summary>
    public static class ReportHelpers
    {
        /// <summary>
        /// Gets the default port settings.
        /// </summary>
        /// <param name="reportType">Type of the report.</param>
        /// <returns>Ixmebex.Communication.PortSettings.</returns>
        public static Ixmebex.Communication.PortSettings GetDefaultPortSettings(Type reportType)
        {
            // Looks the type up in the static table, so any type not listed gives null. A null
            // reportType makes ContainsKey throw ArgumentNullException.
            if (s_ReportTypeBaudRateBitsDictionary.ContainsKey(reportType))
            {
                // Returns the one shared PortSettings object held in the table, not a new one, so
                // a caller that changes it changes the default every later caller gets.
                return s_ReportTypeBaudRateBitsDictionary[reportType];
            }

            return null;
        }

        /// <summary>For each report type, the default port settings.</summary>
        private static Dictionary<Type, Ixmebex.Communication.PortSettings> s_ReportTypeBaudRateBitsDictionary = new Dictionary<Type, Ixmebex.Communication.PortSettings>()
        {
            { typeof(Report_SSB__LBP),  new Ixmebex.Communication.PortSettings(  4800, Ixmebex.Communication.DataParityStop.DB8PNS1)}, 
            { typeof(Report_418BCD),  new Ixmebex.Communication.PortSettings(  9600, Ixmebex.Communication.DataParityStop.DB8PNS1)   },
            { typeof(Report_ATSASCII),  new Ixmebex.Communication.PortSettings(9600, Ixmebex.Communication.DataParityStop.DB8PNS1)},
            { typeof(Report_HPR300P),  new Ixmebex.Communication.PortSettings(  4800, Ixmebex.Communication.DataParityStop.DB8PES1)},
            { typeof(REPORT_HPR309),  new Ixmebex.Communication.PortSettings(   2400, Ixmebex.Communication.DataParityStop.DB8PES1)},
            { typeof(REPORT_HPR418F),  new Ixmebex.Communication.PortSettings(   9600, Ixmebex.Communication.DataParityStop.DB8PNS1)},
            { typeof(REPORT_HPR418D),  new Ixmebex.Communication.PortSettings(   9600, Ixmebex.Communication.DataParityStop.DB8PNS1)},  
            { typeof(Report_TrackpointII) , new Ixmebex.Communication.PortSettings(     9600, Ixmebex.Communication.DataParityStop.DB8PNS1)},
            { typeof(Report_GGA)  , new Ixmebex.Communication.PortSettings(            4800, Ixmebex.Communication.DataParityStop.DB8PNS1)},
            { typeof(Report_PSONALL)  , new Ixmebex.Communication.PortSettings(         9600, Ixmebex.Communication.DataParityStop.DB8PNS1) },
            { typeof(Report_PSONUSBL)  , new Ixmebex.Communication.PortSettings(         9600, Ixmebex.Communication.DataParityStop.DB8PNS1) },
            { typeof(Report_PSONDP)   , new Ixmebex.Communication.PortSettings(         9600, Ixmebex.Communication.DataParityStop.DB8PNS1) },
            { typeof(Report_PSONLLD)  , new Ixmebex.Communication.PortSettings(         9600, Ixmebex.Communication.DataParityStop.DB8PNS1) },
            { typeof(Report_PSONMEAS)  , new Ixmebex.Communication.PortSettings(         9600, Ixmebex.Communication.DataParityStop.DB8PNS1) },
            { typeof(Report_PSONMRAMS)  , new Ixmebex.Communication.PortSettings(         9600, Ixmebex.Communication.DataParityStop.DB8PNS1) },
        };
    }

    #region Plugin (Singleton)

    /// <summary>
    /// The implemented plugin for the device constraints module.
    /// </summary>
    [Serializable]
    public class _Reports : FusionPlugin, IDisposable
    {
        /// <summary>Constructor</summary>
        public _Reports() : base()
        {
            Name = "Reports"; // important to maintain the same name between refactoring

            // The full set, in the order GetAvailablePluginTypes returns them. The same 15 types
            // key the port table in ReportHelpers, so a type added here also needs an entry there,
            // or GetDefaultPortSettings returns null for it.
            m_AvailablePluginType = new Type[]
                {
                    typeof(Report_SSB__LBP),
                    typeof(Report_418BCD),
                    typeof(Report_ATSASCII),
                    typeof(Report_HPR300P),
                    typeof(REPORT_HPR309),
                    typeof(REPORT_HPR418F),
                    typeof(REPORT_HPR418D),
                    typeof(Report_TrackpointII),
                    typeof(Report_GGA),
                    typeof(Report_PSONALL),
                    typeof(Report_PSONUSBL),
                    typeof(Report_PSONDP),
                    typeof(Report_PSONLLD),
                    typeof(Report_PSONMEAS),
                    typeof(Report_PSONMRAMS),
                };
        }

        /// <summary>Releases resources.</summary>
        void IDisposable.Dispose() { }

        /// <summary>
        /// Instructs the plugin to return a list of available <see cref="FusionInstance"/> types.
        /// </summary>
        /// <returns></returns>
        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            // Works on a list copy so the removals below never shrink m_AvailablePluginType, and
            // each call starts again from all 15 types.
            List<Type> types = m_AvailablePluginType.ToList();

            // Without DP telegram support, nine types are taken out. List.Remove just returns
            // false for a type that is absent, so the order of these removals does not matter.
            if (!ProductSettings.SupportsDPTelegrams)
            {
                types.Remove(typeof(Report_SSB__LBP));
                types.Remove(typeof(Report_418BCD));
                types.Remove(typeof(Report_ATSASCII));
                types.Remove(typeof(Report_HPR300P));
                types.Remove(typeof(REPORT_HPR309));
                types.Remove(typeof(REPORT_HPR418F));
                types.Remove(typeof(REPORT_HPR418D));
                types.Remove(typeof(Report_TrackpointII));
                types.Remove(typeof(Report_PSONDP));
            }

            // This check is independent of the one above. Example: a product with no DP telegram
            // support that is also Ranger2MiniOrMicro keeps 15 − 9 − 2 = 4 types: GGA, PSONALL,
            // PSONUSBL and PSONLLD.
            if (ProductSettings.IsRanger2MiniOrMicro())
            {
                // For Ranger/Micro, those reports should not be available
                types.Remove(typeof(Report_PSONMEAS));
                types.Remove(typeof(Report_PSONMRAMS));
            }

            // A new array is built on each call, so a caller may change it without touching the
            // plugin's list.
            return types.ToArray();
        }

        /// <summary>
        /// Create a default instance for the device constraints.
        /// </summary>
        /// <returns>Implemented instance of the data access layer.</returns>
        public override FusionInstance Realize()
        {
            // The new instance has no inner report, and nothing is forwarded until SetDeviceType
            // is called on it.
            return new ReportsImpl();
        }

        /// <summary>
        /// Our device constraints are able to create their own default type.
        /// Hence always return a constraints of our type.
        /// </summary>
        /// <param name="type">Not used.</param>
        /// <returns>Our Implemented instance of the data access layer.</returns>
        public override FusionInstance Realize(Type type)
        {
            // Gives the same result as Realize(); the report type is chosen later through
            // SetDeviceType on the returned proxy.
            return new ReportsImpl();
        }

        /// <summary>
        /// Create a specific instances given an instance UID.
        /// </summary>
        /// <param name="InstanceUID"></param>
        /// <returns></returns>
        public override FusionInstance Realize(Ixmebex.UID.DeviceUID InstanceUID)
        {
            // Stays null when InstanceUID is null or the constructor throws, so callers must check
            // the result.
            FusionInstance instance = null;

            try
            {
                if (InstanceUID != null)
                {
                    instance = new ReportsImpl(InstanceUID);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than passed on, so the caller only sees the null
                // return.
                WindowsEvent.Log(ex.ToString());
            }

            return instance;
        }

        /// <summary>
        /// Rebuilds m_AvailablePluginType without the given type and reports whether it was
        /// present. List.Remove drops only the first match, and the field is replaced by a new
        /// array even when nothing was removed.
        /// </summary>
        private bool RemoveTypeFromArray(Type ReportToRemove)
        {
            bool found = false;

            // With no array there is nothing to search, so the result stays false and the field is
            // left null.
            if (m_AvailablePluginType != null)
            {
                List<Type> shadowArray = new List<Type>(m_AvailablePluginType);

                if (shadowArray.Contains(ReportToRemove))
                {
                    shadowArray.Remove(ReportToRemove);
                    found = true;
                }

                m_AvailablePluginType = shadowArray.ToArray();
            }

            return found;
        }
    }

    #endregion

    #region Implementation

    /// <summary>
    /// The controller for a set of reports.
    /// </summary>
    [Serializable]
    public class ReportsImpl : Device, Ixmebex.DeviceManager.ReportsInterface.IReport
    {
        /// <summary>
        /// The inner report that members forward to. It is null until SetDeviceType creates one,
        /// and the UID constructor leaves it at that default too.
        /// </summary>
        private Ixmebex.DeviceManager.ReportsInterface.IReport m_Report;

        /// <summary>
        /// REpresents the default constructor.
        /// </summary>
        public ReportsImpl()
        {
            // Null marks the untyped state, which every forwarding member below checks for.
            m_Report = null;
        }

        /// <summary>
        /// Implements a constructor taking an instanceuid.
        /// </summary>
        /// <param name="InstanceUID"></param>
        public ReportsImpl(
            Ixmebex.UID.DeviceUID InstanceUID
            )
            : base(InstanceUID)
        {
        }

        /// <inheritdoc/>
        public Ixmebex.Communication.PortSettings GetDefaultPortConfig()
        {
            // With no inner report there is no report type to pick a default for, so null is
            // returned.
            if (m_Report != null)
                return m_Report.GetDefaultPortConfig();
            else
                return null;
        }

        /// <summary>
        /// Reset the properties back to their original state.
        /// </summary>
        /// <returns>The original properties.</returns>
        public override DeviceProperties Reset()
        {
            // Nothing is kept in this proxy to restore, so null is returned and the inner report
            // is not asked to reset.
            return null;
        }

        /// <summary>
        /// Apply the current values.
        /// </summary>
        /// <returns>True sucess, false otherwise.</returns>
        public override bool Apply()
        {
            // Always true; the inner report is not asked to apply anything from here.
            return true;
        }

        /// <summary>
        /// Ignore the current values.
        /// </summary>
        public override void Ignore()
        {
        }

        /// <summary>
        /// Retry the current values.
        /// </summary>
        public override void Retry()
        {
        }

        /// <summary>
        /// Fail the current values to their original values.
        /// </summary>
        public override void Fail()
        {
        }

        /// <summary>
        /// Handler to receive an update callback from a new device ranging report.
        /// </summary>
        public void NewUpdateHandler(ReportPosition oPosition)
        {
            // Position updates that arrive before a report type is set are dropped, not queued.
            if (m_Report != null)
            {
                m_Report.NewUpdateHandler(oPosition);
            }
        }

        /// <summary>
        /// Follows the same rule as NewUpdateHandler: MRAMS updates reach the inner report only
        /// once SetDeviceType has created it.
        /// </summary>
        public void MRAMSUpdateHandler(ReportMRAMSUpdate oMRAMS)
        {
            if (m_Report != null)
            {
                m_Report.MRAMSUpdateHandler(oMRAMS);
            }
        }

        /// <summary>
        /// Functions used to create and set properties on the device.
        /// </summary>
        /// <returns></returns>
        public override DeviceUID CreateUID()
        {
            // The UID is always of UIDType.Report, whichever telegram type the inner report turns
            // out to be.
            return new ReportDeviceUID(UIDType.Report);
        }

        /// <summary> /// Let the device set the properties pertaining to its real type. /// </summary>
        /// <param name="deviceProperties"></param>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            // We are a proxy for the real object so do nothing here.
        }

        /// <inheritdoc/>
        public ReferenceFrameUID BeaconDefaultSelectedFrameOfReference
        {
            get
            {
                // With no inner report, the getter gives null and the setter below drops the
                // value. A value set too early is not kept for the report created later.
                if (m_Report == null)
                    return null;
                else
                    return m_Report.BeaconDefaultSelectedFrameOfReference;
            }
            set
            {
                if (m_Report == null)
                    return;
                else
                    m_Report.BeaconDefaultSelectedFrameOfReference = value;
            }
        }

        /// <inheritdoc/>
        public ReportOrientation BeaconDefaultOrientation
        {
            get
            {
                // OrientationGPS is only the fallback for the untyped state; once an inner report
                // exists, its own value is returned.
                if (m_Report == null)
                    return ReportOrientation.NorthUp;
                else
                    return m_Report.BeaconDefaultOrientation;
            }
            set
            {
                if (m_Report == null)
                    return;
                else
                    m_Report.BeaconDefaultOrientation = value;
            }
        }

        /// <inheritdoc/>
        public ReportSource BeaconDefaultSource
        {
            get
            {
                // SourcePosition is the untyped fallback. As with the other setters, a value
                // written before SetDeviceType is lost.
                if (m_Report == null)
                    return ReportSource.DevicePosition;
                else
                    return m_Report.BeaconDefaultSource;
            }
            set
            {
                if (m_Report == null)
                    return;
                else
                    m_Report.BeaconDefaultSource = value;
            }
        }

        /// <inheritdoc/>
        public ReportTrackingStatus BeaconDefaultTrackingStatus
        {
            get
            {
                // TrackingActive is returned while untyped, and the setter below ignores writes in
                // that state.
                if (m_Report == null)
                    return ReportTrackingStatus.Tracked;
                else
                    return m_Report.BeaconDefaultTrackingStatus;
            }
            set
            {
                if (m_Report == null)
                    return;
                else
                    m_Report.BeaconDefaultTrackingStatus = value;
            }
        }

        /// <inheritdoc/>
        public bool AllowSSBOnSubseaVehicle
        {
            get
            {
                // False until an inner report exists; writes made before then are ignored.
                if (m_Report == null)
                    return false;
                else
                    return m_Report.AllowSSBOnSubseaVehicle;
            }
            set
            {
                if (m_Report == null)
                    return;
                else
                    m_Report.AllowSSBOnSubseaVehicle = value;
            }
        }

        /// <inheritdoc/>
        public bool SendZeroForBlankFields
        {
            get
            {
                // False while untyped, and writes are ignored in that state.
                if (m_Report == null)
                    return false;
                else
                    return m_Report.SendZeroForBlankFields;
            }
            set
            {
                if (m_Report == null)
                    return;
                else
                    m_Report.SendZeroForBlankFields = value;
            }
        }
  
        /// <inheritdoc/>
        public bool AllowMultipleIndexes
        {
            get
            {
                // False while untyped, so an untyped proxy never reports that multiple indexes are
                // allowed.
                if (m_Report == null)
                    return false;
                else
                    return m_Report.AllowMultipleIndexes;
            }
            set
            {
                if (m_Report == null)
                    return;
                else
                    m_Report.AllowMultipleIndexes = value;
            }
        }

        /// <inheritdoc/>
        public bool HasIndexProperty
        {
            get
            {
                // Unlike the members around it, this reads m_Report without a null check. It
                // therefore needs SetDeviceType to have created the inner report first; otherwise
                // a NullReferenceException is thrown.
                return m_Report.HasIndexProperty;
            }
        }

        /// <inheritdoc/>
        public bool InvertPitch
        {
            set
            {
                // A value set before an inner report exists is dropped, and the getter then
                // reports false.
                if (m_Report != null)
                    m_Report.InvertPitch = value;
            }
            get
            {
                bool result = false;

                if (m_Report != null)
                    result = m_Report.InvertPitch;

                return result;
            }
        }

        /// <inheritdoc/>
        public void UpdateSensorSubscriptions(List<IDevice> devices)
        {
            // Sensor subscriptions are passed on only when an inner report exists; otherwise the
            // device list is ignored.
            if (m_Report != null)
                m_Report.UpdateSensorSubscriptions(devices);
        }

        /// <inheritdoc/>
        public bool SupportsCommonProperties
        {
            get
            {
                // Has the same precondition as HasIndexProperty: there is no null check, so the
                // inner report must already exist.
                return m_Report.SupportsCommonProperties;
            }
        }

        /// <inheritdoc/>
        public bool InvertRoll
        {
            set
            {
                if (m_Report != null)
                    m_Report.InvertRoll = value;
            }
            get
            {
                bool result = false;

                if (m_Report != null)
                    result = m_Report.InvertRoll;

                return result;
            }
        }

        /// <inheritdoc/>
        public int MinTelegramSpacingMilliseconds
        {
            set
            {
                if (m_Report != null)
                    m_Report.MinTelegramSpacingMilliseconds = value;
            }
            get
            {
                // Returns 0 while untyped, and a spacing written in that state is discarded.
                int result = 0;

                if (m_Report != null)
                    result = m_Report.MinTelegramSpacingMilliseconds;

                return result;
            }
        }

        /// <inheritdoc/>
        public int TelegramCount
        {
            set
            {
                if (m_Report != null)
                {
                    m_Report.TelegramCount = value;
                }
            }
            get
            {
                // Returns 0 while untyped, and writes in that state are discarded.
                int result = 0;

                if (m_Report != null)
                    result = m_Report.TelegramCount;

                return result;
            }
        }

        /// <inheritdoc/>
        public ReportTrackableItemProperties GetReportTrackableItemProperty(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                // The per-frame queries below all follow one pattern. They forward to the inner
                // report, or return a fixed value when none exists: null, OrientationGPS,
                // SourcePosition, MobilityNotAvailable, TrackingActive or 0. The matching setters
                // do nothing in that state.
                return m_Report.GetReportTrackableItemProperty(uid);
            }
            else
            {
                // This case should never happen
                return null;
            }
        }

        /// <inheritdoc/>
        public ReferenceFrameUID GetFrameOfReference(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                return m_Report.GetFrameOfReference(uid);
            }
            else
            {
                // This case should never happen
                return null;
            }
        }

        /// <inheritdoc/>
        public void SetFrameOfReference(ReferenceFrameUID uid, ReferenceFrameUID frameOfRef)
        {
            if (m_Report != null)
            {
                m_Report.SetFrameOfReference(uid, frameOfRef);
            }
        }

        /// <inheritdoc/>
        public ReportOrientation GetOrientation(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                return m_Report.GetOrientation(uid);
            }
            else
            {
                // This case should never happen
                return ReportOrientation.NorthUp;
            }
        }

        /// <inheritdoc/>
        public void SetOrientation(ReferenceFrameUID uid, ReportOrientation orient)
        {
            if (m_Report != null)
            {
                m_Report.SetOrientation(uid, orient);
            }
        }

        /// <inheritdoc/>
        public ReportSource GetSource(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                return m_Report.GetSource(uid);
            }
            else
            {
                // This case should never happen
                return ReportSource.DevicePosition;
            }
        }

        /// <inheritdoc/>
        public void SetSource(ReferenceFrameUID uid, ReportSource orient)
        {
            if (m_Report != null)
            {
                m_Report.SetSource(uid, orient);
            }
        }

        /// <inheritdoc/>
        public ReportMobilityStatus GetReportMobilityStatus(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                return m_Report.GetReportMobilityStatus(uid);
            }
            else
            {
                // This case should never happen
                return ReportMobilityStatus.MobilityNotAvailable;
            }
        }

        /// <inheritdoc/>
        public void SetReportMobilityStatus(ReferenceFrameUID uid, ReportMobilityStatus s)
        {
            if (m_Report != null)
            {
                m_Report.SetReportMobilityStatus(uid, s);
            }
        }

        /// <inheritdoc/>
        public ReportTrackingStatus GetReportTrackingStatus(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                return m_Report.GetReportTrackingStatus(uid);
            }
            else
            {
                // This case should never happen
                return ReportTrackingStatus.Tracked;
            }
        }

        /// <inheritdoc/>
        public void SetReportTrackingStatus(ReferenceFrameUID uid, ReportTrackingStatus rts)
        {
            if (m_Report != null)
            {
                m_Report.SetReportTrackingStatus(uid, rts);
            }
        }

        /// <inheritdoc/>
        public int GetIndex(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                // Returns 0 when untyped, the same fallback GetRealIndex uses, so the two cannot
                // be told apart in that state.
                return m_Report.GetIndex(uid);
            }
            else
            {
                // This case should never happen
                return 0;
            }
        }

        /// <inheritdoc/>
        public int GetRealIndex(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                return m_Report.GetRealIndex(uid);
            }
            else
            {
                // This case should never happen
                return 0;
            }
        }

        /// <inheritdoc/>
        public void SetIndex(ReferenceFrameUID uid, int index)
        {
            if (m_Report != null)
            {
                m_Report.SetIndex(uid, index);
            }
        }

        /// <inheritdoc/>
        public void SetNextAvailableReportIndex(ReferenceFrameUID outputRefFrameUID, int nAddress)
        {
            if (m_Report != null)
            {
                m_Report.SetNextAvailableReportIndex(outputRefFrameUID, nAddress);
            }
        }

        /// <inheritdoc/>
        public bool IsReferenceUsed(ReferenceFrameUID uid)
        {
            // False when untyped, so an untyped proxy never claims a reference frame is in use.
            bool bAnswer = false;

            if (m_Report != null)
            {
                bAnswer = m_Report.IsReferenceUsed(uid);
            }

            return bAnswer;
        }

        /// <inheritdoc/>
        public void AddReference(ReferenceFrameUID uid)
        {
            // References added before SetDeviceType are not recorded anywhere, and a later
            // SetDeviceType starts a new inner report without them.
            if (m_Report != null)
            {
                m_Report.AddReference(uid);
            }
        }

        /// <inheritdoc/>
        public void AddReferences(ReferenceFrameUID[] range)
        {
            if (m_Report != null)
            {
                m_Report.AddReferences(range);
            }
        }

        /// <inheritdoc/>
        public void RemoveReference(ReferenceFrameUID uid)
        {
            if (m_Report != null)
            {
                m_Report.RemoveReference(uid);
            }
        }

        /// <inheritdoc/>
        public bool SupportsMultipleOutputs
        {
            get
            {
                // False while untyped, so callers treat an untyped proxy as single-output.
                if (m_Report == null)
                    return false;
                else
                    return m_Report.SupportsMultipleOutputs;
            }
        }

        /// <inheritdoc/>
        public List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            // Returns null when untyped, while the orientation, source, mobility, tracking and
            // unused-index lists further down return an empty list, so callers need to handle
            // both.
            if (m_Report != null)
            {
                return m_Report.GetAvailableIndices(refFrameToOutputFor);
            }
            else
            {
                // This case should never happen
                return null;
            }
        }

        /// <inheritdoc/>
        public List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            // Also null when untyped, unlike the list queries that follow.
            List<Type> result = null;

            if (m_Report != null)
            {
                result = m_Report.GetAvailableFrameOfReferenceTypes(refFrameToOutputFor);
            }

            return result;
        }

        /// <inheritdoc/>
        public List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            // Starts as an empty list so an untyped proxy returns an empty list, not null. When an
            // inner report exists, its list replaces this one and is passed through as it is, null
            // included.
            List<ReportOrientation> result = new List<ReportOrientation>();

            if (m_Report != null)
            {
                result = m_Report.GetAvailableOrientations(refFrameToOutputFor);
            }

            return result;
        }

        /// <inheritdoc/>
        public List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            // Uses the same empty-list fallback as GetAvailableOrientations.
            List<ReportSource> result = new List<ReportSource>();

            if (m_Report != null)
            {
                result = m_Report.GetAvailableSources(refFrameToOutputFor);
            }

            return result;
        }

        /// <inheritdoc/>
        public List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            // Uses the same empty-list fallback as GetAvailableOrientations.
            List<ReportMobilityStatus> result = new List<ReportMobilityStatus>();

            if (m_Report != null)
            {
                result = m_Report.GetAvailableMobilityStatuses(refFrameToOutputFor);
            }

            return result;
        }

        /// <inheritdoc/>
        public List<ReportTrackingStatus> GetAvailableTrackingStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            // Uses the same empty-list fallback as GetAvailableOrientations.
            List<ReportTrackingStatus> result = new List<ReportTrackingStatus>();

            if (m_Report != null)
            {
                result = m_Report.GetAvailableTrackingStatuses(refFrameToOutputFor);
            }

            return result;
        }

        /// <inheritdoc/>
        public List<int> GetUnusedIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            // Uses the same empty-list fallback, so callers asking for free indices on an untyped
            // proxy get none.
            List<int> result = new List<int>();

            if (m_Report != null)
            {
                result = m_Report.GetUnusedIndices(refFrameToOutputFor);
            }

            return result;
        }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <returns>Type.</returns>
        protected override Type GetDeviceType()
        {
            // Returns the runtime type of the inner report, or null. SetDeviceType compares
            // against the same GetType() to decide whether to rebuild.
            Type result = null;

            if (m_Report != null)
                result = m_Report.GetType();

            return result;
        }

        /// <inheritdoc/>
        public double SDScaleFactor
        {
            get
            {
                // Returns 1 while untyped, and writes in that state are dropped.
                double result = 1;

                if (m_Report != null)
                    result = m_Report.SDScaleFactor;

                return result;
            }
            set
            {
                if (m_Report != null)
                    m_Report.SDScaleFactor = value;
            }
        }

        /// <inheritdoc/>
        public double TelegramOutputSDLimit_m
        {
            get
            {
                // Returns 0 while untyped, and writes in that state are dropped.
                double result = 0;

                if (m_Report != null)
                    result = m_Report.TelegramOutputSDLimit_m;

                return result;
            }
            set
            {
                if (m_Report != null)
                    m_Report.TelegramOutputSDLimit_m = value;
            }
        }

        /// <inheritdoc/>
        public override bool SetDeviceType(Type ReportType)
        {
            // A new inner report is created only when there is none or the requested type differs.
            // Asking again for the same type keeps the current instance and its settings and fires
            // no event. Switching type discards the old instance and everything set on it.
            if (m_Report == null || ReportType != m_Report.GetType())
            {
                // CreateDevice's result is cast with as. A result that is not an IReport leaves
                // m_Report null, and the proxy goes back to its untyped fallbacks.
                m_Report = CreateDevice(ReportType) as Ixmebex.DeviceManager.ReportsInterface.IReport;

                // The ready event fires only for a usable report, and the properties copy and
                // observables it carries are taken after the swap.
                if (m_Report != null)
                {
                    // Fire an event to say we are available to send update events
                    m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                }
            }

            // Returns true whether or not an inner report was created; GetDeviceType returning
            // null shows that none was.
            return true;
        }

        /// <inheritdoc/>
        public virtual void ReportWatchdogUpdate(double pitch, double roll, double heading)
        {
            if(m_Report != null)
            {
                // Pitch, roll and heading are passed on unchanged, and are dropped when there is
                // no inner report.
                m_Report.ReportWatchdogUpdate(pitch, roll, heading);
            }
        }
       
        /// <inheritdoc/>
        public void CheckTelegramsWrtVehicleReferencePointsFlag()
        {
            if (m_Report != null)
            {
                // The check runs only on an existing inner report; calling it earlier has no
                // effect.
                m_Report.CheckTelegramsWrtVehicleReferencePointsFlag();
            }
        }
        
        /// <inheritdoc/>
        public bool IsSensorReport()
        {
            bool result = false;

            if (m_Report != null)
            {
              // False while untyped, so an untyped proxy is never treated as a sensor report.
              result = m_Report.IsSensorReport();
            }
            
            return result;
        }

        public bool RequiresMRAMSUpdates()
        {
            bool result = false;

            if (m_Report != null)
            {
                // False while untyped; MRAMSUpdateHandler drops updates in that state anyway.
                result = m_Report.RequiresMRAMSUpdates();
            }

            return result;
        }
    }

    #endregion
}

/*
 * Collects the calibration content of one file in memory (settings, sound speed, lists of beacons,
 * transceivers, GNSS receivers and AHRS sensors, and data sets) and moves it to and from a
 * gzip-compressed XML document. The Add and Set methods fill these objects, and AddDataSet first
 * converts logged observations into record objects. CreateCasiusXMLFile turns everything into an
 * element tree inside the shared m_Doc, and Save writes that document, so CreateCasiusXMLFile must
 * run before Save or only the XML declaration is written. The static Load reads a compressed or
 * plain file and rebuilds a fresh instance through each item type's own loader. Errors are logged
 * to the Windows event log rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using ICSharpCode.SharpZipLib.GZip;

namespace Ixmebex.Casius
{
    public class Casius2XMLFile
    {
        /// <summary>
        /// Built by CreateCasiusXMLFile and written by Save, but never filled by Load or Clone, so
        /// a loaded or cloned instance holds only the declaration until CreateCasiusXMLFile runs on
        /// it.
        /// </summary>
        private XmlDocument m_Doc = new XmlDocument();

        private Casius2XMLFileSettings m_Settings = new Casius2XMLFileSettings();
        private Casius2XMLFileSoundSpeed m_CasiusXMLFileSoundSpeed = new Casius2XMLFileSoundSpeed();

        private List<Casius2XMLFileBeacon> m_Beacons = new List<Casius2XMLFileBeacon>();
        private List<Casius2XMLFileTransceiver> m_Transceivers = new List<Casius2XMLFileTransceiver>();
        private List<Casius2XMLFileGNSSs> m_GNSSs = new List<Casius2XMLFileGNSSs>();
        private List<Casius2XMLFileAHRS> m_AHRs = new List<Casius2XMLFileAHRS>();

        /// <summary>
        /// Each data set carries its own acoustic, GNSS and AHRS record lists, built either by
        /// AddDataSet or by Casius2XMLFileDataSet.LoadDataSet.
        /// </summary>
        private List<Casius2XMLFileDataSet> m_DataSets = new List<Casius2XMLFileDataSet>();

        public Casius2XMLFile()
        {
            // With null encoding and standalone, the declaration carries only the version, and
            // every document starts with it whether or not a tree is built later.
            m_Doc.AppendChild(m_Doc.CreateXmlDeclaration("1.0", null, null));
        }

        /// <summary>
        /// The Casius file 'Setting' instance.
        /// </summary>
        public Casius2XMLFileSettings Settings
        {
            get
            {
                return m_Settings;
            }
        }

        /// <summary>
        /// The Casius file 'SoundSpeed' instance.
        /// </summary>
        public Casius2XMLFileSoundSpeed SoundSpeed
        {
            get
            {
                return m_CasiusXMLFileSoundSpeed;
            }
        }

        /// <summary>
        /// Container of beacons present in the Casius file.
        /// </summary>
        public List<Casius2XMLFileBeacon> Beacons
        {
            // Returns the live list, so items added or removed through it appear in the next
            // CreateCasiusXMLFile and in the UID lookups below.
            get
            {
                return m_Beacons;
            }
        }

        /// <summary>
        /// Container of transceivers present in the Casius file.
        /// </summary>
        public List<Casius2XMLFileTransceiver> Transceivers
        {
            get
            {
                return m_Transceivers;
            }
        }

        /// <summary>
        /// Container of GPSs present in the Casius file.
        /// </summary>
        public List<Casius2XMLFileGNSSs> GNSSs
        {
            get
            {
                return m_GNSSs;
            }
        }

        /// <summary>
        /// Container of attitude sensors present in the Casius file.
        /// </summary>
        public List<Casius2XMLFileAHRS> AHRSs
        {
            get
            {
                return m_AHRs;
            }
        }

        /// <summary>
        /// Container of data sets present in the Casius file.
        /// </summary>
        public List<Casius2XMLFileDataSet> DataSets
        {
            get
            {
                return m_DataSets;
            }
        }

        /// <summary>
        /// Adds a transceiver to the underlying xml document.
        /// </summary>
        /// <param name="tcvrUID">Transceiver UID.</param>
        /// <param name="sTcvrName">Name of the transceiver.</param>
        /// <param name="nDeviceNum">The device number aboard the vessel.</param>
        /// <param name="dRangeErrorMetres">Acoustic depth range error.</param>
        /// <param name="dStbdOffsetMetres">Lateral Strb offset in metres of the transceiver to the reference point of the vessel i.e. center of the bottom of vessel.</param>
        /// <param name="dFwdOffsetMetres">Longitudinal Fwd offset in metres of the transceiver to the reference point of the vessel i.e. center of the bottom of vessel.</param>
        /// <param name="dDepthOffsetMetres">Vertical depth offset in metres of the transceiver to the reference point of the vessel i.e. center of the bottom of vessel.</param>
        /// <param name="dDepthMetres">Depth in metres of the transceiver when the vessel is on flat sea.</param>
        /// <param name="dXYOffsetErrorMetres">Metres error in north and east when the vessel is on flat sea.</param>
        /// <param name="dDepthErrorMetres">Metres error in down when the vessel is on flat sea.</param>
        /// <param name="dPitchCorrectionDegrees">Degrees of pitch correction to measured pitch.</param>
        /// <param name="dRollCorrectionDegrees">Degrees of roll correction to measured roll.</param>
        /// <param name="dHeadingCorrectionDegrees">Degrees of heading correction to measured heading.</param>
        public void AddTransceiver(long tcvrUID, string sTcvrName, string nDeviceNum, double dRangeErrorMetres,
            double dStbdOffsetMetres, double dFwdOffsetMetres, double dDepthOffsetMetres, double dDepthMetres,
            double dXYOffsetErrorMetres, double dDepthErrorMetres, double dPitchCorrectionDegrees, double dRollCorrectionDegrees,
            double dHeadingCorrectionDegrees)
        {
            // When the list is null the transceiver is dropped without a log entry; UIDs are not
            // checked for duplicates, and GetTransceiver returns the first match.
            if (m_Transceivers != null)
            {
                m_Transceivers.Add(new Casius2XMLFileTransceiver(tcvrUID, sTcvrName, nDeviceNum, dRangeErrorMetres,
                    dStbdOffsetMetres, dFwdOffsetMetres, dDepthOffsetMetres, dDepthMetres, dXYOffsetErrorMetres,
                    dDepthErrorMetres, dPitchCorrectionDegrees, dRollCorrectionDegrees, dHeadingCorrectionDegrees));
            }
        }

        /// <summary>
        /// Adds a beacon to the underlying xml document.
        /// </summary>
        /// <param name="nBeaconUID">The beacon UID.</param>
        /// <param name="sBeaconName">Beacon name.</param>
        /// <param name="sReceivedSignal">The received signal.</param>
        /// <param name="dLatitude">Latitude of the beacon in degrees.</param>
        /// <param name="dLongitude">Longitude of the beacon in degrees.</param>
        /// <param name="dDepthMetres">Depth of the beacon in Metres.</param>
        /// <param name="dPositionErrorMetres">Error in metres to the position.</param>
        /// <param name="dDepthErrorMetres">Error in metres to the depth.</param>
        public void AddBeacon(long nBeaconUID, string sBeaconName, string sReceivedSignal, double dLatitude,
            double dLongitude, double dDepthMetres, double dPositionErrorMetres, double dDepthErrorMetres)
        {
            if (m_Beacons != null)
            {
                m_Beacons.Add(new Casius2XMLFileBeacon(nBeaconUID, sBeaconName, sReceivedSignal, dLatitude, dLongitude, dDepthMetres, dPositionErrorMetres, dDepthErrorMetres));
            }
        }

        /// <summary>
        /// Adds a GNSS to the underlying xml document.
        /// </summary>
        /// <param name="nUID">The gps UID.</param>
        /// <param name="sName">The name of the gps.</param>
        /// <param name="dAntennaStbdOffsetMetres">Lateral Strb offset in metres of the gps antenna to the reference point of the vessel.</param>
        /// <param name="dAntennaFwdOffsetMetres">Longitudinal Fwd offset in metres of the gps antenna to the reference point of the vessel.</param>
        /// <param name="dAntennaHeightOffsetMetres">Vertical offset in metres of the gps antenna to the reference point of the vessel.</param>
        /// <param name="dAntennaPositionError">Metres error in north and east.</param>
        /// <param name="dAntennaHeightError">Metres error in down.</param>
        /// <param name="bSelected">Gps selected.</param>
        public void AddGNSS(long nUID, string sName, double dAntennaStbdOffsetMetres,
            double dAntennaFwdOffsetMetres, double dAntennaHeightOffsetMetres, double dAntennaPositionError,
            double dAntennaHeightError, bool bSelected)
        {
            if (m_GNSSs != null)
            {
                m_GNSSs.Add(new Casius2XMLFileGNSSs(nUID, sName, dAntennaStbdOffsetMetres, dAntennaFwdOffsetMetres,
                    dAntennaHeightOffsetMetres, dAntennaPositionError, dAntennaHeightError, bSelected));
            }
        }

        /// <summary>
        /// Adds an ahrs (heading and/or pitch and roll) sensor to the underlying xml document.
        /// </summary>
        /// <param name="nUID">The ahrs UID.</param>
        /// <param name="sName">Name of the ahrs.</param>
        /// <param name="dPitchOffsetMetres">Distance in metres of the pitch attitude ahrs from the reference point of the vessel i.e. center of the bottom of the vessel.</param>
        /// <param name="dRollOffsetMetres">Distance in metres of the roll attitude ahrs from the reference point of the vessel i.e. center of the bottom of the vessel.</param>
        /// <param name="dHeadingOffsetMetres">Distance in metres of the heading ahrs from the reference point of the vessel i.e. center of the bottom of the vessel.</param>
        /// <param name="bPitchRollSelected">Pitch and Roll attitude selected.</param>
        /// <param name="bHeadingSelected">Heading attitude selected..</param>
        public void AddAHRS(long nUID, string sName, double dPitchOffsetMetres, double dRollOffsetMetres,
            double dHeadingOffsetMetres, bool bPitchRollSelected, bool bHeadingSelected)
        {
            if (m_AHRs != null)
            {
                m_AHRs.Add(new Casius2XMLFileAHRS(nUID, sName, dPitchOffsetMetres, dRollOffsetMetres,
                    dHeadingOffsetMetres, bPitchRollSelected, bHeadingSelected));
            }
        }

        /// <summary>
        /// Adds the miscellaneous data to the underlying xml document.
        /// </summary>
        /// <param name="sComment">Comment entered by user.</param>
        /// <param name="sVesselname">Vessel name.</param>
        /// <param name="sAppName">Calling application name.</param>
        /// <param name="sSystemVersion">Calling application version.</param>
        public void SetMiscSettings(string sComment, string sVesselname, string sAppName, string sSystemVersion)
        {
            // Settings is null after Load when the file has no Settings element, because
            // LoadSettings then returns null; in that case these four values are discarded without
            // notice.
            if (m_Settings != null)
            {
                m_Settings.Comments = sComment;
                m_Settings.VesselName = sVesselname;
                m_Settings.AppName = sAppName;
                m_Settings.SystemVersion = sSystemVersion;
            }
        }

        /// <summary>
        /// Add sound speed data to the underlying xml document.
        /// </summary>
        /// <param name="dSurfaceSoundSpeed">Surface sound spued in m/s.</param>
        /// <param name="dSurfaceSoundSpeedError">Surface sound spued error in m/s.</param>
        /// <param name="dAverageSoundSpeed">Average sound speed in m/s.</param>
        /// <param name="dAverageSoundSpeedError">Average sound speed error in m/s.</param>
        /// <param name="sSoundSpeedMethod">Method that generated the average sound speed.</param>
        public void AddSoundSpeedData(double dSurfaceSoundSpeed, double dSurfaceSoundSpeedError,
            double dAverageSoundSpeed, double dAverageSoundSpeedError, string sSoundSpeedMethod)
        {
            // Only the scalar values are replaced; the profile set by AddSoundSpeedProfile is left
            // as it was.
            if (m_CasiusXMLFileSoundSpeed != null)
            {
                m_CasiusXMLFileSoundSpeed.SurfaceSoundSpeed = dSurfaceSoundSpeed;
                m_CasiusXMLFileSoundSpeed.SurfaceSoundSpeedError = dSurfaceSoundSpeedError;
                m_CasiusXMLFileSoundSpeed.AverageSoundSpeed = dAverageSoundSpeed;
                m_CasiusXMLFileSoundSpeed.AverageSoundSpeedError = dAverageSoundSpeedError;
                m_CasiusXMLFileSoundSpeed.SoundSpeedMethod = sSoundSpeedMethod;
            }
        }

        /// <summary>
        /// Add sound speed profile data to the underlying xml document.
        /// </summary>
        /// <param name="sProfileName">Name of profile.</param>
        /// <param name="soundSpeedRecords">List of depths and sound speeds that make up the profile.</param>
        public void AddSoundSpeedProfile(string sProfileName, List<SoundSpeedRecord> soundSpeedRecords)
        {
            // When the sound speed object is null the profile is dropped without a log entry.
            if (m_CasiusXMLFileSoundSpeed != null)
            {
                m_CasiusXMLFileSoundSpeed.ProfileName = sProfileName;
                m_CasiusXMLFileSoundSpeed.SoundSpeedRecords = soundSpeedRecords;
            }
        }

        /// <summary>
        /// Add a data set to the underlying xml document.
        /// </summary>
        /// <param name="sSeriesName">Name of the data series.</param>
        /// <param name="startTime">Start time of the series.</param>
        /// <param name="endTime">End time of the series.</param>
        /// <param name="acousticdata">Acoustic data.</param>
        /// <param name="GNSSDataList">GNSS data.</param>
        /// <param name="AHRSDataList">AHRS data.</param>
        public void AddDataSet(string sSeriesName, CommonTime startTime, CommonTime endTime,
            List<ILoggerDataItem> acousticdata, List<ILoggerDataItem> GNSSDataList,
            List<ILoggerDataItem> AHRSDataList)
        {
            // The three converters each catch and log per item, so a bad observation is dropped
            // and the rest are kept; this outer catch only fires for faults outside those loops,
            // such as a null input list, and then no data set is added at all.
            try
            {
                var casiusXMLFileAcousticRecords = new List<Casius2XMLFileAcousticRecord>();
                var casiusXMLFileGNSSRecords = new List<Casius2XMLFileGNSSRecord>();
                var casiusXMLFileAHRSRecords = new List<Casius2XMLFileAHRSRecord>();

                CreateXMLFileAHRSRecords(AHRSDataList, casiusXMLFileAHRSRecords);
                CreateXMLFileGNSSRecords(GNSSDataList, casiusXMLFileGNSSRecords);
                CreateXMLFileAcousticRecords(acousticdata, casiusXMLFileAcousticRecords);

                // Start and end times are stored as given, and records are not checked against
                // them; a null data set list drops the whole set after the conversion work is
                // done.
                if (m_DataSets != null)
                    m_DataSets.Add(new Casius2XMLFileDataSet(sSeriesName, startTime, endTime, casiusXMLFileAcousticRecords,
                        casiusXMLFileGNSSRecords, casiusXMLFileAHRSRecords));
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Converts every item to a GNSS record in input order. An item whose DataItem is not an
        /// IGPSLatLongObs leaves o null, the member access then throws, and the catch logs and
        /// skips that item, so the output can be shorter than the input.
        /// </summary>
        private static void CreateXMLFileGNSSRecords(List<ILoggerDataItem> GNSSDataList,
            List<Casius2XMLFileGNSSRecord> casiusXMLFileGNSSRecords)
        {
            foreach (var obs in GNSSDataList)
            {
                try
                {
                    var o = obs.DataItem as IGPSLatLongObs;
                    var record = new Casius2XMLFileGNSSRecord(obs.CommonTime, o.SourceUID.Value, o.Latitude, o.Longitude,
                        o.Altitude, o.GeoidalSeparation, o.HorizontalPositionSD, o.UTCTime, o.Quality);

                    casiusXMLFileGNSSRecords.Add(record);
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }
            }
        }

        /// <summary>
        /// Picks the record shape from the observation's interface: pitch, roll and heading; pitch
        /// and roll only; or heading only. Because of the else-if chain, an item that implements
        /// more than one of these interfaces takes the first matching branch, and an item that
        /// matches none is dropped without a log entry.
        /// </summary>
        private static void CreateXMLFileAHRSRecords(List<ILoggerDataItem> AHRSDataList,
            List<Casius2XMLFileAHRSRecord> casiusXMLFileAHRSRecords)
        {
            foreach (var obs in AHRSDataList)
            {
                try
                {
                    if (obs.DataItem is IPitchRollHeadingObs)
                    {
                        var o = obs.DataItem as IPitchRollHeadingObs;
                        if (o != null)
                        {
                            // An invalid heading is stored as NaN so that the pitch and roll that
                            // came with it are still kept.
                            double heading = o.HeadingValid ? o.Heading : double.NaN;
                            var record = new Casius2XMLFileAHRSRecord(obs.CommonTime, o.SourceUID.Value, o.Pitch, o.Roll,
                                heading, o.AttitudeType.ToString());

                            casiusXMLFileAHRSRecords.Add(record);
                        }                        
                    }
                    else if (obs.DataItem is IPitchRollObs)
                    {
                        var o = obs.DataItem as IPitchRollObs;
                        if (o != null)
                        {
                            var record = new Casius2XMLFileAHRSRecord(obs.CommonTime, o.SourceUID.Value, o.Pitch, o.Roll,
                                o.AttitudeType.ToString());

                            casiusXMLFileAHRSRecords.Add(record);
                        }
                    }
                    else if (obs.DataItem is IHeadingObs)
                    {
                        var o = obs.DataItem as IHeadingObs;
                        // Heading items that carry a FilterUID are left out; only those with a
                        // null FilterUID become records.
                        if (o != null && (o.FilterUID == null))
                        {
                            var record = new Casius2XMLFileAHRSRecord(obs.CommonTime, o.SourceUID.Value, o.Heading);

                            casiusXMLFileAHRSRecords.Add(record);
                        }
                    }
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }
            }
        }

        /// <summary>
        /// Builds one acoustic record for each observation with a valid travel time, and skips the
        /// others without logging. Items that are not IUSBLRangeObs throw at the first member
        /// access and are then logged and skipped.
        /// </summary>
        private static void CreateXMLFileAcousticRecords(List<ILoggerDataItem> acousticdata,
            List<Casius2XMLFileAcousticRecord> casiusXMLFileAcousticRecords)
        {
            foreach (var obs in acousticdata)
            {
                try
                {
                    var o = obs.DataItem as IUSBLRangeObs;

                    if (!o.TravelTimeValid)
                        continue;

                    // All three UIDs stay 0 when Nodes is null or holds a count other than two or
                    // three.
                    long nInterrogatorUID = 0;
                    long nTransceiverUID = 0;
                    long nBeaconUID = 0;

                    // Three nodes are read as interrogator, transceiver and beacon, and two nodes
                    // as transceiver and beacon with no interrogator. For example, nodes 7, 12, 40
                    // give interrogator 7, transceiver 12 and beacon 40, while nodes 12, 40 give
                    // 0, 12 and 40.
                    if ((o.Nodes != null) && o.Nodes.Count == 3)
                    {
                        nInterrogatorUID = (long) o.Nodes[0].NodeID.Value;
                        nTransceiverUID = (long)o.Nodes[1].NodeID.Value;
                        nBeaconUID = (long)o.Nodes[2].NodeID.Value;
                    }
                    else if ((o.Nodes != null) && o.Nodes.Count == 2)
                    {
                        nInterrogatorUID = 0;
                        nTransceiverUID = (long)o.Nodes[0].NodeID.Value;
                        nBeaconUID = (long)o.Nodes[1].NodeID.Value;
                    }

                    // Cross-correlation is written as 0.0 whenever the range does not expose
                    // IDiagnostics.
                    var nCrossCorrelationValue = 0.0;
                    var rangeObs = o.Range as IDiagnostics;

                    if (rangeObs != null)
                    {
                        nCrossCorrelationValue = rangeObs.CrossCorrelationValue;
                    }

                    // Times are stored in milliseconds: a travel time of 1.25 s becomes 1250.
                    // RangeSD is converted the same way, so the range error is in milliseconds,
                    // not metres.
                    var nTat = o.GetTotalTaT().TotalMilliseconds;
                    var tof = o.TravelTime.TotalMilliseconds;
                    var dError = o.RangeSD.TotalMilliseconds;
                    // Depth is NaN unless Jz is marked valid; Jx and Jy are passed through without
                    // a validity check.
                    var depth = double.NaN;

                    if (o.JzValid)
                    {
                        depth = o.Jz;
                    }

                    // The argument order is travel time and then turnaround, the reverse of the
                    // order in which the two values are computed above.
                    var xmlRecord = new Casius2XMLFileAcousticRecord(obs.CommonTime, nInterrogatorUID, nTransceiverUID,
                        nBeaconUID, tof, nTat, dError, o.Jx, o.Jy, depth, o.DirectionSD, o.QJSum,
                        nCrossCorrelationValue, o.SignalNoiseRatio, o.SignalLevel);

                    casiusXMLFileAcousticRecords.Add(xmlRecord);
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }
            }
        }

        /// <summary>
        /// Gets a transceivers XML instance with the given uid.
        /// </summary>
        /// <param name="uid">Transceiver UID</param>
        /// <returns>Null if no corresponding transceiver found for the UID.</returns>
        public Casius2XMLFileTransceiver GetTransceiver(long uid)
        {
            // Scans the live list in order; when several transceivers share a UID the first one
            // added wins, and null means no match, so callers must check before use.
            Casius2XMLFileTransceiver casiusXMLFileTransceiver = null;
            foreach (var t in Transceivers)
            {
                if (t.UID != uid)
                    continue;

                casiusXMLFileTransceiver = t;
                break;
            }

            return casiusXMLFileTransceiver;
        }

        /// <summary>
        /// Gets a beacons XML instance with the given uid.
        /// </summary>
        /// <param name="uid">Beacon UID</param>
        /// <returns>Null if no corresponding beacon found for the UID.</returns>
        public Casius2XMLFileBeacon GetBeacon(long uid)
        {
            // Uses the same first-match scan as GetTransceiver, over the beacons.
            Casius2XMLFileBeacon casiusXMLFileBeacon = null;
            foreach (var b in Beacons)
            {
                if (b.UID != uid)
                    continue;

                casiusXMLFileBeacon = b;
                break;
            }

            return casiusXMLFileBeacon;
        }

        /// <summary>
        /// Gets the transceiver name for the given uid.
        /// </summary>
        /// <param name="uid">Transceiver UID</param>
        /// <returns>'?' if no corresponding transceiver found for the UID.</returns>
        public string GetTransceiverName(long uid)
        {
            // '?' is returned only for a missing UID, so a transceiver actually named '?' cannot
            // be told apart from a missing one.
            foreach (var t in Transceivers)
            {
                if (t.UID == uid)
                {
                    return t.Name;
                }
            }

            return "?";
        }

        /// <summary>
        /// Gets the beacon name for the given uid.
        /// </summary>
        /// <param name="uid">Beacon UID</param>
        /// <returns>'?' if no corresponding beacon found for the UID.</returns>
        public string GetBeaconName(long uid)
        {
            foreach (var b in Beacons)
            {
                if (b.UID == uid)
                {
                    return b.Name;
                }
            }

            return "?";
        }

        /// <summary>
        /// Create a CASIUS V2.x xml file.
        /// </summary>
        public void CreateCasiusXMLFile()
        {
            // Builds the root element with its children in a fixed order (Settings, Beacons,
            // Transceivers, GNSSs, AHRSs, SoundSpeed, DataSets) and attaches it last, so a failure
            // part way leaves m_Doc without a root. Call this once per instance: XmlDocument
            // accepts only one root element, so a second call throws at the final AppendChild, and
            // that exception is logged while the first tree stays in place.
            try
            {
                var documentElement = m_Doc.CreateElement("CASIUSData");

                // A null Settings object, which occurs after loading a file without a Settings
                // element, is left out of the document.
                if (m_Settings != null)
                {
                    var settingsElement = m_Settings.CreateSettings(m_Doc);
                    documentElement.AppendChild(settingsElement);
                }

                // Container elements are written even when their list is empty or null, because
                // Load treats a file as fully loaded only when Beacons, Transceivers, GNSSs, AHRSs
                // and DataSets are all present.
                var beaconsElement = m_Doc.CreateElement("Beacons");
                if (m_Beacons != null)
                {
                    foreach (var casiusXMLFileBeacon in m_Beacons)
                    {
                        var element = casiusXMLFileBeacon.CreateBeacon(m_Doc);
                        beaconsElement.AppendChild(element);
                    }
                }

                documentElement.AppendChild(beaconsElement);

                var transceiversElement = m_Doc.CreateElement("Transceivers");
                if (m_Transceivers != null)
                {
                    foreach (var casiusXMLFileTransceiver in m_Transceivers)
                    {
                        var element = casiusXMLFileTransceiver.CreateTransceiver(m_Doc);
                        transceiversElement.AppendChild(element);
                    }
                }

                documentElement.AppendChild(transceiversElement);

                var gnssElement = m_Doc.CreateElement("GNSSs");
                if (m_GNSSs != null)
                {
                    foreach (var casiusXMLFileGNSSs in m_GNSSs)
                    {
                        var element = casiusXMLFileGNSSs.CreateGNSS(m_Doc);
                        gnssElement.AppendChild(element);
                    }
                }

                documentElement.AppendChild(gnssElement);

                var AHRSElement = m_Doc.CreateElement("AHRSs");
                if (m_AHRs != null)
                {
                    foreach (var casiusXMLFileAHRS in m_AHRs)
                    {
                        var element = casiusXMLFileAHRS.CreateAHRS(m_Doc);
                        AHRSElement.AppendChild(element);
                    }
                }

                documentElement.AppendChild(AHRSElement);

                // Sound speed has no container element; its own element sits directly under the
                // root, between AHRSs and DataSets.
                if (m_CasiusXMLFileSoundSpeed != null)
                {
                    var element = m_CasiusXMLFileSoundSpeed.CreateSoundSpeed(m_Doc);
                    documentElement.AppendChild(element);
                }

                var dataSetsElement = m_Doc.CreateElement("DataSets");
                if (m_DataSets != null)
                {
                    foreach (var casiusXMLFileDataSet in m_DataSets)
                    {
                        var element = casiusXMLFileDataSet.CreateDataSet(m_Doc);
                        dataSetsElement.AppendChild(element);
                    }
                }

                documentElement.AppendChild(dataSetsElement);

                m_Doc.AppendChild(documentElement);
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Always returns an instance, never null: when the root is missing or not named
        /// CASIUSData, an empty new instance comes back and only a warning is logged. Sections are
        /// found with GetElementsByTagName, which searches all descendants, and the first match is
        /// used; a missing container leaves that list empty, as the constructor made it.
        /// </summary>
        private static Casius2XMLFile Load(XmlElement child0)
        {
            var casiusXMLFile = new Casius2XMLFile();
            bool bLoaded = false;

            if ((child0 != null) && (child0.Name == "CASIUSData"))
            {
                casiusXMLFile = new Casius2XMLFile();
                // Becomes null when no Settings element exists, which the null checks in
                // SetMiscSettings and CreateCasiusXMLFile allow for.
                casiusXMLFile.m_Settings = Casius2XMLFileSettings.LoadSettings(child0);

                XmlNodeList beaconsElementList = child0.GetElementsByTagName("Beacons");
                if (beaconsElementList.Count > 0)
                {
                    var beaconsNode = beaconsElementList[0] as XmlElement;
                    if (beaconsNode != null)
                    {
                        casiusXMLFile.m_Beacons = Casius2XMLFileBeacon.LoadBeacons(beaconsNode);
                    }
                }

                XmlNodeList transceiversElementList = child0.GetElementsByTagName("Transceivers");
                if (transceiversElementList.Count > 0)
                {
                    var transceiversNode = transceiversElementList[0] as XmlElement;
                    if (transceiversNode != null)
                    {
                        casiusXMLFile.m_Transceivers = Casius2XMLFileTransceiver.LoadTransceivers(transceiversNode);
                    }
                }

                XmlNodeList GNSSsElementList = child0.GetElementsByTagName("GNSSs");
                if (GNSSsElementList.Count > 0)
                {
                    var GNSSsNode = GNSSsElementList[0] as XmlElement;
                    if (GNSSsNode != null)
                    {
                        casiusXMLFile.m_GNSSs = Casius2XMLFileGNSSs.LoadGNSSs(GNSSsNode);
                    }
                }

                XmlNodeList AHRSsElementList = child0.GetElementsByTagName("AHRSs");
                if (AHRSsElementList.Count > 0)
                {
                    var AHRSsNode = AHRSsElementList[0] as XmlElement;
                    if (AHRSsNode != null)
                    {
                        casiusXMLFile.m_AHRs = Casius2XMLFileAHRS.LoadAHRSs(AHRSsNode);
                    }
                }

                // Reads from the root itself rather than from a located child, so LoadSoundSpeed
                // finds its own element.
                casiusXMLFile.m_CasiusXMLFileSoundSpeed = Casius2XMLFileSoundSpeed.LoadSoundSpeed(child0);

                XmlNodeList dataSetElementList = child0.GetElementsByTagName("DataSets");
                if (dataSetElementList.Count > 0)
                {
                    var dataSetsNode = dataSetElementList[0] as XmlElement;
                    if (dataSetsNode != null)
                    {
                        casiusXMLFile.m_DataSets = Casius2XMLFileDataSet.LoadDataSet(dataSetsNode);
                    }
                }

                // The warning below is logged if any of the five containers is absent, yet the
                // instance is still returned with whatever was found; Settings and SoundSpeed do
                // not count toward this check.
                if ((beaconsElementList.Count > 0) && (transceiversElementList.Count > 0) && (GNSSsElementList.Count > 0) && (AHRSsElementList.Count > 0) && (dataSetElementList.Count > 0))
                {
                    bLoaded = true;
                }
            }

            if (!bLoaded)
            {
                WindowsEvent.Log("CasiusXMLFileGPSs.LoadGNSSs Failed", System.Diagnostics.EventLogEntryType.Warning);
            }

            return casiusXMLFile;
        }

        /// <summary>
        /// Save this instance to the named file.
        /// </summary>
        /// <param name="sFileName">Fully qualified path to the destination file.</param>
        public void Save(string sFileName)
        {
            // Writes the current m_Doc through gzip to a new or truncated file. Finish writes the
            // remaining compressed data and the gzip trailer, and Close in the finally block runs
            // on both success and failure. Exceptions are logged, not thrown, so a caller gets no
            // sign that the save failed.
            GZipOutputStream gzipWriteStream = null;

            try
            {
                gzipWriteStream = new GZipOutputStream(File.Create(sFileName));
                m_Doc.Save(gzipWriteStream);
                gzipWriteStream.Finish();
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
            finally
            {
                if (gzipWriteStream != null)
                    gzipWriteStream.Close();
            }
        }

        /// <summary>
        /// Loads the Casius file from the named file.
        /// </summary>
        /// <param name="sFileName">Fully qualified path of the source file.</param>
        public static Casius2XMLFile Load(string sFileName)
        {
            // Tries the file as gzip first; any exception, including the one raised when the file
            // is plain XML, leads to a second attempt that reads it as uncompressed XML. If that
            // also fails, its exception is logged and null is returned, the
            // only case in which this method returns null.
            Casius2XMLFile casiusXMLFile = null;
            GZipInputStream gzipReadStream = null;

            try
            {
                gzipReadStream = new GZipInputStream(File.OpenRead(sFileName));

                XmlDocument doc = new XmlDocument();
                doc.Load(gzipReadStream);
                casiusXMLFile = Load(doc.DocumentElement);
            }
            catch (Exception)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(sFileName);
                    casiusXMLFile = Load(doc.DocumentElement);
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }
            }
            finally
            {
                if (gzipReadStream != null)
                    gzipReadStream.Close();
            }

            return casiusXMLFile;
        }

        /// <summary>
        /// Makes a deep copy of settings, sound speed and every list item through their own Clone
        /// methods, but m_Doc is not copied, so the clone needs CreateCasiusXMLFile before Save.
        /// Requires non-null Settings, sound speed and lists.
        /// </summary>
        public Casius2XMLFile Clone()
        {
            Casius2XMLFile casius2XmlFile = new Casius2XMLFile();
            casius2XmlFile.m_Settings = m_Settings.Clone();
            casius2XmlFile.m_CasiusXMLFileSoundSpeed = m_CasiusXMLFileSoundSpeed.Clone();

            foreach (Casius2XMLFileBeacon casiusXMLFileBeacon in m_Beacons)
            {
                casius2XmlFile.m_Beacons.Add(casiusXMLFileBeacon.Clone());
            }
            foreach (Casius2XMLFileTransceiver casiusXMLFileTransceiver in m_Transceivers)
            {
                casius2XmlFile.m_Transceivers.Add(casiusXMLFileTransceiver.Clone());
            }
            foreach (Casius2XMLFileGNSSs casius2XmlFileGps in m_GNSSs)
            {
                casius2XmlFile.m_GNSSs.Add(casius2XmlFileGps.Clone());
            }
            foreach (Casius2XMLFileAHRS fileAhrs in m_AHRs)
            {
                casius2XmlFile.m_AHRs.Add(fileAhrs.Clone());
            }
            foreach (Casius2XMLFileDataSet fileDataSet in m_DataSets)
            {
                casius2XmlFile.m_DataSets.Add(fileDataSet.Clone());
            }

            return casius2XmlFile;
        }

        /// <summary>
        /// Empties the four instrument lists, and clears each data set's contents before removing
        /// the data sets. Settings, sound speed and m_Doc are kept, so a document that was already
        /// built still holds the old content.
        /// </summary>
        public void Clear()
        {
            try
            {
                if (m_Beacons != null) 
                    m_Beacons.Clear();
                if (m_Transceivers != null)
                    m_Transceivers.Clear();
                if (m_GNSSs != null)
                    m_GNSSs.Clear();
                if (m_AHRs != null)
                    m_AHRs.Clear();
                foreach (var xmlDataSet in DataSets)
                {
                    if (xmlDataSet != null)
                        xmlDataSet.Clear();
                }
                m_DataSets.Clear();
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
    }
}

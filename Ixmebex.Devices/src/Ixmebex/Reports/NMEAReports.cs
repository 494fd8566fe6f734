/*
 * Turns a ReportPosition into one of three proprietary NMEA-style text telegrams: $PSONDP,
 * $PSONALL or $PSONHYD. Each class derives from PositionReportBase, and its BuildReportString
 * appends comma-separated fields, then a checksum over everything built so far, then CR LF, and
 * returns the encoded bytes. The GetAvailable methods tell callers which indices,
 * frame-of-reference types, orientations, sources and mobility statuses each telegram offers for a
 * vehicle or beacon frame. Report_PSONALL keeps state between calls. It remembers each reported
 * frame's name, and when the list of tracked names changes or ten seconds pass, it writes a
 * separate $PSONSEQ telegram under the write lock. It also drives the missing-frame-of-reference
 * alarm.
 */
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Observations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixmebex.Time;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;

namespace Ixmebex.Reports
{
    /// <summary>
    /// Builds a single-output $PSONDP telegram from a geographic latitude/longitude observation,
    /// enriched with INS integrity, navigation quality, velocity and attitude when the observation
    /// carries them.
    /// </summary>
    [Serializable]
    class Report_PSONDP : PositionReportBase
    {
        Dictionary<ReferenceFrameUID, string> m_sNames = new Dictionary<ReferenceFrameUID, string>();

        public Report_PSONDP(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) :
            base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        { }
        
        /// <summary>
        /// False: this telegram is configured for one output only.
        /// </summary>
        public override bool SupportsMultipleOutputs
        {
            get { return false; }
        }

        /// <summary>
        /// Vehicle frames may use indices 1 to 9 and beacons only -1; any other frame type gets an
        /// empty list, so it cannot be given an index.
        /// </summary>
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            List<int> indices = new List<int>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                for (int index = 1; index <= 9; index++)
                {
                    indices.Add(index);
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                indices.Add(-1);
            }

            return indices;
        }

        /// <summary>
        /// Beacons and other frames get an empty list here, so only vehicles can be set to a frame
        /// of reference for this telegram.
        /// </summary>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> orientationList = new List<Type>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {   // Only world is supported at the moment.
                orientationList.Add(typeof(WorldReferenceFrameUID));
            }

            return orientationList;
        }

        /// <summary>
        /// Only vehicles report here, and only with PortPosition; other frame types get no
        /// orientation.
        /// </summary>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<ReportOrientation> orientationList = new List<ReportOrientation>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                orientationList.Add(ReportOrientation.Port);                
            }

            return orientationList;
        }

        /// <summary>
        /// The same three sources are offered whatever frame is passed in.
        /// </summary>
        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {            
            return new List<ReportSource>() { ReportSource.GPS, ReportSource.SmartGPS, ReportSource.Acoustic};
        }

        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {            
            return new List<ReportMobilityStatus>() { ReportMobilityStatus.ForceMobile};
        }               

        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {
            // All of latitude, longitude and altitude must be valid, because all three are written
            // to the telegram; otherwise an empty array is returned and nothing is sent for this
            // position.
            ILatLongObs oLatLong = oPosition.GetLatLongObs();
            
            // If no position is available return empty data.
            if(oLatLong == null || !oLatLong.LatitudeValid || !oLatLong.LongitudeValid || !oLatLong.AltitudeValid)
                return new byte[0];

            // Fields go in a fixed order: time, index, S/M role, integrity, latitude, N/S,
            // longitude, E/W, three position-error fields, altitude, five velocity fields, pitch,
            // roll, heading, heading error, then mode flags.
            StringBuilder sSeq = new StringBuilder("$PSONDP,");

            // Timestamp
            InstrumentTime iTime = oPosition.GetValidTime();
            CommonTime cTime = TimeProvider.ConvertToCommonTime(iTime);
			// The time is converted to common time before formatting; the third argument is passed
			// as 2 here and in $PSONHYD, while $PSONALL omits it.
			sSeq.Append(NMEALibrary.GetNMEATimeString(cTime, true, 2));
            sSeq.Append(",");

            // Device Index
            int index = GetIndex(oPosition.VehicleUID);
            // The index comes from the index configured for this vehicle, via GetIndex.
            sSeq.Append(String.Format("{0},", index));

            // Follower or leader.
            if (IsDualRedundantSlave())
                sSeq.Append("S,");
            else
                sSeq.Append("M,");

            // Integrity.            
            IINSLatLongObs oINSLL = oLatLong as IINSLatLongObs;
            // Integrity starts at 2, takes the INS value if present, then is forced to 0 when the
            // heading is stale or GPS is in use with the GPS-invalid option set.
            int iIntegrity = 2; // Default integrity.
            if(oINSLL != null)
                iIntegrity = oINSLL.Integrity;

            // If the GPS is in use i.e. processing GPS updates as well then report 0.
            bool bReportsInvalidIfGpsEnabled = oPosition.IsGpsInUse && m_bReportsInvalidIfGpsEnabled;

            //  If the heading has outlived its allowed time then report as invalid.
            if (!oPosition.HeadingOK || bReportsInvalidIfGpsEnabled)
                iIntegrity = 0;

            // This check comes last, so a simulating device reports 3 even when the steps above
            // chose 0.
            if (IsSimulating())
                iIntegrity = 3; // Hardware simulator.

            sSeq.Append(String.Format(@"{0},", iIntegrity));

            // Latitude (dddddddddd.dddddd) and N/S indicator.
            double dOutputLat = oLatLong.Latitude;
            // Minutes are rounded to six places before degrees are split off. For example,
            // 10.99999999999 degrees gives 659.9999999994 minutes, which rounds to 660.000000, so
            // the output is 11 degrees 00.000000 rather than 10 degrees 60.000000.
            double dLatMins = Math.Round(Math.Abs(dOutputLat) * 60, 6);
            int iLatDegs = (int)(dLatMins / 60);
            // Worked example: -51.5 degrees gives 3090 minutes, 51 whole degrees and 30 minutes
            // left, so the field is "5130.000000" followed by S.
            dLatMins -= iLatDegs * 60;
            sSeq.Append(String.Format("{0}{1},", iLatDegs.ToString(@"D2"), dLatMins.ToString(@"00.000000")));

            if (dOutputLat > 0)
                sSeq.Append("N,");
            else
                sSeq.Append("S,");

            // Longitude (dddddddddd.dddddd) and E/W indicator.
            double dOutputLng = oLatLong.Longitude;
            // Same method as latitude, but degrees are padded to three digits: 1.25 degrees
            // becomes "00115.000000".
            double dLngMins = Math.Round(Math.Abs(dOutputLng) * 60, 6);
            int iLngDegs = (int)(dLngMins / 60);
            dLngMins -= iLngDegs * 60;
            sSeq.Append(String.Format("{0}{1},", iLngDegs.ToString(@"D3"), dLngMins.ToString(@"00.000000")));

            if (dOutputLng > 0)
                sSeq.Append("E,");
            else
                sSeq.Append("W,");

            // Horizontal accuracy.
            double dHorizAcc = oPosition.HorizontalPositionSD / Math.Sqrt(2);            
            // The horizontal SD is divided by sqrt(2) and used for both error axes, so an SD of
            // 1.0 gives "0.71" twice. The 0.01 floor keeps the field from reading 0.00.
            if (dHorizAcc < 0.01)
                dHorizAcc = 0.01;

            string sErrMaj = dHorizAcc.ToString("F2");
            string sErrMin = dHorizAcc.ToString("F2");
            // The error direction defaults to 0.00 when no navigation quality is available.
            string sErrDir = "0.00";

            // If navigation quality is present. Send that instead.
            INavigationQualityObs oNavQuality = null;
            // When the INS observation carries navigation quality, its error ellipse replaces all
            // three fallback values computed above.
            if (oINSLL != null)
            {
                oNavQuality = oINSLL.NavigationQuality;
                if (oNavQuality != null)
                {
                    sErrMaj = oNavQuality.PositionErrorMajor.ToString("F2");
                    sErrMin = oNavQuality.PositionErrorMinor.ToString("F2");
                    sErrDir = NormalizeHeading(oNavQuality.PositionErrorDirectionMajor, (byte)2).ToString("F2");
                }
            }

            sSeq.Append(String.Format("{0},", sErrMaj));
            sSeq.Append(String.Format("{0},", sErrMin));
            sSeq.Append(String.Format("{0},", sErrDir));

            // Vertical accuracy.            
            sSeq.Append(String.Format("{0},", (-oLatLong.Altitude).ToString("F2")));

            // Velocities.
            string sVelTotal = "";
            // Velocity fields stay empty, leaving blank comma-separated slots, unless the INS
            // observation has a velocity with both X and Y valid.
            string sVelDir = "";
            string sVelMaj = "";
            string sVelMin = "";
            string sVelErrDir = "";
            
            // If velocities are present get the speed.
            if (oINSLL != null && oINSLL.Velocity != null && oINSLL.Velocity.XValid && oINSLL.Velocity.YValid)
            {
                double dVelY = oINSLL.Velocity.Y;
                double dVelX = oINSLL.Velocity.X;

                // Speed is the horizontal magnitude: X = 3 and Y = 4 give "5.00".
                sVelTotal = Math.Sqrt(Math.Pow(dVelY, 2) + Math.Pow(dVelX, 2)).ToString("F2");                
                // Atan2 of the negated components plus 180 gives the angle from the X axis toward
                // Y, in the range 0 to 360. For example, X = 0 and Y = 1 give -90 + 180 = 90, and
                // X = 1 and Y = 0 give 180 + 180 = 360 before normalizing.
                double dHeading = Math.Atan2(-dVelY, -dVelX) * RadiansToDegrees + 180;
                sVelDir = NormalizeHeading(dHeading, (byte)1).ToString("F1");

                // The velocity error ellipse is written only when both velocity and navigation
                // quality exist; otherwise these three fields stay blank.
                if (oNavQuality != null)
                {
                    sVelMaj = oNavQuality.VelocityErrorMajor.ToString("F2");
                    sVelMin = oNavQuality.VelocityErrorMinor.ToString("F2");
                    sVelErrDir = NormalizeHeading(oNavQuality.VelocityErrorDirectionMajor, (byte)2).ToString("F2");
                }
            }
            
            sSeq.Append(String.Format("{0},", sVelTotal));
            sSeq.Append(String.Format("{0},", sVelDir));
            sSeq.Append(String.Format("{0},", sVelMaj));
            sSeq.Append(String.Format("{0},", sVelMin));
            sSeq.Append(String.Format("{0},", sVelErrDir));

            // Attitude values.
            double dPitch = oPosition.ArbitrarySurfaceVehiclePitch;
            // The surface-vehicle attitude is the fallback, used unless the INS supplies pitch,
            // roll and heading, all valid.
            double dRoll = oPosition.ArbitrarySurfaceVehicleRoll;
            double dHeading2 = oPosition.ArbitrarySurfaceVehicleHeading;

            // All three validity flags must be set; a single invalid value makes all three come
            // from the fallback, so the values are never mixed between the two sources.
            if (oINSLL != null &&
                oINSLL.PitchRollHeading != null &&
                oINSLL.PitchRollHeading.PitchRollValid &&
                oINSLL.PitchRollHeading.RollValid &&
                oINSLL.PitchRollHeading.HeadingValid)
            {
                dPitch = oINSLL.PitchRollHeading.Pitch;
                dRoll = oINSLL.PitchRollHeading.Roll;
                dHeading2 = oINSLL.PitchRollHeading.Heading;
            }

            // Only the heading is normalized; pitch and roll are written as they are, to three
            // decimals.
            dHeading2 = NormalizeHeading(dHeading2, (byte)3);
            sSeq.Append(String.Format("{0},{1},{2},", dPitch.ToString("F3"), dRoll.ToString("F3"), dHeading2.ToString("F3")));

            // Heading error.
            string sHeadErr = "";
            // The heading error is blank without navigation quality.
            if (oNavQuality != null)
            {
                sHeadErr = oNavQuality.HeadingError.ToString("F2");                
            }
            sSeq.Append(String.Format("{0},", sHeadErr));

            // Operation mode, system fault, AP position mode
            string ssim = "N,";
            // The operation mode is "U" when the position came from an INS observation and "N"
            // otherwise.
            if (oINSLL != null)
            {
                ssim = "U,";
            }

            sSeq.Append(ssim);

            // The system-fault field is always "N", and the two trailing fields are always empty.
            string sOther = "N,,,";
            sSeq.Append(sOther);

            // The checksum covers the whole string built so far, so it must be appended after the
            // last field and before CR LF.
            sSeq.Append(NMEALibrary.GetNMEAChecksumString(sSeq.ToString()));
            sSeq.Append("\r\n");
            // $PSONDP, $PSONALL and $PSONHYD are encoded with Encoding.Default, which on .NET
            // Framework is the system ANSI code page.
            return Encoding.Default.GetBytes(sSeq.ToString());
        }

        /// <summary>
        /// Returns the telegram header, which doubles as the report's display name.
        /// </summary>
        public override string ToString()
        {
            return "$PSONDP";
        }

        /// <summary>
        /// Converts the radians from Atan2 to degrees for the velocity direction.
        /// </summary>
        static double RadiansToDegrees = 180 / Math.PI;
    }

    /// <summary>
    /// Builds $PSONALL position telegrams for any number of frames, each named in the telegram. A
    /// $PSONSEQ telegram alongside them lists which named frames are currently tracked.
    /// </summary>
    [Serializable]
    public class Report_PSONALL : PositionReportBase
    {        
        /// <summary>
        /// Holds the last ReferenceFrameName seen for each VehicleUID reported through this
        /// instance; the sequence lists only items whose name has been recorded here.
        /// </summary>
        Dictionary<ReferenceFrameUID, string> m_sNames = new Dictionary<ReferenceFrameUID, string>();

        /// <summary>
        /// The comma-joined name list last sent in $PSONSEQ; comparing against it decides whether a
        /// new one is due.
        /// </summary>
        private string m_sLastSeq = "";

        /// <summary>
        /// The time $PSONSEQ was last sent. Starting at MinValue makes the first report always send
        /// one.
        /// </summary>
        private PCInstrumentTime m_LastSeq = PCInstrumentTime.MinValue;

        // How often should we resend the $PSONSEQ message if there are no changes.
        private TimeSpan m_MaxInterval = new TimeSpan(0,0,10);

        /// <summary>
        /// Adds no state beyond the field initialisers; all arguments go to the base class.
        /// </summary>
        public Report_PSONALL(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) :
            base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        { }
        
        /// <summary>
        /// True, so several frames can each be reported through this one telegram.
        /// </summary>
        public override bool SupportsMultipleOutputs
        {
            get { return true; }
        }

        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            List<int> indices = new List<int>();

            // Indices -1 and -2 are offered for every frame type, whatever is passed in.
            indices.Add(-1);
            indices.Add(-2);

            return indices;
        }

        /// <summary>
        /// Vehicles and beacons share the same list, except that a beacon cannot be reported
        /// relative to another beacon. The reference-point frame is added only when the base-class
        /// option allows it.
        /// </summary>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> orientationList = new List<Type>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                orientationList.Add(typeof(WorldReferenceFrameUID));
                orientationList.Add(typeof(BeaconDeviceUID));                
                orientationList.Add(typeof(DPRefWayPointReferenceFrameUID));
                orientationList.Add(typeof(WayPointReferenceFrameUID));
                orientationList.Add(typeof(ShipReferenceFrameUID));
                orientationList.Add(typeof(RigReferenceFrameUID));
                orientationList.Add(typeof(ROVReferenceFrameUID));
                orientationList.Add(typeof(StructureReferenceFrameUID));
                orientationList.Add(typeof(AUVReferenceFrameUID));
                orientationList.Add(typeof(TowfishReferenceFrameUID));
                orientationList.Add(typeof(USVReferenceFrameUID));

                // The vehicle reference point frame is offered only when
                // m_bAllowReportWrtReferencePoint is set.
                if (m_bAllowReportWrtReferencePoint)
                    orientationList.Add(typeof(VehicleReferencePointReferenceFrameUID));                
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                orientationList.Add(typeof(WorldReferenceFrameUID));
                orientationList.Add(typeof(DPRefWayPointReferenceFrameUID));
                orientationList.Add(typeof(WayPointReferenceFrameUID));
                orientationList.Add(typeof(ShipReferenceFrameUID));
                orientationList.Add(typeof(RigReferenceFrameUID));
                orientationList.Add(typeof(ROVReferenceFrameUID));
                orientationList.Add(typeof(StructureReferenceFrameUID));
                orientationList.Add(typeof(AUVReferenceFrameUID));
                orientationList.Add(typeof(TowfishReferenceFrameUID));
                orientationList.Add(typeof(USVReferenceFrameUID));

                if (m_bAllowReportWrtReferencePoint)
                    orientationList.Add(typeof(VehicleReferencePointReferenceFrameUID));
            }

            return orientationList;
        }

        /// <summary>
        /// Both vehicles and beacons offer StarboardPosition and ProcessingUnitPosition; other
        /// frame types get none.
        /// </summary>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<ReportOrientation> orientationList = new List<ReportOrientation>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                orientationList.Add(ReportOrientation.Starboard);
                orientationList.Add(ReportOrientation.ProcessingUnitPosition);
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {                
                orientationList.Add(ReportOrientation.Starboard);
                orientationList.Add(ReportOrientation.ProcessingUnitPosition);
            }

            return orientationList;
        }
        
        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportSource>() { ReportSource.GPS, ReportSource.SmartGPS, ReportSource.Acoustic};
        }

        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportMobilityStatus>() { ReportMobilityStatus.ForceMobile };
        }               

        /// <summary>
        /// Sends the $PSONSEQ bytes straight out, separately from the telegram this report returns;
        /// a null or empty buffer is skipped.
        /// </summary>
        protected void PublishSequencTelgram(byte[] sequenceBytes)
        {
            if (sequenceBytes == null || sequenceBytes.Length <= 0)
                return;

            // The write lock is held while sending; 33000 is the timeout passed to EnterWrite.
            using (m_IOWriteLock.EnterWrite(33000))
            {
                SendTelegram(sequenceBytes);                              
            }            
        }        

        /// <summary>
        /// Side effects come first: the frame name is recorded and, if due, $PSONSEQ is sent. Only
        /// then is this frame's $PSONALL telegram built and returned.
        /// </summary>
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {
            // The name is stored before the sequence is built, so a frame reported for the first
            // time already appears in the sequence it triggers.
            m_sNames[oPosition.VehicleUID] = oPosition.ReferenceFrameName;
            
            bool bGenerateSeqMessage = false;

            // Sequence.
            string sSequence = "";
            // An item joins the sequence only if its name has been seen, its index is non-zero and
            // it is in this position's TrackedRefFrames. The order follows
            // GetAllReportTrackableItemProperties.
            foreach (ReportTrackableItemProperties oItem in m_ReportProperties.GetAllReportTrackableItemProperties())
            {
                if (m_sNames.ContainsKey(oItem.TrackableItemUID) && oItem.Index != 0 && oPosition.TrackedRefFrames.Contains(oItem.TrackableItemUID))
                {                                        
                    sSequence += "," + m_sNames[oItem.TrackableItemUID];
                }
            }

            // Each name was added with a leading comma, so the first one is dropped: ",ROV1,ROV2"
            // becomes "ROV1,ROV2".
            if (sSequence.Length > 0)
                sSequence = sSequence.Substring(1);

            // If the seq has has changed, send a PSONSEQ message.
            if (m_sLastSeq != sSequence)
            {
                // A change in the list forces a resend and becomes the new baseline.
                bGenerateSeqMessage = true;
                m_sLastSeq = sSequence;
            }

            // Even without changes, $PSONSEQ is resent once more than m_MaxInterval (ten seconds)
            // has passed since the last send.
            if ((PCInstrumentTime.Now - m_LastSeq) > m_MaxInterval)
            {
                bGenerateSeqMessage = true;
            }

            if (bGenerateSeqMessage)
            {
                String sSeqMsg = "";
                // The timer restarts on every send, whether a change or the interval triggered it.
                m_LastSeq = PCInstrumentTime.Now;

                sSeqMsg = String.Format("$PSONSEQ");
                // An empty sequence gives a bare "$PSONSEQ" with no fields before the checksum.
                if(m_sLastSeq.Length > 0)
                    sSeqMsg +=  "," + m_sLastSeq;

                // The checksum is computed over the header and names only, then CR LF ends the
                // telegram.
                sSeqMsg += NMEALibrary.GetNMEAChecksumString(sSeqMsg) + "\r\n";
                // $PSONSEQ goes out here, during the build, so it is sent before this call's
                // $PSONALL bytes are returned.
                this.PublishSequencTelgram(Encoding.UTF8.GetBytes(sSeqMsg));
            }

            // Type of device being reported.
            string slTypeName = "CRP";
            // The type field is "Transducer" for beacon devices and "CRP" for everything else.
            if (oPosition.VehicleUID is BeaconDeviceUID)
                slTypeName = "Transducer";

            // Start telegram.
            string sSeq = String.Format("$PSONALL,");            

            // Sensor Name
			sSeq += String.Format("{0},{1},", oPosition.ReferenceFrameName, slTypeName);

            // Timestamp
            InstrumentTime iTime = oPosition.GetValidTime();
            CommonTime cTime = TimeProvider.ConvertToCommonTime(iTime);
            // The time field follows the frame name and type fields.
            sSeq += NMEALibrary.GetNMEATimeString(cTime, true);
            sSeq += ",";

            // Position
            string sPosition = String.Format("{0},{1},{2},", oPosition.X.ToString("F2"), oPosition.Y.ToString("F2"), oPosition.Depth.ToString("F2"));
            // X, Y and depth are written to two decimals in the report's chosen frame.
            sSeq += sPosition;

            // Alignments
            string sCoordinates = "T";
            // The alignment flag is "G" for UTM output and "T" otherwise; the heading below is
            // corrected to match.
            if (oPosition.IsUTM)
                sCoordinates = "G";

            string sMissingData = "";
            // Missing values are written as empty fields, or as "0.00" when SendZeroForBlankFields
            // is set.
            if (SendZeroForBlankFields)
                sMissingData = "0.00";


            // The frame's pitch goes into sAttitude and its roll into sPitch; any NaN leaves that
            // field as the missing-data value.
            string sAttitude = sMissingData;
            string sPitch = sMissingData;
            string sRoll = sMissingData;
            string sHeading = sMissingData;
            if (!double.IsNaN(oPosition.ThisReferenceFramePitch))
                sAttitude = (oPosition.ThisReferenceFramePitch).ToString("F2");
            if (!double.IsNaN(oPosition.ThisReferenceFrameRoll))
                sPitch = (oPosition.ThisReferenceFrameRoll).ToString("F2");
            if (!double.IsNaN(oPosition.ThisReferenceFrameHeading))
            {
                double dHeading = oPosition.ThisReferenceFrameHeading;
                // For UTM, the convergence is subtracted so the heading is relative to grid north.
                // For example, heading 10 with convergence 1.5 gives 8.50.
                if (oPosition.IsUTM)
                    dHeading -= oPosition.Convergence;

                dHeading = NormalizeHeading(dHeading, (byte)2);
                sHeading = (dHeading).ToString("F2");
            }

            // Field order: heading, a missing-data slot, the T/G flag, pitch, roll.
            sPosition = String.Format("{0},{1},{2},{3},{4},", sHeading, sMissingData, sCoordinates, sAttitude, sPitch);
            sSeq += sPosition;
            
            // Accuracy
            double dHorAccuracy = oPosition.HorizontalPositionSD;
            // Both SDs are floored at 0.001, so neither is ever written as 0.000.
            if (dHorAccuracy < 0.001)
                dHorAccuracy = 0.001;

            double dVerAccuracy = oPosition.VerticalPositionSD;
            if (dVerAccuracy < 0.001)
                dVerAccuracy = 0.001;

            // The last field has no trailing comma, because the checksum follows directly.
            sPosition = String.Format("{0},{1},{2}", sMissingData, dHorAccuracy.ToString("F3"), dVerAccuracy.ToString("F3"));
            sSeq += sPosition;

            // Checksum.            
            sSeq += NMEALibrary.GetNMEAChecksumString(sSeq) + "\r\n";

            // Unlike $PSONSEQ, this telegram uses Encoding.Default rather than UTF-8.
            return Encoding.Default.GetBytes(sSeq);            
        }

        public override string ToString()
        {
            return "$PSONALL";
        }

        /// <summary>
        /// The alarm is cleared only when the selected beacon is tracked and either a fixed beacon
        /// has the world or DP reference frame selected, or
        /// IsPositioningPossibleForSelectedFrameOfReference returns true. Every other case sets
        /// the alarm active.
        /// </summary>
        protected override void CheckReportAlarmStatus()
        {
            if (IsSelectedBeaconTracked())
            {
                if (IsFixedBeaconWithWorldOrDPRefSelected() || IsPositioningPossibleForSelectedFrameOfReference())
                {
                    PublishAlarm(DeviceAlarms.FrameOfReferenceMissingForReports, DeviceAlarmState.Cleared);
                    return;
                }                
            }

            PublishAlarm(DeviceAlarms.FrameOfReferenceMissingForReports, DeviceAlarmState.Active);
        }
    }

    /// <summary>
    /// Builds the single-output $PSONHYD telegram. PortPosition sends the position from the
    /// latitude/longitude observation in radians; other orientations send X, Y and depth.
    /// </summary>
    [Serializable]
    class Report_PSONHYD : PositionReportBase
    {
        /// <summary>
        /// Instance field used to convert the observation's latitude and longitude to
        /// radians.
        /// </summary>
        double DegreesToRadians = Math.PI / 180;

		List<IDevice> m_ObservableDevices = new List<IDevice>();
        LevelledReaderWriterLockSlim m_ObservableDevicesLock = new LevelledReaderWriterLockSlim(3, "m_ObservableDevicesLock");

        public Report_PSONHYD(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) :
            base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        { }
        
        public override bool SupportsMultipleOutputs
        {
            get { return false; }
        }

        /// <summary>
        /// -1 is always first; vehicles and beacons also get indices 0 to 255, so other frame types
        /// get only -1.
        /// </summary>
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            List<int> indices = new List<int>();            
            indices.Add(-1);

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                for (int index = 0; index <= 255; index++)
                {
                    indices.Add(index);
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)            
            {                
                for (int index = 0; index <= 255; index++)
                {
                    indices.Add(index);
                }
            }

            return indices;
        }

        /// <summary>
        /// Vehicles may use world, beacon and the two way-point frames; beacons get the wider list,
        /// plus the reference-point frame when the base-class option allows it.
        /// </summary>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> orientationList = new List<Type>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                orientationList.Add(typeof(WorldReferenceFrameUID));
                orientationList.Add(typeof(BeaconDeviceUID));                
                orientationList.Add(typeof(DPRefWayPointReferenceFrameUID));
                orientationList.Add(typeof(WayPointReferenceFrameUID));
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                orientationList.Add(typeof(WorldReferenceFrameUID));
                orientationList.Add(typeof(DPRefWayPointReferenceFrameUID));
                orientationList.Add(typeof(WayPointReferenceFrameUID));
                orientationList.Add(typeof(ShipReferenceFrameUID));
                orientationList.Add(typeof(RigReferenceFrameUID));
                orientationList.Add(typeof(ROVReferenceFrameUID));
                orientationList.Add(typeof(StructureReferenceFrameUID));
                orientationList.Add(typeof(AUVReferenceFrameUID));
                orientationList.Add(typeof(TowfishReferenceFrameUID));
                orientationList.Add(typeof(USVReferenceFrameUID));

                if (m_bAllowReportWrtReferencePoint)
                    orientationList.Add(typeof(VehicleReferencePointReferenceFrameUID));
            }

            return orientationList;
        }

        /// <summary>
        /// Vehicles offer only ProcessingUnitPosition. Beacons offer all three orientations, and
        /// the orientation chosen controls the flags and the position source in BuildReportString.
        /// </summary>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<ReportOrientation> orientationList = new List<ReportOrientation>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                orientationList.Add(ReportOrientation.ProcessingUnitPosition);                
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                orientationList.Add(ReportOrientation.Starboard);
                orientationList.Add(ReportOrientation.ProcessingUnitPosition);
                orientationList.Add(ReportOrientation.Port);
            }

            return orientationList;
        }
        
        /// <summary>
        /// The same three sources are offered for every frame, but only Acoustic and GPS get their
        /// own letter in the telegram.
        /// </summary>
        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportSource>() { ReportSource.GPS, ReportSource.SmartGPS, ReportSource.Acoustic };
        }

        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportMobilityStatus>() { ReportMobilityStatus.ForceMobile };
        }               

        /// <summary>
        /// Any exception while building is logged and the method returns null, not an empty array.
        /// </summary>
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {
            byte[] result = null;
            try
            {
                StringBuilder linkData = new StringBuilder("$PSONHYD,");

                // Timestamp
                InstrumentTime iTime = oPosition.GetValidTime();
                CommonTime cTime = TimeProvider.ConvertToCommonTime(iTime);
                // The time is followed by the frame name, with no index field.
                linkData.Append(NMEALibrary.GetNMEATimeString(cTime, true, 2));
                linkData.Append(",");

                // Sensor name.
                string sSensorName = oPosition.ReferenceFrameName;
                linkData.Append(sSensorName + ",");

                // PortPosition with a latitude/longitude observation leaves the flag false.
                // PortPosition without one gives "P"; every other orientation gives "C".
                bool bIsErrorCalibrationTriggeredByHost = false;
                string sCalibValidity = "";

                ILatLongObs llo = null;
                if (oPosition.Orientation == ReportOrientation.Port)
                {
                    llo = oPosition.GetLatLongObs();
                    if (llo == null)
                    {
                        bIsErrorCalibrationTriggeredByHost = true;
                        sCalibValidity = "P,";
                    }
                }
                else
                {
                    bIsErrorCalibrationTriggeredByHost = true;
                    sCalibValidity = "C,";
                }

                // Status flags : A = Valid, V = Invalid
                String sStatusFlag = "V,";
                // The status is "A" when the flag above is set and "V" otherwise.
                if (bIsErrorCalibrationTriggeredByHost)
                    sStatusFlag = "A,";

                linkData.Append(sStatusFlag);
                // An empty field follows the status flag.
                linkData.Append(",");

                // Positiion indicator
                linkData.Append(sCalibValidity);

                // Heading indicator: Heading indicates whether the host system provides a reference to True/Magnetic North.
                if (oPosition.Orientation == ReportOrientation.Starboard)
                {                    
                    // StarboardPosition gives "H"; every other orientation gives "N".
                    linkData.Append("H,");
                }
                else
                {
                    linkData.Append("N,");
                }

                // Position source.
                String sSource;
                // Acoustic gives "M" and GPS gives "F". SmartGPS and any other source leave the
                // field empty.
                if (m_ReportProperties.GetSource(oPosition.VehicleUID) == ReportSource.Acoustic)
                {
                    sSource = "M,";
                }
                else if (m_ReportProperties.GetSource(oPosition.VehicleUID) == ReportSource.GPS)
                {
                    sSource = "F,";
                }
                else
                {
                    sSource = ",";
                }
                
                linkData.Append(sSource);

                // Position defaults to zero, so PortPosition without an observation sends
                // 0.00,0.00,0.00.
                double dPositionX = 0, dPositionY = 0, dPositionZ = 0;
                if (oPosition.Orientation == ReportOrientation.Port)
                {
                    if (llo != null)
                    {
                        // Latitude and longitude are multiplied by DegreesToRadians and written to
                        // two decimals: latitude 45 degrees becomes 0.79. Depth is the negated altitude.
                        dPositionX = llo.Latitude * DegreesToRadians;
                        dPositionY = llo.Longitude * DegreesToRadians;
                        dPositionZ = -llo.Altitude;
                    }
                }
                else
                {
                    // Orientations other than PortPosition send the frame's X, Y and depth.
                    dPositionX = oPosition.X;
                    dPositionY = oPosition.Y;
                    dPositionZ = oPosition.Depth;
                }

                // dPositionx: is Latitude or X
                // dPositionY: is Lognitude or Y
                // dPositionz: is depth.

                linkData.Append(String.Format("{0},{1},{2},", dPositionX.ToString("F2"), dPositionY.ToString("F2"), dPositionZ.ToString("F2")));


                // Horizontal accuracy.
                double dHorizAcc = oPosition.HorizontalPositionSD;
                // The horizontal SD is floored at 0.01 so the field never reads 0.00. Unlike
                // $PSONDP, it is not divided by sqrt(2).
                if (dHorizAcc < 0.01)
                    dHorizAcc = 0.01;

                linkData.Append(dHorizAcc.ToString("F2") + ",");

                // Attitude values.
                double dHeading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading, (byte)2);
                // Attitude always comes from the surface-vehicle values, with the heading
                // normalized before formatting.
                linkData.Append(String.Format("{0},{1},{2},", oPosition.ArbitrarySurfaceVehiclePitch.ToString("F2"), oPosition.ArbitrarySurfaceVehicleRoll.ToString("F2"), dHeading.ToString("F2")));

                // The checksum covers everything from "$PSONHYD" onward and must come after the
                // last field.
                linkData.Append(NMEALibrary.GetNMEAChecksumString(linkData.ToString()));
                linkData.Append("\r\n");                

                result = Encoding.Default.GetBytes(linkData.ToString());
            }
            catch(Exception e)
            {
                // The full exception text goes to the Windows event log, and result stays null.
                WindowsEvent.Log(e.ToString() );

            }
            return result;

        }

        /// <summary>
        /// Returns the telegram header, used as this report's display name.
        /// </summary>
        public override string ToString()
        {
            return ("$PSONHYD") ;
        }
    }
}

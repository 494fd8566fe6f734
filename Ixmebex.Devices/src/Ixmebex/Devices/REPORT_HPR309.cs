/*
 * Builds 32-byte position telegrams, each describing one vehicle or beacon, and a watchdog
 * telegram that carries only the last attitude. BuildReportString fills a sequential byte struct
 * through pointer helpers. BuildReportString_Net writes the same layout into a plain array at the
 * offsets in HPR309_Offsets. Both pack ranges and angles into 6-bit bytes, XOR bytes 0 to 29 into
 * the check byte and end with END_OF_TELEGRAM. A position build stores its orientation in
 * m_WatchdogOrientation and ReportWatchdogUpdate stores pitch, roll and heading, so the watchdog
 * telegram reads state set by both.
 */
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Reports;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixmebex.Devices
{
    /// <summary>
    /// Single-output report: each telegram describes one trackable item, identified by its
    /// configured index. The TPDR mask built from all configured items is written into every
    /// position telegram.
    /// </summary>
    [System.Serializable]
    public class REPORT_HPR309 : PositionReportBase
    {
        #region Constructor

        public REPORT_HPR309(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
                : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // The telegrams are raw binary bytes, so they are logged in hexadecimal.
            m_bLogDataInHexadecimal = true;

            // there is no speed limit
            m_ReportProperties.MinTelegramSpacingMilliseconds = 0;

            // Each trackable item carries an index, which is written to tpd_index and folded into
            // the TPDR mask by GetTpdrSequence.
            HasIndexProperty = true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns false, so this report is not offered for multiple outputs.
        /// </summary>
        public override bool SupportsMultipleOutputs
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The list always starts with -1, the index-only entry that GetTpdrSequence skips.
        /// Vehicles and beacons then get 1 to 16, one per bit of the 16-bit TPDR mask. Any other
        /// frame gets only -1.
        /// </summary>
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            List<int> configList = new List<int>();

            // add the index only item
            configList.Add(-1);

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // For each vehicle, the HPR309 only supports indices 1 to 16 
                for (int i = 1; i <= 16; i++)
                {
                    configList.Add(i);
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // For each beacon, the HPR309 only supports indices 1 to 16 
                for (int i = 1; i <= 16; i++)
                {
                    configList.Add(i);
                }
            }
            else
            {
                // Should never happen, do not add any valid configs
            }

            return configList;
        }

        /// <summary>
        /// Vehicles may be reported relative to any vehicle frame, including the two waypoint
        /// frames. Beacons get the same list without the waypoint frames. The reference-point frame
        /// is added only when m_bAllowReportWrtReferencePoint is set, and an unrecognised frame
        /// gets an empty list.
        /// </summary>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {

            List<Type> configEnumList = new List<Type>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // For each vehicle, the HPR309 only supports all vehicle types.
                configEnumList.Add(typeof(DPRefWayPointReferenceFrameUID));
                configEnumList.Add(typeof(WayPointReferenceFrameUID));
                configEnumList.Add(typeof(ShipReferenceFrameUID));
                configEnumList.Add(typeof(RigReferenceFrameUID));
                configEnumList.Add(typeof(ROVReferenceFrameUID));
                configEnumList.Add(typeof(StructureReferenceFrameUID));
                configEnumList.Add(typeof(AUVReferenceFrameUID));
                configEnumList.Add(typeof(TowfishReferenceFrameUID));
                configEnumList.Add(typeof(USVReferenceFrameUID));

                if (m_bAllowReportWrtReferencePoint)
                {
                    configEnumList.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // For each beacon, the HPR309 only supports all vehicle types.
                configEnumList.Add(typeof(ShipReferenceFrameUID));
                configEnumList.Add(typeof(RigReferenceFrameUID));
                configEnumList.Add(typeof(ROVReferenceFrameUID));
                configEnumList.Add(typeof(StructureReferenceFrameUID));
                configEnumList.Add(typeof(AUVReferenceFrameUID));
                configEnumList.Add(typeof(TowfishReferenceFrameUID));
                configEnumList.Add(typeof(USVReferenceFrameUID));

                if (m_bAllowReportWrtReferencePoint)
                {
                    configEnumList.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }
            else
            {
                // Should never happen, do not add any valid configs
            }

            return configEnumList;
        }

        /// <summary>
        /// Starboard and Port are the only choices. BuildReportString maps Port to the NORTH_CART
        /// header bit and anything else to VES_CART.
        /// </summary>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {

            List<ReportOrientation> configList = new List<ReportOrientation>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                configList.Add(ReportOrientation.Starboard);
                configList.Add(ReportOrientation.Port);
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                configList.Add(ReportOrientation.Starboard);
                configList.Add(ReportOrientation.Port);
            }
            else
            {
                // Should never happen, do not add any valid configs
            }

            return configList;
        }

        /// <summary>
        /// Every frame gets the same three sources; the frame argument is not consulted.
        /// </summary>
        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            // The inclusion of GPS here is purely for regression testing and should remained hidden 
            return new List<ReportSource> { ReportSource.Manual, ReportSource.Acoustic, ReportSource.GPS };
        }

        /// <summary>
        /// With None, each position's own IsMobile flag decides tpd_spec. Mobile and Stationary
        /// force the bit on or off whatever the position says, as the switch in BuildReportString
        /// shows.
        /// </summary>
        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportMobilityStatus>
            {
                ReportMobilityStatus.UseCurrentBeaconMobility,
                ReportMobilityStatus.ForceMobile,
                ReportMobilityStatus.ForceFixed
            };
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Fills one Struct_309 from a position and returns its 32 bytes. A new struct starts with
        /// every byte zero, so only the flags that apply are ORed in. Every data byte must be set
        /// before the XOR check byte is computed, and the check byte before the terminator.
        /// </summary>
        protected override unsafe byte[] BuildReportString(ref ReportPosition oPosition)
        {
            Struct_309 sTelegram = new Struct_309();

            //Save orientation for future use (watchdog needs this)
            m_WatchdogOrientation = oPosition.Orientation;

            // Port sets header bit 3 (NORTH_CART). Starboard changes nothing because VES_CART is
            // 0. The orientation saved above is what BuildWatchdogString later uses.
            if (oPosition.Orientation == ReportOrientation.Port)
                sTelegram.header |= NORTH_CART;
            else
                sTelegram.header |= VES_CART;

            // Header bit 1 marks simulated output and bit 0 live output; exactly one of them is
            // set.
            if (IsSimulating() == true)
                sTelegram.header |= MSK_TEST_MODE;
            else
                sTelegram.header |= MSK_RUN_MODE;

            // An LFJ beacon under MRAMS with invalid LFJ data still produces a telegram. It is
            // flagged with status bit 3 and timeout bit 1, and its roll and pitch are sent as zero
            // further down.
            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon && !oPosition.LFJDataValid)
            {
                sTelegram.status |= TP_STATUS_BAD_RAC_DATA;
                sTelegram.timeout |= TP_TIMEOUT_NO_PULSE_2;
            }

            // Status bit 1 marks that this unit is running as the slave of a dual-redundant pair.
            if (IsDualRedundantSlave() == true)
                sTelegram.status |= BIT1;

            // fill up the TPDR mask, remember this report can only handle up to 16 per beacon
            int nTPDR = GetTpdrSequence();
            // The 16-bit mask is spread over three 6-bit bytes. For example, mask 0x8001 (indices
            // 1 and 16) gives tpd_seq bytes 0x08, 0x00, 0x01.
            format_range(&sTelegram.tpd_seq_hb, nTPDR);

            // Quality factor.
            double dHorizontalPositionSD = oPosition.HorizontalPositionSD;
            // q_factor holds 6 bits. SDs below 63 in magnitude are sent as their rounded value,
            // and anything larger is sent as 63. Values below 1, including negative ones, are
            // raised to 1 first: an SD of 0.2 or -5 sends 1, and 12 sends 12. NaN fails the
            // comparison and also sends 63.
            if (Math.Abs(dHorizontalPositionSD) < 63)
            {
                if (dHorizontalPositionSD < 1)
                    dHorizontalPositionSD = 1;

                sTelegram.q_factor = (byte)((int)Round(Math.Abs(dHorizontalPositionSD)) & 0x3F);
            }
            else
            {
                // SD is too large, set to max
                sTelegram.q_factor = 0x3F;
            }

            double dX, dY, dZ;
            // A surface position has X, Y and depth negated before packing. Status bit 0 is set
            // for a bad heading or for GPS in use, but the telegram is still built.
            if (oPosition.IsSurfaceVehiclePosition == true)      // We are mounted at the deck and therefore at the surface
            {
                //5064 - When Valid GPS is used as the Source for the USBL computation, 
                // the HPR309 will keep outputting a valid Position packet but will set the 
                // Status Bit 0 (Bad compass / gyro information) high in all the Position 
                // packets.  Only when there is sufficient data for the USBL computation to 
                // into invalid data, or when the Valid GPS Source Age time limit has been 
                // exceeded will no HPR309 Position Packets be output.

                bool bGpsInUse = oPosition.IsGpsInUse && m_bReportsInvalidIfGpsEnabled;

                if (oPosition.HeadingOK == false || bGpsInUse)
                    sTelegram.status |= BIT0;
                //EndOfChange

                dX = -oPosition.X;
                dY = -oPosition.Y;
                dZ = -oPosition.Depth;
            }
            else
            {
                // Submerged positions keep their sign, and only a bad heading raises status bit 0.
                if (oPosition.HeadingOK == false)
                    sTelegram.status |= BIT0;

                dX = oPosition.X;
                dY = oPosition.Y;
                dZ = oPosition.Depth;
            }

            // range
            int nEast = 0;
            int nNorth = 0;
            int nDepth = 0;

            // Ranges are sent in eighths of a unit: 10.5 becomes 84, packed as bytes 0, 1, 20. A
            // magnitude of 4095 or more (4095 * 8 = 32760), or NaN, is replaced by positive 32760
            // whatever its sign. East and north also raise status bit 0 when this happens.
            if (Math.Abs(dX) < 4095.0)
                nEast = (int)Round(dX * 8.0);
            else
            {
                nEast = (int)Round(32760.0);
                sTelegram.status |= BIT0;
            }

            if (Math.Abs(dY) < 4095.0)
                nNorth = (int)Round(dY * 8.0);
            else
            {
                nNorth = (int)Round(32760.0);
                sTelegram.status |= BIT0;
            }

            // Depth is clamped the same way but leaves the status byte untouched.
            if (Math.Abs(dZ) < 4095.0)
                nDepth = (int)Round(dZ * 8.0);
            else
                nDepth = (int)Round(32760.0);

            // Each range takes three bytes, most significant first, each holding 6 bits. Negative
            // values are two's complement, so -1 eighth gives 0x3F, 0x3F, 0x3F.
            format_range(&sTelegram.east_hb, nEast);
            format_range(&sTelegram.north_hb, nNorth);
            format_range(&sTelegram.depth_hb, nDepth);

            //5064 - Send Pitch & Roll instead of LFJ_BOPDiffRoll, LFJ_BOPDiffPitch if LFJ position is enabled
            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon)
            {
                // For LFJ beacons under MRAMS the roll and pitch slots carry the LFJ BOP
                // difference angles rather than vessel attitude. They carry zero when the LFJ data
                // is invalid.
                if (oPosition.LFJDataValid == true)
                {
                    format_angle(&sTelegram.roll_hb, oPosition.LFJ_BOPDiffRoll, true);
                    format_angle(&sTelegram.pitch_hb, oPosition.LFJ_BOPDiffPitch, true);
                }
                else
                {
                    format_angle(&sTelegram.roll_hb, 0, true);
                    format_angle(&sTelegram.pitch_hb, 0, true);
                }
            }
            else
            {
                // InvertRoll and InvertPitch flip the sign of the vessel attitude before encoding,
                // so a roll of 3 degrees is sent as -3.
                if (InvertRoll)
                    format_angle(&sTelegram.roll_hb, -oPosition.ArbitrarySurfaceVehicleRoll, true);
                else
                    format_angle(&sTelegram.roll_hb, oPosition.ArbitrarySurfaceVehicleRoll, true);

                if (InvertPitch)
                    format_angle(&sTelegram.pitch_hb, -oPosition.ArbitrarySurfaceVehiclePitch, true);
                else
                    format_angle(&sTelegram.pitch_hb, oPosition.ArbitrarySurfaceVehiclePitch, true);
            }
            //EndOfChange

            double dHeading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading);

            // Heading is encoded unsigned (bFlag false), so after NormalizeHeading it lands in 0
            // to under 360. For example, 90 degrees becomes 1024, sent as bytes 16 and 0.
            format_angle(&sTelegram.heading_hb, dHeading, false);

            // Only set spare ref pt flag if explicitly requested
            if (GetFrameOfReference(oPosition.VehicleUID) is WayPointReferenceFrameUID == true)
            {
                // A waypoint frame always clears tpd_spec. Otherwise bit 0 of tpd_spec marks a
                // mobile item, decided by the configured mobility status.
                sTelegram.tpd_spec = 0;
            }
            else
            {
                switch (GetReportMobilityStatus(oPosition.VehicleUID))
                {
                    // None defers to the position's own IsMobile flag.
                    case ReportMobilityStatus.UseCurrentBeaconMobility:
                    {
                        if (oPosition.IsMobile)
                            sTelegram.tpd_spec = BIT0;
                        else
                            sTelegram.tpd_spec = 0;

                        break;
                    }
                    case ReportMobilityStatus.ForceMobile:
                    {
                        sTelegram.tpd_spec = BIT0;
                        break;
                    }
                    case ReportMobilityStatus.ForceFixed:
                    {
                        sTelegram.tpd_spec = 0;
                        break;
                    }
                }
            }

            // index
            int nIndex = GetIndex(oPosition.VehicleUID);
            // The index returned by GetIndex is stored as a single byte; indices 1 to 16 fit
            // unchanged.
            sTelegram.tpd_index = (byte)nIndex;

            //5064 - Set the HPR309 Position Packet Type equal to LFJ if LFJ position is enabled instead of HPR Position
            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon)
            {
                // LFJ beacons under MRAMS are tagged TP_TYPE_309_DIFF_INC and everything else
                // TP_TYPE_309_STD, matching the choice of angles above.
                sTelegram.tpd_type = TP_TYPE_309_DIFF_INC;
            }
            else
            {
                sTelegram.tpd_type = TP_TYPE_309_STD;
            }
            //EndOfChange

            sTelegram.tdr = 0;

            // set our pointer to point to our structure
            byte* ptr = (byte*)&sTelegram;

            // calc check byte
            sTelegram.checksum = 0x00;

            // Struct_309 is 32 single bytes in sequential layout, so sizeof is 32 and the loop
            // XORs bytes 0 to 29, stopping before checksum and end_of_telegram. A field written
            // after this loop would not be covered by the check byte.
            for (int n = 0; n < sizeof(Struct_309) - 2; n++)
                sTelegram.checksum ^= ptr[n];

            // The terminator is set last and is not part of the check byte.
            sTelegram.end_of_telegram = END_OF_TELEGRAM;

            // pass struct on to the encoder to convert into a byte array
            byte[] pBuf = ConvertStructToByteArray(sTelegram);
            // return the array
            return pBuf;
        }

        /// <summary>
        /// Array twin of BuildReportString, using the offsets of HPR309_Offsets: roll at 1, east at
        /// 8, status at 17, q_factor at 29, check byte at 30. It packs X, Y, Depth and heading as
        /// given. There is no surface sign flip, no heading or GPS status bit 0, and no
        /// NormalizeHeading.
        /// </summary>
        protected byte[] BuildReportString_Net(ref ReportPosition oPosition)
        {
            byte[] TelegramArray = new byte[32];

            //Save orientation for future use (watchdog needs this)
            m_WatchdogOrientation = oPosition.Orientation;

            // Byte 0 is the header; orientation and mode bits are ORed in as in the struct
            // version.
            if (oPosition.Orientation == ReportOrientation.Port)
                TelegramArray[0] |= NORTH_CART;
            else
                TelegramArray[0] |= VES_CART;

            if (IsSimulating() == true)
                TelegramArray[0] |= MSK_TEST_MODE;
            else
                TelegramArray[0] |= MSK_RUN_MODE;

            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon && !oPosition.LFJDataValid)
            {
                // Byte 17 is status and byte 18 is timeout.
                TelegramArray[17] |= TP_STATUS_BAD_RAC_DATA;
                TelegramArray[18] |= TP_TIMEOUT_NO_PULSE_2;
            }

            if (IsDualRedundantSlave() == true)
                TelegramArray[17] |= BIT1;

            // fill up the TPDR mask, remember this report can only handle up to 16 per beacon
            int nTPDR = GetTpdrSequence();
            // The TPDR mask occupies bytes 19 to 21.
            format_range(ref TelegramArray, 19, nTPDR);

            // Quality factor.
            double dHorizontalPositionSD = oPosition.HorizontalPositionSD;
            if (Math.Abs(dHorizontalPositionSD) < 63)
            {
                if (dHorizontalPositionSD < 1)
                    dHorizontalPositionSD = 1;

                // Byte 29 is q_factor, with the same 1 to 63 rule as the struct version.
                TelegramArray[29] = (byte)((int)Round(Math.Abs(dHorizontalPositionSD)) & 0x3F);
            }
            else
            {
                // SD is too large, set to max
                TelegramArray[29] = 0x3F;
            }

            double dX = oPosition.X;
            double dY = oPosition.Y;
            double dZ = oPosition.Depth;

            // range
            int nEast = 0;
            int nNorth = 0;
            int nDepth = 0;

            if (Math.Abs(dX) < 4095.0)
                nEast = (int)Round(dX * 8.0);
            else
            {
                nEast = (int)Round(32760.0);
                TelegramArray[17] |= BIT0;
            }

            if (Math.Abs(dY) < 4095.0)
                nNorth = (int)Round(dY * 8.0);
            else
            {
                nNorth = (int)Round(32760.0);
                TelegramArray[17] |= BIT0;
            }

            if (Math.Abs(dZ) < 4095.0)
                nDepth = (int)Round(dZ * 8.0);
            else
                nDepth = (int)Round(32760.0);

            // East, north and depth start at bytes 8, 11 and 14, three bytes each.
            format_range(ref TelegramArray, 8, nEast);
            format_range(ref TelegramArray, 11, nNorth);
            format_range(ref TelegramArray, 14, nDepth);

            //5064 - Send Pitch & Roll instead of LFJ_BOPDiffRoll, LFJ_BOPDiffPitch if LFJ position is enabled
            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon)
            {
                if (oPosition.LFJDataValid == true)
                {
                    // Roll is written at bytes 1 and 2 and pitch at bytes 3 and 4; heading follows
                    // at 5 and 6.
                    format_angle(ref TelegramArray, 1, oPosition.LFJ_BOPDiffRoll, true);
                    format_angle(ref TelegramArray, 3, oPosition.LFJ_BOPDiffPitch, true);
                }
                else
                {
                    format_angle(ref TelegramArray, 1, 0, true);
                    format_angle(ref TelegramArray, 3, 0, true);
                }
            }
            else
            {
                if (InvertRoll)
                    format_angle(ref TelegramArray, 1, -oPosition.ArbitrarySurfaceVehicleRoll, true);
                else
                    format_angle(ref TelegramArray, 1, oPosition.ArbitrarySurfaceVehicleRoll, true);

                if (InvertPitch)
                    format_angle(ref TelegramArray, 3, -oPosition.ArbitrarySurfaceVehiclePitch, true);
                else
                    format_angle(ref TelegramArray, 3, oPosition.ArbitrarySurfaceVehiclePitch, true);
            }
            //EndOfChange

            format_angle(ref TelegramArray, 5, oPosition.ArbitrarySurfaceVehicleHeading, false);

            // Only set spare ref pt flag if explicitly requested
            if (GetFrameOfReference(oPosition.VehicleUID) is WayPointReferenceFrameUID == true)
            {
                // Byte 26 is tpd_spec.
                TelegramArray[26] = 0;
            }
            else
            {
                switch (GetReportMobilityStatus(oPosition.VehicleUID))
                {
                    case ReportMobilityStatus.UseCurrentBeaconMobility:
                        {
                            if (oPosition.IsMobile)
                                TelegramArray[26] = BIT0;
                            else
                                TelegramArray[26] = 0;

                            break;
                        }
                    case ReportMobilityStatus.ForceMobile:
                        {
                            TelegramArray[26] = BIT0;
                            break;
                        }
                    case ReportMobilityStatus.ForceFixed:
                        {
                            TelegramArray[26] = 0;
                            break;
                        }
                }
            }

            // index
            int nIndex = GetIndex(oPosition.VehicleUID);
            // Byte 7 is tpd_index.
            TelegramArray[7] = (byte)nIndex;

            //5064 - Set the HPR309 Position Packet Type equal to LFJ if LFJ position is enabled instead of HPR Position
            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon)
            {
                // Byte 25 is tpd_type.
                TelegramArray[25] = TP_TYPE_309_DIFF_INC;
            }
            else
            {
                TelegramArray[25] = TP_TYPE_309_STD;
            }
            //EndOfChange

            TelegramArray[27] = 0;

            // calc check byte
            TelegramArray[30] = 0x00;

            // Same XOR over bytes 0 to 29 as the struct version; byte 30 itself is excluded
            // because the loop stops at Length - 2.
            for (int n = 0; n < TelegramArray.Length - 2; n++)
                TelegramArray[30] ^= TelegramArray[n];

            // Byte 31 is the terminator, outside the check byte.
            TelegramArray[31] = END_OF_TELEGRAM;

            // return the array
            return TelegramArray;
        }


        #region 309 telegram constants

        private const int MSK_RUN_MODE = (1 << 0);     // bit flag when were in run mode
        private const int MSK_TEST_MODE = (1 << 1);     // bit flag when were in test mode
        private const int MSK_SUB_MODE = (1 << 2);     // bit flag to show we are in sub mode
        private const int MSK_SPARE_REF_POINT = (1 << 5);     // bit flag to show we are in use an alternative reference point.

        private const int MSK_TPDR_INDEX = 15;        // TPDR Index Mask

        private const int MSK_NO_RESPONSE = (1 << 0);  // No Response
        private const int MSK_PULSE_NOT_RXED = (1 << 0);  // ACK PULSE NOT RECEIVED

        // Telegram specification
        private const int TP_TYPE_309_STD = 0x00;
        private const int TP_TYPE_309_INC = 0x05;
        private const int TP_TYPE_309_DIFF_INC = 0x06;

        /// <summary>
        /// VES_CART is zero, so choosing it leaves header bit 3 clear; only NORTH_CART changes the
        /// byte.
        /// </summary>
        private const int VES_CART = 0;  // Vessel orientation
        private const int NORTH_CART = (1 << 3);  // Ships stack orientation

        // Acoustic status
        private const int TP_STATUS_BAD_RAC_DATA = (1 << 3);  // Acoustic status (bit 2 & 3)
        /// <summary>
        /// These two flags go into different bytes: TP_STATUS_BAD_RAC_DATA into status and
        /// TP_TIMEOUT_NO_PULSE_2 into timeout.
        /// </summary>
        private const int TP_TIMEOUT_NO_PULSE_2 = (1 << 1);  // Acoustic status (bit 2 & 3)

        private const int TE_GOOD_DATA = (1 << 0);  // bad/good ACK data report
        private const int TE_BAD_DATA = (1 << 1);  // bad ACK data report
        private const int TE_EARLY_EOT = (1 << 2);  // early end of telegram
        private const int TE_NO_DATA = (1 << 3);  // bit flag for not received anything (just timed out)
        private const int TE_TIMED_OUT = (1 << 4);  // bit flag for time out telegram

        /// <summary>
        /// Written at byte 31. It is never part of the XOR, and format_range and format_angle mask
        /// every data byte they write to 6 bits, below this value.
        /// </summary>
        private const int END_OF_TELEGRAM = 0x40;        // end of telegram

        /// <summary>
        /// Single-bit masks used for the status, header and tpd_spec flags.
        /// </summary>
        private const int BIT0 = 0x01;
        private const int BIT1 = 0x02;
        private const int BIT2 = 0x04;
        private const int BIT3 = 0x08;
        private const int BIT4 = 0x10;
        private const int BIT5 = 0x20;
        private const int BIT6 = 0x40;
        private const int BIT7 = 0x80;

        #endregion

        #region Specific declarations

        // structure element enumerations in the order we need to send them down the wire
        private enum HPR309_Offsets
        {
            /// <summary>
            /// The value of each member equals its byte offset in Struct_309 and in the _Net
            /// arrays, so status is 17 and checksum 30.
            /// </summary>
            header = 0,
            roll_hb,
            roll_lb,
            pitch_hb,
            pitch_lb,
            heading_hb,
            heading_lb,
            tpd_index,
            east_hb,
            east_mb,
            east_lb,
            north_hb,
            north_mb,
            north_lb,
            depth_hb,
            depth_mb,
            depth_lb,
            status,
            timeout,
            tpd_seq_hb,
            tpd_seq_mb,
            tpd_seq_lb,
            spare_hb,
            spare_lb,
            test,
            tpd_type,
            tpd_spec,
            tdr,
            tdr_stat,
            q_factor,
            checksum,
            end_of_telegram
        };

        /// <summary>
        /// Sequential layout of 32 single bytes leaves no padding. The struct's memory is therefore
        /// the wire image that ConvertStructToByteArray copies and the checksum loop reads by
        /// pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Struct_309
        {
            public byte header;
            public byte roll_hb;
            public byte roll_lb;
            public byte pitch_hb;
            public byte pitch_lb;
            public byte heading_hb;
            public byte heading_lb;
            public byte tpd_index;
            public byte east_hb;
            public byte east_mb;
            public byte east_lb;
            public byte north_hb;
            public byte north_mb;
            public byte north_lb;
            public byte depth_hb;
            public byte depth_mb;
            public byte depth_lb;
            public byte status;
            public byte timeout;
            public byte tpd_seq_hb;
            public byte tpd_seq_mb;
            public byte tpd_seq_lb;
            public byte spare_hb;
            public byte spare_lb;
            public byte test;
            public byte tpd_type;
            public byte tpd_spec;
            public byte tdr;
            public byte tdr_stat;
            public byte q_factor;
            public byte checksum;
            public byte end_of_telegram;
        };
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a 16-bit mask with one bit per configured item, read under the properties read
        /// lock. Indices above 99 are reduced modulo 100, then mapped to 1 to 16 by modulo 16, with
        /// 0 and 16 both becoming 16. Index k then sets bit k-1. For example, 5 sets bit 4, 16 and
        /// 32 set bit 15, and 117 becomes 17 and sets bit 0. Duplicate indices set the same bit,
        /// and no items give 0.
        /// </summary>
        private int GetTpdrSequence()
        {

            int status = 0;
            //Lookup all TrackableItems in config and sets the proper bit depending on if active or not (e.g. PassiveRovID)
            using (m_ReportPropertiesLock.EnterRead())
            {
                foreach (ReportTrackableItemProperties prop in m_ReportProperties.GetAllReportTrackableItemProperties())
                {
                    // Ignore the index item
                    if (prop.Index < 0)
                        continue;

                    int nTemp = prop.Index;

                    if (nTemp > 99)
                        nTemp = nTemp % 100;

                    if (nTemp == 16)    // wrap 16th vehicle to 16th flag
                        nTemp = 0;
                    else
                        nTemp = nTemp % 16;

                    if (nTemp == 0)
                        nTemp = 16;

                    status |= (1 << (nTemp - 1));

                }
            }
            return status;

        }

        // convert a struct into a byte array
        private unsafe byte[] ConvertStructToByteArray(Struct_309 oTelegram)
        {
            // create a return array
            byte[] tmpArray = new byte[System.Runtime.InteropServices.Marshal.SizeOf(oTelegram)];

            // assign a pointer to the struct
            byte* ptr = (byte*)(&oTelegram);

            // copy to the return array
            for (int cnt = 0; cnt < tmpArray.Length; cnt++)
                tmpArray[cnt] = ptr[cnt];

            // return
            return tmpArray;
        }

        // Watchdog BOP held position update telegram
        protected override unsafe byte[] BuildWatchdogString()
        {
            // The default struct leaves index, ranges, TPDR mask, q_factor and type at zero. Only
            // header, dual-redundant status and attitude are filled in.
            Struct_309 sTelegram = new Struct_309();

            // The attitude fields start as NaN, so this returns null until ReportWatchdogUpdate
            // has supplied all three values.
            if (double.IsNaN(m_dLastPitch) || double.IsNaN(m_dLastRoll) || double.IsNaN(m_dLastHeading))
                return null;

            double dPitch = m_dLastPitch;
            double dRoll = m_dLastRoll;
            double dHeading = m_dLastHeading;

            if (IsSimulating() == true)
                sTelegram.header |= MSK_TEST_MODE;
            else
                sTelegram.header |= MSK_RUN_MODE;

            // The orientation comes from the last position build. Before any position telegram it
            // is the default value of ReportOrientation.
            if (m_WatchdogOrientation == ReportOrientation.Port)
                sTelegram.header |= NORTH_CART;
            else
                sTelegram.header |= VES_CART;

            if (IsDualRedundantSlave() == true)
                sTelegram.status |= BIT1;

            format_angle(&sTelegram.roll_hb, dRoll, true);
            format_angle(&sTelegram.pitch_hb, dPitch, true);
            // Heading is encoded unsigned, without passing through NormalizeHeading.
            format_angle(&sTelegram.heading_hb, dHeading, false);

            // set our pointer to point to our structure
            byte* ptr = (byte*)&sTelegram;

            // calc check byte
            sTelegram.checksum = 0x00;

            // Same check byte over bytes 0 to 29 as the position telegram, so the terminator must
            // still be set afterwards.
            for (int n = 0; n < sizeof(Struct_309) - 2; n++)
                sTelegram.checksum ^= ptr[n];

            sTelegram.end_of_telegram = END_OF_TELEGRAM;

            byte[] pBuf = ConvertStructToByteArray(sTelegram);
            
            return pBuf;
        }

        // Watchdog BOP held position update telegram
        protected byte[] BuildWatchdogString_Net()
        {
            // Array twin of BuildWatchdogString with the same offsets: header at 0, roll 1, pitch
            // 3, heading 5, status 17, check byte 30, terminator 31.
            byte[] TelegramArray = new byte[32];

            // The angles come from these zero locals, so the attitude bytes encode 0 degrees and
            // this method never returns null.
            double dPitch = 0;
            double dRoll = 0;
            double dHeading = 0;

            if (IsSimulating() == true)
                TelegramArray[0] |= MSK_TEST_MODE;
            else
                TelegramArray[0] |= MSK_RUN_MODE;

            if (m_WatchdogOrientation == ReportOrientation.Port)
                TelegramArray[0] |= NORTH_CART;
            else
                TelegramArray[0] |= VES_CART;

            format_angle(ref TelegramArray, 1, dRoll, true);
            format_angle(ref TelegramArray, 3, dPitch, true);
            format_angle(ref TelegramArray, 5, dHeading, false);

            if (IsDualRedundantSlave() == true)
                TelegramArray[17] |= BIT1;

            // calc check byte
            TelegramArray[30] = 0x00;

            for (int n = 0; n < TelegramArray.Length - 2; n++)
                TelegramArray[30] ^= TelegramArray[n];

            TelegramArray[31] = END_OF_TELEGRAM;

            return TelegramArray;
        }
        public override string ToString()
        {
            return "HPR309";
        }

        #region 309 telegram helper functions

        #region Range conversion

        /// <summary>
        /// Writes the value into three consecutive bytes holding bits 17-12, 11-6 and 5-0, each
        /// masked to 6 bits; bits above 17 are dropped. The caller passes the address of the high
        /// byte and relies on the next two struct fields following it in memory.
        /// </summary>
        private unsafe void format_range(byte* ptr, int value)
        {

            // format it into the BBM 309 spec 13bit
            *ptr++ = (byte)((value >> 12) & 0x3F);
            *ptr++ = (byte)((value >> 6) & 0x3F);
            *ptr = (byte)(value & 0x3F);

        }

        /// <summary>
        /// Array form of the same packing, writing at offset, offset + 1 and offset + 2.
        /// </summary>
        private void format_range(ref byte[] ptr, int offset, int value)
        {
            // format it into the BBM 309 spec 13bit
            ptr[offset++] = (byte)((value >> 12) & 0x3F);
            ptr[offset++] = (byte)((value >> 6) & 0x3F);
            ptr[offset] = (byte)(value & 0x3F);
        }

        #endregion

        #region Angle Conversion

        /// <summary>
        /// Encodes an angle in two 6-bit bytes. Magnitudes above 360 become 0. Signed angles (bFlag
        /// true) are folded once into [-180, 180) and unsigned ones into [0, 360). The result is
        /// scaled by 65536/5760 and rounded: 90 gives 1024 (bytes 16, 0), and signed 270 becomes
        /// -90, giving -1024 (bytes 48, 0). Only the low 12 bits survive.
        /// </summary>
        private unsafe void format_angle(byte* ptr, double value, bool bFlag)
        {

            //Eliminate huge toral rotation possiblities that will overload the integer conversion downstream
            double d = 0.0;
            if (Math.Abs(value) > 360.0) d = 0.0; else d = value;

            if (bFlag)
            {
                // Exactly 180 signed becomes -180 and exactly -360 signed becomes 0.
                if (d >= 180.0) d -= 360.0; else if (d < -180.0) d += 360.0;
            }
            else
            {
                // Exactly 360 unsigned becomes 0 and -90 unsigned becomes 270.
                if (d >= 360.0) d -= 360.0; else if (d < 0.0) d += 360.0;
            }

            d *= 65536.0 / 5760.0;
            int n = (int)Round(d);

            *ptr++ = (byte)((n >> 6) & 0x3F);
            *ptr = (byte)(n & 0x3F);


        }

        /// <summary>
        /// Array form of the same encoding, writing at offset and offset + 1.
        /// </summary>
        private void format_angle(ref byte[] ptr, int offset, double value, bool bFlag)
        {
            //Eliminate huge toral rotation possiblities that will overload the integer conversion downstream
            double d = 0.0;
            if (Math.Abs(value) > 360.0) d = 0.0; else d = value;

            if (bFlag)
            {
                if (d >= 180.0) d -= 360.0; else if (d < -180.0) d += 360.0;
            }
            else
            {
                if (d >= 360.0) d -= 360.0; else if (d < 0.0) d += 360.0;
            }

            d *= 65536.0 / 5760.0;
            int n = (int)Round(d);

            ptr[offset++] = (byte)((n >> 6) & 0x3F);
            ptr[offset] = (byte)(n & 0x3F);

        }
        #endregion
        #endregion

        #endregion

        /// <summary>
        /// Stores the latest attitude for BuildWatchdogString and sends nothing itself. A NaN in
        /// any argument keeps the watchdog telegram at null.
        /// </summary>
        public override void ReportWatchdogUpdate(double pitch, double roll, double heading)
        {
            m_dLastPitch = pitch;
            m_dLastRoll = roll;
            m_dLastHeading = heading;
        }
        #endregion

        /// <summary>
        /// Written by both position builders and read by both watchdog builders.
        /// </summary>
        private Ixmebex.DeviceManager.ReportsInterface.ReportOrientation m_WatchdogOrientation;

        /// <summary>
        /// NaN means no attitude has been received yet, which BuildWatchdogString checks before
        /// building.
        /// </summary>
        private double m_dLastPitch = double.NaN;
        private double m_dLastRoll = double.NaN;
        private double m_dLastHeading = double.NaN;
    }
}

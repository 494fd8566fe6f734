/*
 * Turns a ReportPosition into one of four fixed 32-byte telegrams. Each telegram starts with 0xdf,
 * ends with 0xff and carries a seven-bit XOR checksum in byte 30. BuildReportString picks the
 * type: beacon positions get the transponder telegram (type 1), other positions get the ship
 * telegram (type 2), or the INS telegram (type 4) when their source is INS and the
 * Disable418BCDHAIN setting is false. BuildSequenceString emits the type 3 list of tracked
 * indices. Every numeric field goes through int_to_bcd, and any overflow it reports sets status
 * bit 6 of byte 2. Each telegram has a pointer-over-struct builder and a plain byte-array builder,
 * and the Compare methods return both.
 */
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Reports;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixmebex
{
    /// <summary>
    //Report Specification, HPR 418BCD
    /// </summary>
    [Serializable()]
    // ReSharper disable once InconsistentNaming
    public class Report_418BCD : PositionReportBase
    {
        /// <summary>
        /// Framing bytes and checksum mask shared by every telegram. The mask clears bit 7 of the
        /// XOR checksum, so the checksum always lies in 0–127. BCD_LIMIT is the largest value four
        /// BCD digits can hold; the update rate and ellipse axes are clamped to it before encoding.
        /// </summary>
        private const int START_OF_418BCD_TELEGRAM = 0xdf;
        private const int END_OF_418BCD_TELEGRAM = 0xff;
        private const int CHECKSUM_MASK_418BCD = 127;
        private const int BIT5 = (1 << 5);
        private const int BIT7 = (1 << 7);
        private const int BCD_LIMIT = 9999;

        /// <summary>
        /// The HPR position telegram types
        /// </summary>
        enum HPR418BCD_ShipTelegramOffsets
        {
            /// <summary>
            /// Byte offsets of the ship (type 2) telegram. They match the field order of
            /// struct418BCD_ShipTelegram and the literal offsets used by BuildLBLTelegram_Net and
            /// BuildHAINTelegram, so a change here must be made in all of them.
            /// </summary>
            start_of_telegram = 0,
            message_type,
            status_1,
            status_2,
            position_type,
            tp_array,
            x_pos_0, x_pos_1, x_pos_2, x_pos_3, x_pos_4,
            y_pos_0, y_pos_1, y_pos_2, y_pos_3, y_pos_4,
            z_pos_0, z_pos_1, z_pos_2,
            heading_0, heading_1,
            spare_22,
            spare_23,
            spare_24,
            h_ell_drn_0, h_ell_drn_1,
            h_ell_maj_0, h_ell_maj_1,
            h_ell_min_0, h_ell_min_1,
            checksum,
            end_of_telegram
        };

        /// <summary>
        /// The HPR tranpondar telegram offsets
        /// </summary>
        enum HPR418BCD_TransponderTelegramOffsets
        {
            /// <summary>
            /// Byte offsets of the transponder (type 1) telegram. Each _0.._n run is one BCD field;
            /// for example x_pos_0..x_pos_2 are the three bytes int_to_bcd fills for a five-digit
            /// signed value.
            /// </summary>
            start_of_telegram = 0,
            message_type,
            status_1,
            status_2,
            tp_type,
            tp_index_0, tp_index_1,
            x_pos_0, x_pos_1, x_pos_2,
            y_pos_0, y_pos_1, y_pos_2,
            z_pos_0, z_pos_1, z_pos_2,
            heading_0, heading_1,
            roll_0, roll_1, roll_2,
            pitch_0, pitch_1, pitch_2,
            h_ell_drn_0, h_ell_drn_1,
            h_ell_maj_0, h_ell_maj_1,
            h_ell_min_0, h_ell_min_1,
            checksum,
            end_of_telegram
        };

        /// <summary>
        /// The HPR sequence telegram offsets
        /// </summary>
        enum HPR418BCD_SequenceTelegramOffsets
        {
            /// <summary>
            /// Byte offsets of the sequence (type 3) telegram: a BCD count in byte 2, then thirteen
            /// two-byte index slots, of which the builders fill at most ten.
            /// </summary>
            start_of_telegram = 0,
            message_type,
            n_tps_in_seq,
            tp_1_0, tp_1_1,
            tp_2_0, tp_2_1,
            tp_3_0, tp_3_1,
            tp_4_0, tp_4_1,
            tp_5_0, tp_5_1,
            tp_6_0, tp_6_1,
            tp_7_0, tp_7_1,
            tp_8_0, tp_8_1,
            tp_9_0, tp_9_1,
            tp_10_0, tp_10_1,
            tp_11_0, tp_11_1,
            tp_12_0, tp_12_1,
            tp_13_0, tp_13_1,
            spare, 
            checksum,
            end_of_telegram
        };

        /// <summary>
        /// Memory image of the ship telegram. Every field is a byte, so with sequential layout the
        /// struct is exactly 32 bytes with no padding. The pointer checksum loop and
        /// ConvertStructToByteArray depend on that. int_to_bcd writes a multi-byte field by
        /// starting at its _0 member and running on over the members that follow.
        /// </summary>
        private struct struct418BCD_ShipTelegram
        {
            public byte start_of_telegram;      //#0
            public byte message_type;           //#1
            public byte status_1;               //#2
            public byte status_2;               //#3
            public byte position_type;          //#4
            public byte tp_array;               //#5
            public byte x_pos_0, x_pos_1, x_pos_2, x_pos_3, x_pos_4;//#6,7,8,9,10
            public byte y_pos_0, y_pos_1, y_pos_2, y_pos_3, y_pos_4;//#11,12,13,14,15
            public byte z_pos_0, z_pos_1, z_pos_2;//#16,17,18
            public byte heading_0, heading_1;   //#19,20
            public byte spare_0, spare_1, spare_2;//#21,22,23
            public byte h_ell_drn_0, h_ell_drn_1;//#24,25
            public byte h_ell_maj_0, h_ell_maj_1;//#26,27
            public byte h_ell_min_0, h_ell_min_1;//#28,29
            public byte checksum;               //#30
            public byte end_of_telegram;      //#31
        }

        /// <summary>
        /// Memory image of the transponder telegram: 32 one-byte fields in wire order.
        /// BuildSSBLTelegram fills it through pointers to the _0 member of each field.
        /// </summary>
        private struct struct418BCD_TransponderTelegram
        {
            public byte start_of_telegram;      //#0
            public byte message_type;           //#1
            public byte status_1;               //#2
            public byte status_2;               //#3
            public byte tp_type;                //#4
            public byte tp_index_0, tp_index_1;    //#5,6
            public byte x_pos_0, x_pos_1, x_pos_2; //#7,8,9
            public byte y_pos_0, y_pos_1, y_pos_2; //#10,11,12
            public byte z_pos_0, z_pos_1, z_pos_2; //#13,14,15
            public byte heading_0, heading_1;   //#16,17
            public byte roll_0, roll_1, roll_2;    //#18,19,20
            public byte pitch_0, pitch_1, pitch_2; //#21,22,23
            public byte h_ell_drn_0, h_ell_drn_1;  //#24,25
            public byte h_ell_maj_0, h_ell_maj_1;  //#26,27
            public byte h_ell_min_0, h_ell_min_1;  //#28,29
            public byte checksum;               //#30
            public byte end_of_telegram;      //#31
        }

        /// <summary>
        /// Memory image of the sequence telegram. BuildSequenceString walks the tp_n pairs with a
        /// short pointer, so each pair must stay adjacent and in this order.
        /// </summary>
        private struct struct418BCD_SequenceTelegram
        {
            public byte start_of_telegram;      //#0
            public byte message_type;           //#1
            public byte n_tps_in_seq;           //#2
            public byte tp_1_0, tp_1_1;         //#3, 4
            public byte tp_2_0, tp_2_1;         //#5, 6
            public byte tp_3_0, tp_3_1;         //#7, 8
            public byte tp_4_0, tp_4_1;         //#9, 10
            public byte tp_5_0, tp_5_1;         //#11, 12
            public byte tp_6_0, tp_6_1;         //#13, 14
            public byte tp_7_0, tp_7_1;         //#15, 16
            public byte tp_8_0, tp_8_1;         //#17, 18
            public byte tp_9_0, tp_9_1;         //#19, 20
            public byte tp_10_0, tp_10_1;       //#21, 22
            public byte tp_11_0, tp_11_1;       //#23, 24
            public byte tp_12_0, tp_12_1;       //#25, 26
            public byte tp_13_0, tp_13_1;       //#27, 28
            public byte spare; //#29             
            public byte checksum;               //#30
            public byte end_of_telegram;        //#31
        }

        /// <summary>
        /// Starts true, so INS-sourced positions get the ship telegram unless the setting read in
        /// the constructor enables the INS telegram. BuildReportString and both sequence builders
        /// consult it.
        /// </summary>
        private bool m_bDisableHAIN = true;

        public Report_418BCD(Device device,
            DeviceUID DeviceUID,
            ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // No minimum gap is enforced between telegrams, and the binary output is logged as
            // hexadecimal.
            m_ReportProperties.MinTelegramSpacingMilliseconds = 0;
            m_bLogDataInHexadecimal = true;
            // If the serializer can't be opened, m_bDisableHAIN keeps its default of true.
            // Boolean.Parse throws if the stored text is missing or is not True or False, so the
            // setting has to be present whenever the serializer opens.
            ApplicationSerializer oApplicationSerializer = ApplicationSerializer.Open(false);
            if (oApplicationSerializer != null)
            {
                m_bDisableHAIN = Boolean.Parse(oApplicationSerializer.GetSettingsData("DeviceManager", "Disable418BCDHAIN"));
            }
            HasIndexProperty = true;
        }

        public override Boolean SupportsMultipleOutputs
        {
            get { return false; }
        }

        /// <summary>
        /// Offers the indices a tracked item may be given, by reference frame. Every frame gets -1,
        /// which both sequence builders skip because they list only indices of 0 or more. Vehicles
        /// also get 0. Vehicles other than surface vessels also get 1–16 and 17–20. Beacons get 1–3
        /// and 101–199. Any other frame gets only -1. Vehicle indices fit the two-digit index of
        /// the ship telegram, and beacon indices fit the four-digit index of the transponder
        /// telegram.
        /// </summary>
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            var availableIndices = new List<int>();

            // Always Support index -1 being in use TP index in sequence string
            availableIndices.Add(-1);

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // Support index 0 for non beacon positions (surface reference)
                availableIndices.Add(0);

                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    // Support index 1-16 NB we allow ROVs to have other than 1
                    // Index 0 vehicle position is the surface reference for an subsea position source
                    for (Int32 i = 1; i <= 16; i++)
                    {
                        availableIndices.Add(i);
                    }

                    //Also support DP-Ref and WayPoint reference INS index
                    availableIndices.Add(17);
                    availableIndices.Add(18);
                    availableIndices.Add(19);
                    availableIndices.Add(20);
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // Support index 1-3 for beacon positions
                availableIndices.Add(1);
                availableIndices.Add(2);
                availableIndices.Add(3);
                // Adds beacon indices 101 to 199; the loop stops before 200.
                for (Int32 i = 101; i < 200; ++i)
                {
                    availableIndices.Add(i);
                }
            }

            return availableIndices;
        }

        /// <summary>
        /// Returns the frame types that may be chosen for an output of the given frame. Every
        /// vehicle gets beacons and both way-point frames. Vehicles other than surface vessels, and
        /// beacons, also get every vehicle frame type, plus vehicle reference points when
        /// m_bAllowReportWrtReferencePoint is set. Beacons get no beacon or way-point entries, and
        /// frames that are neither vehicles nor beacons get an empty list.
        /// </summary>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> availableFrameOfReferenceTypes = new List<Type>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                //Beacons may request an INS output (as in an INS is sending to a beacon)
                availableFrameOfReferenceTypes.Add(typeof(BeaconDeviceUID));

                ////all vehicles may request INS reports for WayPoints and dynamic positioning
                availableFrameOfReferenceTypes.Add(typeof(DPRefWayPointReferenceFrameUID));
                availableFrameOfReferenceTypes.Add(typeof(WayPointReferenceFrameUID));

                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    //non-surface vehicles may request an INS report for any vehicle
                    availableFrameOfReferenceTypes.Add(typeof(ShipReferenceFrameUID));
                    availableFrameOfReferenceTypes.Add(typeof(RigReferenceFrameUID));
                    availableFrameOfReferenceTypes.Add(typeof(ROVReferenceFrameUID));
                    availableFrameOfReferenceTypes.Add(typeof(StructureReferenceFrameUID));
                    availableFrameOfReferenceTypes.Add(typeof(AUVReferenceFrameUID));
                    availableFrameOfReferenceTypes.Add(typeof(TowfishReferenceFrameUID));
                    availableFrameOfReferenceTypes.Add(typeof(USVReferenceFrameUID));

                    //non-surface vehicles may request an INS report for a vehicle reference point (they may have more than one)
                    if (m_bAllowReportWrtReferencePoint)
                    {
                        availableFrameOfReferenceTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                    }
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                //pingers may request an INS report for a vehicle
                availableFrameOfReferenceTypes.Add(typeof(ShipReferenceFrameUID));
                availableFrameOfReferenceTypes.Add(typeof(RigReferenceFrameUID));
                availableFrameOfReferenceTypes.Add(typeof(ROVReferenceFrameUID));
                availableFrameOfReferenceTypes.Add(typeof(StructureReferenceFrameUID));
                availableFrameOfReferenceTypes.Add(typeof(AUVReferenceFrameUID));
                availableFrameOfReferenceTypes.Add(typeof(TowfishReferenceFrameUID));
                availableFrameOfReferenceTypes.Add(typeof(USVReferenceFrameUID));

                //pingers may request an INS report for a vehcile reference point (they may have more than one)
                if (m_bAllowReportWrtReferencePoint)
                {
                    availableFrameOfReferenceTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }

            return availableFrameOfReferenceTypes;
        }

        /// <summary>
        /// Vehicles are offered only NEU and beacons only Surface; any other frame gets an empty
        /// list.
        /// </summary>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            var availableOrientations = new List<ReportOrientation>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                availableOrientations.Add(ReportOrientation.NorthUp);
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                availableOrientations.Add(ReportOrientation.BowUp);
            }

            return availableOrientations;
        }

        /// <summary>
        /// The same three sources apply to every frame. INS is the source that can move a vehicle
        /// onto the INS telegram, and it removes the extra 7.07 division from the ellipse in every
        /// builder.
        /// </summary>
        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportSource> { ReportSource.Acoustic, ReportSource.Manual, ReportSource.INS };
        }

        /// <summary>
        /// The mobility status chosen from this list drives byte 3 bit 5 of the transponder
        /// telegram.
        /// </summary>
        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor) 
        {
            return new List<ReportMobilityStatus> { ReportMobilityStatus.ForceMobile, ReportMobilityStatus.Aground, ReportMobilityStatus.ForceFixed };
        }

        /// <summary>
        /// Only Tracked items are listed by BuildSequenceString; Silent ones are left out.
        /// </summary>
        public override List<ReportTrackingStatus> GetAvailableTrackingStatuses(ReferenceFrameUID refFrameToOutputFor) 
        {
            return new List<ReportTrackingStatus> { ReportTrackingStatus.NotTracked, ReportTrackingStatus.Tracked };
        }

        #region Build Report Strings

        /// <summary>
        /// Chooses the telegram from the position and the configured source. Non-beacon positions
        /// become a type 4 INS telegram when their source is INS and m_bDisableHAIN is false, and a
        /// type 2 ship telegram otherwise. Beacon positions always become a type 1 transponder
        /// telegram. The position is passed by ref but this method does not change it.
        /// </summary>
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {
            byte[] reportString = null;

            //figure out which type of telegram to build
            if (oPosition.IsNotBeaconPosition)
            {
                // The source is looked up in the report properties for this vehicle, not read from
                // the position.
                ReportSource reportSource = m_ReportProperties.GetSource(oPosition.VehicleUID);

                //unless otherwise directed, build an INS telegram for positions from an INS
                if ((reportSource == ReportSource.INS) && !m_bDisableHAIN)
                {
                    reportString = BuildHAINTelegram(oPosition);
                }
                else
                {
                    reportString = BuildLBLTelegram(oPosition);
                }
            }
            else
            {
                reportString = BuildSSBLTelegram(oPosition);
            }

            return reportString;
        }

        /// <summary>
        /// Builds one position with both the struct-based and the array-based ship builders, so the
        /// two byte arrays can be compared.
        /// </summary>
        public void CompareLBLReports(out byte[] report1, out byte[] report2, ReportPosition oPosition)
        {
            report1 = BuildLBLTelegram(oPosition);
            report2 = BuildLBLTelegram_Net(oPosition);
        }

        /// <summary>
        /// Builds one position with both the struct-based and the array-based transponder builders,
        /// so the two byte arrays can be compared.
        /// </summary>
        public void CompareSSBLReports(out byte[] report1, out byte[] report2, ReportPosition oPosition)
        {
            report1 = BuildSSBLTelegram(oPosition);
            report2 = BuildSSBLTelegram_Net(oPosition);
        }

        /// <summary>
        /// Build a single SSBL transponder report string
        /// </summary>
        private unsafe byte[] BuildSSBLTelegram(ReportPosition oPosition)
        {
            // Position, depth, heading, roll and pitch are sent with one decimal place: each is
            // multiplied by 10 and rounded, so an X of -12.34 becomes -123. Heading goes through
            // NormalizeHeading first, and a heading of 359.9 becomes 3599 in its four digits.
            int x = (int)Round(oPosition.X * 10.0);
            int y = (int)Round(oPosition.Y * 10.0);
            int z = (int)Round(oPosition.Depth * 10.0);
            double heading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading);
            int iHeading = (int)Round(heading * 10.0);

            // Roll and pitch use five digits plus a sign nibble, so a roll of -2.5 becomes -25 and
            // is encoded as D0 00 25.
            int iRoll = (int)Round(oPosition.ArbitrarySurfaceVehicleRoll * 10.0);
            int iPitch = (int)Round(oPosition.ArbitrarySurfaceVehiclePitch * 10.0);

            // Sign flips requested in the report settings are applied after scaling and before
            // encoding.
            if (InvertRoll) { iRoll *= -1; }
            if (InvertPitch) { iPitch *= -1; }

            int iSemiMinorAxis = 0; //not supported, do not change
            int semiMajorAxis, semiMinorAxis;
            // The ellipse direction is always 0 and both axes get the same value, so the ellipse
            // sent is a circle. For an INS source an axis is |SD/√2| × 10; for any other source it
            // is also divided by 7.07. Example: an SD of 1.414 from INS gives 10, and an SD of
            // 14.14 from USBL gives about 1.414 × 10, rounded to 14.
            if(m_ReportProperties.GetSource(oPosition.VehicleUID) == ReportSource.INS) //Position source INS
            {
                semiMajorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0))) * 10.0);
                semiMinorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0))) * 10.0);
            } else   // Position source USBL
            {
                semiMajorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) / 7.07) * 10.0);
                semiMinorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) / 7.07) * 10.0);
            }
            // An axis that rounds to 0 is sent as 1, and one above 9999 is clamped to 9999, so the
            // four-digit ellipse fields never overflow. Abs above keeps them from going negative.
            if (semiMajorAxis == 0) semiMajorAxis = 1;
            if (semiMinorAxis == 0) semiMinorAxis = 1;
            if (semiMajorAxis > BCD_LIMIT) semiMajorAxis = BCD_LIMIT;
            if (semiMinorAxis > BCD_LIMIT) semiMinorAxis = BCD_LIMIT;

            // A new struct is all zero bytes. int_to_bcd relies on this, because it never touches
            // the leading bytes of a field whose value runs out of digits. The checksum loop
            // relies on it too, because the checksum must start at 0.
            struct418BCD_TransponderTelegram oTelegram = new struct418BCD_TransponderTelegram();

            int output = 0;
            oTelegram.start_of_telegram = START_OF_418BCD_TELEGRAM;
            oTelegram.message_type = 1;

            // Byte 3 bit 5 comes from the configured mobility status. Aground sets it, Stationary
            // clears the whole byte, and Mobile or any other value follows the position's IsMobile
            // flag. The switch runs before any other byte 3 flag is set, because the Stationary
            // and not-mobile branches assign 0 to the whole byte.
            switch (GetReportMobilityStatus(oPosition.VehicleUID))
            {
                case ReportMobilityStatus.Aground:
                    oTelegram.status_2 |= BIT5; //kludge, indicate that the vessel is "In Port"
                    break;

                case ReportMobilityStatus.ForceFixed:
                    oTelegram.status_2 = 0; //kludge, indicate that the vessel is "Out of Port" (i.e. wet)
                    break;

                case ReportMobilityStatus.ForceMobile:
                default:
                    if (oPosition.IsMobile) //determined by device, can be mobile
                    {
                        oTelegram.status_2 |= BIT5;
                    }
                    else
                    {
                        oTelegram.status_2 = 0;
                    }
                    break;
            }

            //set byte 2 status flags
            if (oPosition.HeadingOK)
            {
                // Byte 2 bit 0 is set only when the position reports a valid heading.
                oTelegram.status_1 |= (0x01 << 0);
            }

            //note that byte 2 may be changed later (bit 6  - whether positions have expired)
            oTelegram.status_2 |= (0 << 2);
            // Byte 3 bit 4 marks simulated output.
            if (IsSimulating())
            {
                oTelegram.status_2 |= (0x01 << 4);
            }

            //dual telegram for a dual head?
            if (IsDualRedundantSlave())
            {
                //set bit 5 of Byte 2 to flag that this is the dual telegram for a dual head
                oTelegram.status_1 |= (BIT5);
                // Byte 3 bit 7 is also set for the slave.
                oTelegram.status_2 |= (BIT7);
            }

            // For an LFJ beacon with MRAMS enabled and valid LFJ data, the type byte becomes 3,
            // and the LFJ difference roll and pitch replace vehicle roll and pitch further down.
            // The same three-part test is repeated there, so both tests must change together.
            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon && oPosition.LFJDataValid)
            {
                oTelegram.tp_type = 3;    // Fish pressure telegram - Pressure field intercepted for displaying Mttre d' values
                oTelegram.status_1 |= (1 << 3); // First use of Status 1 Bit 3 - flag to indicate LFJ Axis Correction alpha is should be expected but may not be even if the flag is set.
            }
            else
            {
                oTelegram.tp_type = 0;    // LBL surface vehicle tranpondar POSITION telegram
            }


            // The index takes four digits in two bytes, so a beacon index of 105 is written as
            // 0x01 0x05.
            int index = GetIndex(oPosition.VehicleUID);

            //set the remaining byte values
            output += int_to_bcd(index, &oTelegram.tp_index_0, 4);  //okay
            // x, y and z each take five digits plus a sign nibble in three bytes, so -123 becomes
            // D0 01 23. A magnitude above 99999 overflows: the field is filled with 0x99 and the
            // returned 1 is added to output.
            output += int_to_bcd(x, &oTelegram.x_pos_0, 5);		//okay
            output += int_to_bcd(y, &oTelegram.y_pos_0, 5);		//okay
            output += int_to_bcd(z, &oTelegram.z_pos_0, 5);		//okay
            output += int_to_bcd(iHeading, &oTelegram.heading_0, 4);//okay

            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon && oPosition.LFJDataValid)
            {
                int pd_roll = (int)Round(oPosition.LFJ_BOPDiffRoll * 10.0);
                int pd_pitch = (int)Round(oPosition.LFJ_BOPDiffPitch * 10.0);

                // The LFJ values get the same one-decimal scaling and three-byte signed fields as
                // roll and pitch.
                output += int_to_bcd(pd_roll, &oTelegram.roll_0, 5);
                output += int_to_bcd(pd_pitch, &oTelegram.pitch_0, 5);
            }
            else
            {
                output += int_to_bcd(iRoll, &oTelegram.roll_0, 5);
                output += int_to_bcd(iPitch, &oTelegram.pitch_0, 5);
            }

            output += int_to_bcd(iSemiMinorAxis, &oTelegram.h_ell_drn_0, 4);      //okay
            output += int_to_bcd(semiMajorAxis, &oTelegram.h_ell_maj_0, 4);      //okay
            output += int_to_bcd(semiMinorAxis, &oTelegram.h_ell_min_0, 4);      //okay

            //update status 1
            if (output != 0)
            {
                // output counts the fields int_to_bcd reported as overflowing; one or more of them
                // sets byte 2 bit 6.
                oTelegram.status_1 |= (1 << 6); //whether vlaues have silent or unhealthy sources
            }

            //set checksum
            unsafe
            {
                // XORs bytes 0 to 29 through a byte pointer over the struct, leaving out the
                // checksum and end bytes, which are last. This must run after every other field
                // and status bit is set.
                byte* pTelegram = (byte*)&oTelegram;
                for (int i = 0; i < (sizeof(struct418BCD_TransponderTelegram) - 2); i++)
                {
                    oTelegram.checksum ^= *(pTelegram + i);
                }
            }

            // The mask drops bit 7 after the XOR. The end byte is written afterwards and lies
            // outside the range that was summed.
            oTelegram.checksum &= (CHECKSUM_MASK_418BCD);
            oTelegram.end_of_telegram = END_OF_418BCD_TELEGRAM;

            // Copies the finished struct into a 32-byte array for sending.
            return ConvertStructToByteArray(oTelegram);
        }


        /// <summary>
        /// Build a single SSBL transponder report string
        /// </summary>
        private byte[] BuildSSBLTelegram_Net(ReportPosition oPosition)
        {
            // Array-based counterpart of BuildSSBLTelegram with the same scaling, clamps and
            // flags. It writes at literal offsets: 5 for the index, 7, 10 and 13 for x, y and z,
            // 16 for heading, 18 and 21 for roll and pitch, and 24 to 28 for the ellipse.
            // CompareSSBLReports returns its output next to the struct version's.
            var x = (int)Round(oPosition.X * 10.0);
            var y = (int)Round(oPosition.Y * 10.0);
            var z = (int)Round(oPosition.Depth * 10.0);
            double heading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading);
            var iHeading = (int)Round(heading * 10.0);

            var iRoll = (int)Round(oPosition.ArbitrarySurfaceVehicleRoll * 10.0);
            var iPitch = (int)Round(oPosition.ArbitrarySurfaceVehiclePitch * 10.0);

            if (InvertRoll) { iRoll *= -1; }
            if (InvertPitch) { iPitch *= -1; }

            int iSemiMinorAxis = 0; //not supported, do not change
            int semiMajorAxis, semiMinorAxis;
            if (m_ReportProperties.GetSource(oPosition.VehicleUID) == ReportSource.INS) //Position source INS
            {
                semiMajorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0))) * 10.0);
                semiMinorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0))) * 10.0);
            }
            else   // Position source USBL
            {
                semiMajorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) / 7.07) * 10.0);
                semiMinorAxis = (int)Round(System.Math.Abs((oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) / 7.07) * 10.0);
            }
            if (semiMajorAxis == 0) semiMajorAxis = 1;
            if (semiMinorAxis == 0) semiMinorAxis = 1;
            if (semiMajorAxis > BCD_LIMIT) semiMajorAxis = BCD_LIMIT;
            if (semiMinorAxis > BCD_LIMIT) semiMinorAxis = BCD_LIMIT;

            // A new byte array is zero-filled, which int_to_bcd and the checksum both need.
            byte[] telegram = new byte[32];

            int output = 0;
            telegram[0] = START_OF_418BCD_TELEGRAM;
            telegram[1] = 1;

            //set byte 2 status flags

            //dual telegram for a dual head?
            if (IsDualRedundantSlave())
            {
                //set bit 5 of Byte 2 to flag that this is the dual telegram for a dual head
                telegram[2] |= (BIT5);
                telegram[3] |= (BIT7);
            }

            switch (GetReportMobilityStatus(oPosition.VehicleUID))
            {
                case ReportMobilityStatus.Aground:
                    telegram[3] = (BIT5); //kludge, indicate that the vessel is "In Port"
                    break;

                case ReportMobilityStatus.ForceFixed:
                    telegram[3] = 0; //kludge, indicate that the vessel is "Out of Port" (i.e. wet)
                    break;

                case ReportMobilityStatus.ForceMobile:
                default:
                    if (oPosition.IsMobile) //determined by device, can be mobile
                    {
                        telegram[3] = (BIT5);
                    }
                    else
                    {
                        telegram[3] = 0;
                    }
                    break;
            }


            if (oPosition.HeadingOK)
            {
                telegram[2] |= (0x01 << 0);
            }

            //note that byte 2 may be changed later (bit 6  - whether positions have expired)
            telegram[3] |= (0 << 2);
            if (IsSimulating())
            {
                telegram[3] |= (0x01 << 4);
            }

            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon && oPosition.LFJDataValid)
            {
                telegram[4] = 3;    // Fish pressure telegram - Pressure field intercepted for displaying Mttre d' values
                telegram[2] |=(1 << 3); // First use of Status 1 Bit 3 - flag to indicate LFJ Axis Correction alpha is should be expected but may not be even if the flag is set.
            }
            else
            {
                telegram[4] = 0;    // LBL surface vehicle tranpondar POSITION telegram
            }

            int index = GetIndex(oPosition.VehicleUID);

            //set the remaining byte values
            output += int_to_bcd(index, ref telegram, 5, 4); //okay
            output += int_to_bcd(x, ref telegram, 7, 5);		//okay
            output += int_to_bcd(y, ref telegram, 10, 5);		//okay
            output += int_to_bcd(z, ref telegram, 13, 5);		//okay
            output += int_to_bcd(iHeading, ref telegram, 16, 4);//okay

            if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon && oPosition.LFJDataValid)
            {
                var pd_roll = (int)Round(oPosition.LFJ_BOPDiffRoll * 10.0);
                var pd_pitch = (int)Round(oPosition.LFJ_BOPDiffPitch * 10.0);

                output += int_to_bcd(pd_roll, ref telegram, 18, 5);
                output += int_to_bcd(pd_pitch, ref telegram, 21, 5);
            }
            else
            {
                output += int_to_bcd(iRoll, ref telegram, 18, 5);
                output += int_to_bcd(iPitch, ref telegram, 21, 5);
            }

            output += int_to_bcd(iSemiMinorAxis, ref telegram, 24, 4);      //okay
            output += int_to_bcd(semiMajorAxis, ref telegram, 26, 4);      //okay
            output += int_to_bcd(semiMinorAxis, ref telegram, 28, 4);      //okay

            //update status 1
            if (output != 0)
            {
                telegram[2] |= (1 << 6); //whether vlaues have silent or unhealthy sources
            }

            //set checksum
            for (int i = 0; i < telegram.Length - 2; ++i)
                telegram[30] ^= telegram[i];

            // Byte 30 receives the XOR of bytes 0–29, masked to seven bits, and then the end byte
            // is written.
            telegram[30] &= (CHECKSUM_MASK_418BCD);
            telegram[31] = END_OF_418BCD_TELEGRAM;

            return telegram;
        }


        /// <summary>
        /// Build a single LBL ship report string
        /// </summary>
        private unsafe byte[] BuildLBLTelegram(ReportPosition oPosition)
        {
            // Ship telegram (type 2) for non-beacon positions. Unlike the transponder telegram, X
            // and Y are multiplied by 100 and given nine digits plus a sign nibble in five bytes
            // each. Depth keeps one decimal place in five digits.
            var shipTelegram = new struct418BCD_ShipTelegram();

            //Id message
            shipTelegram.start_of_telegram = START_OF_418BCD_TELEGRAM;

            //This is always an Ship telegram
            shipTelegram.message_type = 2; //Ship POSITION telegram

            //encode the data
            var x = (int)Round(oPosition.X * 100.0); // transpondar northing cm (can be -ve)
            var y = (int)Round(oPosition.Y * 100.0); // transpondar easting cm (can be -ve)
            var z = (int)Round(oPosition.Depth * 10.0); // transpondar depth dm
            double dHeading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading);
            var heading = (int)Round(dHeading * 10.0); // heading degrees * 10

            // The update rate is multiplied by 100 and clamped to 9999 to fit its four digits, so
            // a rate of 1.5 becomes 150.
            var rate = (int)Round(GetUpdateRate(oPosition.VehicleUID) * 100.0); //update rate in 1/10 seconds
            if (rate > BCD_LIMIT)
            {
                rate = BCD_LIMIT;
            }
            // The ellipse direction is fixed at 0. The axes use the same INS or 7.07 scaling and
            // the same 1–9999 clamp as the transponder telegram.
            var iHellDrn = 0;
            int iHellMaj, iHellMin;

            if (m_ReportProperties.GetSource(oPosition.VehicleUID) == ReportSource.INS) //Position source INS
            {
                iHellMaj = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) * 10.0);
                iHellMin = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) * 10.0);
            }
            else   // Position source USBL
            {
                iHellMaj = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0) / 7.07) * 10.0);
                iHellMin = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0) / 7.07) * 10.0);
            }
            if (iHellMaj == 0) iHellMaj = 1;
            if (iHellMin == 0) iHellMin = 1;
            if (iHellMaj > BCD_LIMIT) iHellMaj = BCD_LIMIT;
            if (iHellMin > BCD_LIMIT) iHellMin = BCD_LIMIT;

            //set byte 2 status flags
            bool bIsGPSInUse = (oPosition.IsGpsInUse && m_bReportsInvalidIfGpsEnabled);

            // The heading-valid bit is withheld when the position has GPS in use and
            // m_bReportsInvalidIfGpsEnabled is set.
            if (oPosition.HeadingOK && !bIsGPSInUse)
            {
                shipTelegram.status_1 |= (0x01 << 0);
            }

            //spare for the moment
            shipTelegram.status_2 = 0;

            //dual telegram for a dual head?
            if (IsDualRedundantSlave())
            {
                //set bit 5 of Byte 2 to flag that this is the dual telegram for a dual head
                shipTelegram.status_1 |= (BIT5);
                shipTelegram.status_2 |= (BIT7);
            }

            // Byte 3 bit 6 marks a UTM position.
            if (oPosition.IsUTM)
            {
                shipTelegram.status_2 |= (1 << 6);
            }

            if (IsSimulating())
            {
                shipTelegram.status_2 |= (0x01 << 4);
            }

            int index = GetIndex(oPosition.VehicleUID);

            // Byte 5 is always 1. The index goes into byte 4 as two BCD digits, so 17 becomes
            // 0x17, and an index of 100 or more overflows to 0x99.
            shipTelegram.tp_array = 1;
            var output = int_to_bcd(index, &shipTelegram.position_type, 2);
            // Y is written into the x_pos bytes and X into the y_pos bytes. Each takes nine digits
            // and a sign nibble over five bytes: a Y of -1234.56 becomes -123456, encoded as D0 00
            // 12 34 56.
            output += int_to_bcd(y, &shipTelegram.x_pos_0, 9);
            output += int_to_bcd(x, &shipTelegram.y_pos_0, 9);
            output += int_to_bcd(z, &shipTelegram.z_pos_0, 5);
            output += int_to_bcd(heading, &shipTelegram.heading_0, 4);
            // The rate fills bytes 21 and 22, which the struct names spare_0 and spare_1; byte 23
            // stays 0.
            output += int_to_bcd(rate, &shipTelegram.spare_0, 4);
            output += int_to_bcd(iHellDrn, &shipTelegram.h_ell_drn_0, 4);
            output += int_to_bcd(iHellMaj, &shipTelegram.h_ell_maj_0, 4);
            output += int_to_bcd(iHellMin, &shipTelegram.h_ell_min_0, 4);

            //update status 1
            if (output != 0)
            {
                shipTelegram.status_1 |= (1 << 6);	//whether vlaues have silent or unhealthy sources
            }

            //update checksum
            unsafe
            {
                // The checksum is the XOR of bytes 0–29 of the struct image, as in the transponder
                // telegram.
                byte* pTelegram = (byte*)&shipTelegram;
                for (var i = 0; i < (sizeof(struct418BCD_ShipTelegram) - 2); i++)
                {
                    shipTelegram.checksum ^= *(pTelegram + i);
                }
            }

            //mask checksum
            shipTelegram.checksum &= CHECKSUM_MASK_418BCD;

            //update end of message
            shipTelegram.end_of_telegram = END_OF_418BCD_TELEGRAM;

            return ConvertStructToByteArray(shipTelegram);
        }

        /// <summary>
        /// Build a single LBL ship report string
        /// </summary>
        private byte[] BuildLBLTelegram_Net(ReportPosition oPosition)
        {
            // Array-based counterpart of BuildLBLTelegram with the same scaling, clamps and flags.
            // Its fields go to offsets 4 (index), 6 and 11 (Y, then X), 16 (depth), 19 (heading),
            // 21 (rate) and 24–28 (ellipse), matching HPR418BCD_ShipTelegramOffsets.
            var telegram = new byte[32];

            //Id message
            telegram[0] = START_OF_418BCD_TELEGRAM;

            //This is always an Ship telegram
            telegram[1] = 2; //Ship POSITION telegram

            //encode the data
            var x = (int)Round(oPosition.X * 100.0); // transpondar northing cm (can be -ve)
            var y = (int)Round(oPosition.Y * 100.0); // transpondar easting cm (can be -ve)
            var z = (int)Round(oPosition.Depth * 10.0); // transpondar depth dm
            double dHeading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading);
            var heading = (int)Round(dHeading * 10.0); // heading degrees * 10

            var rate = (int)Round(GetUpdateRate(oPosition.VehicleUID) * 100.0); //update rate in 1/10 seconds
            if (rate > BCD_LIMIT)
            {
                rate = BCD_LIMIT;
            }
            var iHellDrn = 0;
            int iHellMaj, iHellMin;

            if (m_ReportProperties.GetSource(oPosition.VehicleUID) == ReportSource.INS) //Position source INS
            {
                iHellMaj = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) * 10.0);
                iHellMin = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) * 10.0);
            }
            else   // Position source USBL
            {
                iHellMaj = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0) / 7.07) * 10.0);
                iHellMin = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0) / 7.07) * 10.0);
            }
            if (iHellMaj == 0) iHellMaj = 1;
            if (iHellMin == 0) iHellMin = 1;
            if (iHellMaj > BCD_LIMIT) iHellMaj = BCD_LIMIT;
            if (iHellMin > BCD_LIMIT) iHellMin = BCD_LIMIT;

            //set byte 2 status flags
            bool bIsGPSInUse = (oPosition.IsGpsInUse && m_bReportsInvalidIfGpsEnabled);

            if (oPosition.HeadingOK && !bIsGPSInUse)
            {
                telegram[2] |= (0x01 << 0);
            }

            //spare for the moment
            telegram[3] = 0;

            //dual telegram for a dual head?
            if (IsDualRedundantSlave())
            {
                //set bit 5 of Byte 2 to flag that this is the dual telegram for a dual head
                telegram[2] |= (BIT5);
                telegram[3] |= (BIT7);
            }

            if (oPosition.IsUTM)
            {
                telegram[3] |= (1 << 6);
            }

            if (IsSimulating())
            {
                telegram[3] |= (0x01 << 4);
            }

            int index = GetIndex(oPosition.VehicleUID);

            telegram[5] = 1; //tp_array = 1;

            //set the remaining byte values
            var output = int_to_bcd(index, ref telegram, 4, 2); //okay
            output += int_to_bcd(y, ref telegram, 6, 9);
            output += int_to_bcd(x, ref telegram, 11, 9);
            output += int_to_bcd(z, ref telegram, 16, 5);
            output += int_to_bcd(heading, ref telegram, 19, 4);
            output += int_to_bcd(rate, ref telegram, 21, 4);
            output += int_to_bcd(iHellDrn, ref telegram, 24, 4);
            output += int_to_bcd(iHellMaj, ref telegram, 26, 4);
            output += int_to_bcd(iHellMin, ref telegram, 28, 4);

            //update status 1
            if (output != 0)
            {
                telegram[2] |= (1 << 6);	//whether vlaues have silent or unhealthy sources
            }

            // Byte 30 receives the XOR of bytes 0–29; it is then masked and the end byte is
            // written.
            for (int i = 0; i < telegram.Length - 2; ++i)
                telegram[30] ^= telegram[i];

            telegram[30] &= (CHECKSUM_MASK_418BCD);
            telegram[31] = END_OF_418BCD_TELEGRAM;

            return telegram;
        }

        /// <summary>
        /// Build a single HAIN ship report string
        /// </summary>
        private byte[] BuildHAINTelegram(ReportPosition oPosition)
        {
            // INS telegram (type 4), used for INS-sourced non-beacon positions when the INS
            // telegram is enabled. It shares the ship telegram's offsets for index, position,
            // depth, heading and ellipse. Byte 5 stays 0, no update rate is encoded, and bytes
            // 22–23 carry the fixed value 300.
            byte[] telegram = new byte[32];

            telegram[0] = START_OF_418BCD_TELEGRAM;

            //This is always an Ship telegram
            telegram[1] = 4; //HydroNav INS POSITION telegram

            //encode the data
            var x = (int)Round(oPosition.X * 100.0); // transpondar northing cm (can be -ve)
            var y = (int)Round(oPosition.Y * 100.0); // transpondar easting cm (can be -ve)
            var z = (int)Round(oPosition.Depth * 10.0); // transpondar depth dm
            double dHeading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading);
            var heading = (int)Round(dHeading * 10.0); // heading degrees * 10
            var rate = (int)Round(GetUpdateRate(oPosition.VehicleUID) * 100.0); //update rate in 1/10 seconds
            var iHellDrn = 0;
            int iHellMaj, iHellMin;

            if (m_ReportProperties.GetSource(oPosition.VehicleUID) == ReportSource.INS) //Position source INS
            {
                iHellMaj = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) * 10.0);
                iHellMin = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0)) * 10.0);
            }
            else   // Position source USBL
            {
                iHellMaj = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0) / 7.07) * 10.0);
                iHellMin = (int)Round(System.Math.Abs(oPosition.HorizontalPositionSD / System.Math.Sqrt(2.0) / 7.07) * 10.0);
            }
            if (iHellMaj == 0) iHellMaj = 1;
            if (iHellMin == 0) iHellMin = 1;
            if (iHellMaj > BCD_LIMIT) iHellMaj = BCD_LIMIT;
            if (iHellMin > BCD_LIMIT) iHellMin = BCD_LIMIT;

            //set byte 2 status flags
            if (oPosition.HeadingOK)
            {
                telegram[2] |= (0x01 << 0);
            }

            /* New (2016) requirely to drive Nav Quality Assessment of HAIN Telegram. Use key element of INS observation */
            IINSLatLongObs smp = oPosition.GetLatLongObs() as IINSLatLongObs;
            // Byte 2 bit 7 is set unless the position's observation is an IINSLatLongObs whose
            // integrity is BadRejected. Any other observation, or none, counts as valid.
            bool bIsValid = true;
            if (null != smp) // Physical observation, not layered/multiplexed in some manner
            {
                if (ObservationIntegrity.BadRejected == smp.Integrity) bIsValid = false;
            }
            if (bIsValid)
            {
                telegram[2] |= (BIT7);
            }

            //spare for the moment
            telegram[3] = 0;

            //dual telegram for a dual head?
            if (IsDualRedundantSlave())
            {
                // A dual-redundant slave sets only byte 3 bit 7 here; byte 2 bit 5 is left clear,
                // unlike in the ship telegram.
                telegram[3] |= (BIT7);
            }

            if (oPosition.IsUTM)
            {
                telegram[3] |= (1 << 6);
            }

            if (IsSimulating())
            {
                telegram[3] |= (0x01 << 4);
            }

            // Index, Y, X, depth and heading use the same offsets and digit counts as
            // BuildLBLTelegram_Net.
            int index = GetIndex(oPosition.VehicleUID);
            //set the remaining byte values
            var output = int_to_bcd(index, ref telegram, 4, 2); //okay
            output += int_to_bcd(y, ref telegram, 6, 9);
            output += int_to_bcd(x, ref telegram, 11, 9);
            output += int_to_bcd(z, ref telegram, 16, 5);
            output += int_to_bcd(heading, ref telegram, 19, 4);

            ushort GNSSOriginID = 300; // INS based LL
            // 300 is encoded as 0x03 0x00 in bytes 22 and 23.
            output += int_to_bcd(GNSSOriginID, ref telegram, 22, 4);
            output += int_to_bcd(iHellDrn, ref telegram, 24, 4);
            output += int_to_bcd(iHellMaj, ref telegram, 26, 4);
            output += int_to_bcd(iHellMin, ref telegram, 28, 4);

            //update status 1
            if (output != 0)
            {
                telegram[2] |= (1 << 6);	//whether vlaues have silent or unhealthy sources
            }

            for (int i = 0; i < telegram.Length - 2; ++i)
                telegram[30] ^= telegram[i];

            telegram[30] &= (CHECKSUM_MASK_418BCD);
            telegram[31] = END_OF_418BCD_TELEGRAM;

            return telegram;
        }

        /// <summary>
        /// Builds the type 3 telegram listing up to ten indices of tracked items. Items with a
        /// negative index, or not Tracked, are skipped. Vehicle frames are listed as index + 300,
        /// except INS-sourced vehicles while the INS telegram is enabled, which are left out.
        /// Beacon indices are listed unchanged. Byte 2 holds the count as two BCD digits.
        /// </summary>
        protected override byte[] BuildSequenceString()
        {
            //  Construct sequence telegram from available index positions
            struct418BCD_SequenceTelegram oTelegram = new struct418BCD_SequenceTelegram();

            // i counts the entries written; after the loop it becomes the count in byte 2.
            int i = 0;
            unsafe
            {
                oTelegram.start_of_telegram = START_OF_418BCD_TELEGRAM;
                oTelegram.message_type = 3;

                // A short pointer, so each ++p steps two bytes to the next tp_n pair; int_to_bcd
                // then writes through it as bytes.
                short* p = (short*)&oTelegram.tp_1_0;

                // The item properties are read under the read lock of m_ReportPropertiesLock for
                // the whole walk.
                using (m_ReportPropertiesLock.EnterRead())
                {
                    foreach (ReportTrackableItemProperties oProperties in m_ReportProperties.GetAllReportTrackableItemProperties())
                    {
                        if (oProperties.Index >= 0 && oProperties.TrackingStatus == ReportTrackingStatus.Tracked)
                        {
                            int index = oProperties.Index;
                            if (oProperties.TrackableItemUID is VehicleReferenceFrameUID)
                            {
                                if (oProperties.Source == ReportSource.INS && !m_bDisableHAIN)
                                    continue; // Telegram 4 (HAIN) uses Telegram 2 (LBL) object inddex number format.

                                // Example: a ship with index 1 is listed as 301 and written as
                                // 0x03 0x01.
                                index += 300; // Telegram 7 uses LL index 300 + ship index number in sequence.
                            }

                            int_to_bcd(index, (byte*)p, 4);
                            ++p;
                            ++i;

                            // Stops after ten entries, so slots 11–13 and the spare byte stay 0.
                            if (i >= 10)
                                break;
                        }
                    }
                }

                // The count is written after the loop. With no entries, int_to_bcd writes nothing
                // and byte 2 stays 0; the checksum is then 0xDF ^ 0x03 = 0xDC, masked to 0x5C.
                int_to_bcd(i, &oTelegram.n_tps_in_seq, 2);

                // calc checksum and end of telegram
                byte* pTelegram = (byte*)&oTelegram;
                for (int j = 0; j < (sizeof(struct418BCD_SequenceTelegram) - 2); j++)
                {
                    oTelegram.checksum ^= *(pTelegram + j);
                }
            }

            oTelegram.checksum &= (CHECKSUM_MASK_418BCD);
            oTelegram.end_of_telegram = END_OF_418BCD_TELEGRAM;

            return ConvertStructToByteArray(oTelegram);

        }

        /// <summary>
        /// Array-based version of the sequence telegram. Slots start at offset 3 and advance two
        /// bytes each. It filters on Index alone, not on TrackingStatus, so items that are not
        /// Tracked but have an index of 0 or more are listed too.
        /// </summary>
        protected byte[] BuildSequenceString_Net()
        {
            byte[] telegram = new byte[32];

            //  Construct sequence telegram from available index positions
            int i = 0;
            telegram[0] = START_OF_418BCD_TELEGRAM;
            telegram[1] = 3;

            int p = 3;

            using (m_ReportPropertiesLock.EnterRead())
            {
                foreach (ReportTrackableItemProperties oProperties in m_ReportProperties.GetAllReportTrackableItemProperties())
                {
                    if (oProperties.Index >= 0)
                    {
                        int index = oProperties.Index;
                        if (oProperties.TrackableItemUID is VehicleReferenceFrameUID)
                        {
                            if (oProperties.Source == ReportSource.INS && !m_bDisableHAIN)
                                continue; // Telegram 4 (HAIN) uses Telegram 2 (LBL) object indexing.

                            index += 300; // Telegram 7 uses LL index 300 + ship index number in sequence.
                        }

                        int_to_bcd(index, ref telegram, p, 4);
                        // Moves to the next two-byte slot; after ten entries the last slot written
                        // is at offsets 21–22.
                        p += 2;
                        ++i;

                        if (i >= 10)
                            break;
                    }
                }
            }

            // Byte 2 holds the count as two BCD digits.
            int_to_bcd(i, ref telegram, 2, 2);

            for (int j = 0; j < telegram.Length - 2; ++j)
                telegram[30] ^= telegram[j];

            telegram[30] &= (CHECKSUM_MASK_418BCD);
            telegram[31] = END_OF_418BCD_TELEGRAM;

            return telegram;
        }
        #endregion Build Report Strings


        /// <summary>
        /// Convert an integer to a BCD string with sign bit sequence
        /// where length is the number of characters permitted in the
        /// output string, including all hex digits and the sign bit character
        /// </summary>
        private unsafe int int_to_bcd(int value, byte* bcd_buffer, int length)
        {
            // Writes value as packed BCD, two digits per byte, most significant first, filling
            // from the field's last nibble backward. An odd length gives length digits after a
            // sign nibble, in (length+1)/2 bytes; an even length gives length digits with no sign,
            // in length/2 bytes. Returns 1 if the value has more digits than fit, else 0. Bytes it
            // doesn't reach are left as they were, so the buffer must start zeroed.
            int i;	        /* Pointer value */
            int temp_value = 0;	/* Temporary place to keep the value when value gets changed */
            byte temp_char;	/* Last value to be extracted for placement in output */
            byte nibble = 0;	/* True if the location being represented by i is a low nibble */
            int even_length;    /* 1 if the length is even */

            // even_length is 1 when length is odd. In that case the original value is kept in
            // temp_value for the sign and value is made positive. When length is even, it is
            // reduced by one so that nibble indices run from length-1 down to 0.
            even_length = length & 1;
            if (even_length != 0)
            {
                temp_value = value;
                if (value < 0)
                {
                    value = -value;
                }
            }
            else
            {
                length--;
            }

            /* Calculate the BCD  */
            for (i = length; (i >= even_length) && (value != 0); i--)
            {
                // i counts nibble positions downward, i >> 1 picks the byte, and nibble alternates
                // between the two halves. The first digit written into a byte is assigned to its
                // low nibble, clearing any old high nibble, and the next digit is ORed into the
                // high nibble. For odd lengths the loop stops at i = 1, leaving the high nibble of
                // byte 0 free for the sign. Example: 1234 with length 4 gives 0x12 0x34.
                nibble ^= 1;
                int j = i >> 1;
                temp_char = (byte)(value % 10);
                value /= 10;
                if (nibble != 0)
                {
                    bcd_buffer[j] = temp_char;
                }
                else
                {
                    bcd_buffer[j] |= (byte)(temp_char << 4);
                }
            }

            /* Check for overflow */
            if (value != 0)
            {
                /* There are some more digits of precision than the  buffer will hold
                    so return an error*/
                i = length >> 1;
                // On overflow every byte of the field, from 0 to length >> 1, is set to 0x99. For
                // a negative odd-length value the high nibble of byte 0 is then replaced with D,
                // so -123456 in five digits becomes D9 99 99.
                while (i >= 0)
                {
                    bcd_buffer[i] = 0x99;
                    i--;
                }

                /* Set the sign nibble */
                if ((even_length != 0) && (temp_value < 0))
                {
                    *bcd_buffer &= 0xf;
                    *bcd_buffer |= 0xD0;
                }
                /* Return an error */
                return (1);
            }

            /* If its a -ve value then set the 4 digits
                in front of the sign bit */
            if ((even_length != 0) && (temp_value < 0))
            {
                *bcd_buffer |= 0xD0;
            }
            // A negative odd-length value gets D in the high nibble of byte 0, which the loop left
            // free, so -25 in five digits becomes D0 00 25.
            return (0);
        }

        /// <summary>
        /// Convert an integer to a BCD string with sign bit sequence
        /// where length is the number of characters permitted in the
        /// output string, including all hex digits and the sign bit character
        /// </summary>
        private Int32 int_to_bcd(Int32 value, ref byte[] bcd_buffer, Int32 offset, Int32 length)
        {
            // Same algorithm as the pointer overload, writing to bcd_buffer[offset + j]; ref does
            // not change which array receives the bytes. offset plus the field's byte count must
            // stay within the array, or indexing throws.
            Int32 i;	        /* Pointer value */
            Int32 temp_value = 0;	/* Temporary place to keep the value when value gets changed */
            byte temp_char;	/* Last value to be extracted for placement in output */
            byte nibble = 0;	/* True if the location being represented by i is a low nibble */
            byte even_length;    /* 1 if the length is even */

            even_length = (byte)(length & 1);
            if (even_length != 0)
            {
                temp_value = value;
                if (value < 0)
                {
                    value = -value;
                }
            }
            else
            {
                length--;
            }

            /* Calculate the BCD  */
            for (i = length; (i >= even_length) && (value != 0); i--)
            {
                nibble ^= 1;
                int j = i >> 1;
                temp_char = (byte)(value % 10);
                value /= 10;
                if (nibble != 0)
                {
                    bcd_buffer[offset + j] = temp_char;
                }
                else
                {
                    bcd_buffer[offset + j] |= (byte)(temp_char << 4);
                }
            }

            /* Check for overflow */
            if (value != 0)
            {
                /* There are some more digits of precision than the  buffer will hold
                    so return an error*/
                i = length >> 1;
                while (i >= 0)
                {
                    bcd_buffer[offset + i] = 0x99;
                    i--;
                }

                /* Set the sign nibble */
                if ((even_length != 0) && (temp_value < 0))
                {
                    bcd_buffer[offset] &= 0xf;
                    bcd_buffer[offset] |= 0xD0;
                }
                /* Return an error */
                return (1);
            }

            /* If its a -ve value then set the 4 digits
                in front of the sign bit */
            if ((even_length != 0) && (temp_value < 0))
            {
                bcd_buffer[offset] |= 0xD0;
            }
            return (0);
        }

        /// <summary>
        /// Return the string version of HPR 418BCD
        /// </summary>
        public override string ToString()
        {
            return "418BCD";
        }

        /// <summary>
        /// Copies the struct's 32 bytes out in memory order. The struct is passed by value, so the
        /// pointer reads the local copy and the caller's struct is not changed. Marshal.SizeOf
        /// equals the in-memory size here because every field is a byte.
        /// </summary>
        private unsafe byte[] ConvertStructToByteArray(struct418BCD_ShipTelegram oTelegram)
        {
            byte[] telegram = new byte[Marshal.SizeOf(oTelegram)];

            byte* pTelegram = (byte*)&oTelegram;
            for (int i = 0; i < telegram.Length; i++)
            {
                telegram[i] = *pTelegram;
                pTelegram++;
            }

            return telegram;
        }

        /// <summary>
        /// Same byte-by-byte copy for the sequence telegram.
        /// </summary>
        private unsafe byte[] ConvertStructToByteArray(struct418BCD_SequenceTelegram oTelegram)
        {
            byte[] telegram = new byte[Marshal.SizeOf(oTelegram)];

            byte* pTelegram = (byte*)&oTelegram;
            for (int i = 0; i < telegram.Length; i++)
            {
                telegram[i] = *pTelegram;
                pTelegram++;
            }

            return telegram;
        }

        /// <summary>
        /// Same byte-by-byte copy for the transponder telegram.
        /// </summary>
        private unsafe byte[] ConvertStructToByteArray(struct418BCD_TransponderTelegram oTelegram)
        {
            byte[] telegram = new byte[Marshal.SizeOf(oTelegram)];

            byte* pTelegram = (byte*)&oTelegram;
            for (int i = 0; i < telegram.Length; i++)
            {
                telegram[i] = *pTelegram;
                pTelegram++;
            }

            return telegram;
        }
    }

}

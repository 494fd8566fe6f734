/*
 * Encodes one position at a time into a binary telegram. BuildReportString reserves a 200-byte
 * scratch buffer and has FormatShipMessage or FormatTpdrMessage write the data block after a
 * five-byte gap. Add_Header_And_Footer then fills that gap and appends a checksum and end byte,
 * and the buffer is trimmed to its real length. Vessel and beacon positions get different data
 * layouts and a different destination byte in the header. Every field goes through the format_*
 * helpers, each in a pointer form that returns the bytes written and an array form that advances a
 * shared offset; the two families lay fields out in the same order. The Get* overrides tell the
 * report framework which indices, frames, orientations, sources and mobility settings may be
 * chosen for a given output frame.
 */
using System;
using System.Collections.Generic;
using System.Text;


using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Time;


namespace Ixmebex.Reports
{
	/// <summary>
	/// The "Kongsberg HIPAP Mux read Format". The mnemonic is HPR418D.
	/// <para>This is a custom format that represents an upgraded version of the Kongsberg 418D telegram format. </para>
	/// <para>Telegram Mnemonic: HPR418D</para>
	/// </summary>
	[Serializable]
	public class REPORT_HPR418D : PositionReportBase
	{
		#region Private Fields
		/// <summary>
		/// The header is a start byte, a two-byte data length, a destination byte and a message
		/// type byte; the footer is a two-byte checksum and an end byte. These sizes fix where the
		/// data block starts and how long the final array is.
		/// </summary>
		protected const int HEADER_LENGTH = 5;
		protected const int FOOTER_LENGTH = 3;

		/// <summary>
		/// When the device is simulating, this is written as the first ship data byte in place of
		/// TD1_TCVR1.
		/// </summary>
		protected const int TP_ARRAY_TEST = 255;

		protected const int TD1_TCVR1 = 1;
		protected const int DIAGNOSTIC_NO_ERRORS = 0;
		protected const int REPLY_STATUS_GOOD = 0x00;

        /// <summary>
        /// Both bad-status values are 0x10, so ship and beacon telegrams mark a bad position with
        /// the same byte.
        /// </summary>
        protected const int REPLY_STATUS_BAD_TPDR = 0x10;
		protected const int REPLY_STATUS_BAD_SHIP = 0x10;
		
		protected const int POS_DATA_FORM_LUBBER = 0;
		protected const int POS_DATA_FORM_NORTH = 1;

        protected const int TD_BEAM_WIDE = 0;
        protected const int TD_TYPE_WIDE = 0;
        protected const int TD_NUM_1ON1 = 1;
        protected const int NO_SYNCH = 0;

        /// <summary>
        /// Type-of-position byte. TP_TYPE_DIFF_INC_TPDR is used only when the MRAMS, LFJ beacon and
        /// valid LFJ data conditions all hold, and then the telegram also carries two extra floats.
        /// </summary>
        protected const int TP_TYPE_TPDR = 0x00;
        protected const int TP_TYPE_DIFF_INC_TPDR = 0x03;


		/// <summary>
		/// Counts ship telegrams built. Both FormatShipMessage variants increment it once per call,
		/// and as a ushort it wraps from 65535 to 0.
		/// </summary>
		protected ushort m_nShipSequenceNumber;
		
		#endregion

		/// <summary>
		/// Hex logging and the 40 ms minimum spacing are assigned after base construction, so every
		/// instance gets these values whatever the base set.
		/// </summary>
		public REPORT_HPR418D(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
			: base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			// Effectively hard-wiring this, just in case. 
			m_bLogDataInHexadecimal = true;

			// Enforced change for hipap mux backward compatibility.
			m_ReportProperties.MinTelegramSpacingMilliseconds = 40;
			HasIndexProperty = true;
		}

		/// <summary>SupportsMultipleOutputs</summary>
		public override bool SupportsMultipleOutputs { get { return false; } }

		/// <summary>GetAvailableIndices</summary>
		public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
		{
			// -1 is offered for every frame. Vehicle frames add 0, and vehicles that are not
			// surface vessels also add 1 to 20. Beacon frames add 101 to 199, and any other frame
			// gets only -1. For example, a surface vessel yields [-1, 0], while any other vehicle
			// frame yields 22 entries.
			List<int> oAvailableIndices = new List<int>();
			oAvailableIndices.Add(-1);
			// Its covers all devices, and we filter by frame type via GetAvailableFrameOfReferenceTypes

			if (refFrameToOutputFor is VehicleReferenceFrameUID)
			{
				oAvailableIndices.Add(0);

				// Not ship since the ship reports itself all the time
				if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
				{
					for (int Index = 1; Index <= 16; ++Index)
					{
						oAvailableIndices.Add(Index);
					}
					// 1 nav sys per beacon
					oAvailableIndices.Add(17);
					oAvailableIndices.Add(18);
					oAvailableIndices.Add(19);
					oAvailableIndices.Add(20);
				}
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
				// Both bounds are inclusive, giving 99 beacon indices.
				for (int Index = 101;
					Index <= 199; Index++)
				{  
					oAvailableIndices.Add(Index);
				}
			}
			return oAvailableIndices;
		}

		/// <summary>GetAvailableFrameOfReferenceTypes</summary>
		public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
		{
			// Vehicle frames may report against world, beacon, DP waypoint and waypoint frames.
			// Non-surface vehicles and beacons may also report against the other vehicle types,
			// and the reference-point frame is added only when m_bAllowReportWrtReferencePoint is
			// set. Frame kinds matching neither branch get an empty list.
			List<Type> oAvailableFrameOfReferenceTypes = new List<Type>();

			if (refFrameToOutputFor is VehicleReferenceFrameUID)
			{
				// Not Anchor can produce World outputs all beacon positions
				oAvailableFrameOfReferenceTypes.Add(typeof(WorldReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(BeaconDeviceUID));		  // Reporting Beacon, frame meant that we don't need to create one
				oAvailableFrameOfReferenceTypes.Add(typeof(DPRefWayPointReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(WayPointReferenceFrameUID));

				// Not Ship because the ship reports itself all the time
				if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
				{
					oAvailableFrameOfReferenceTypes.Add(typeof(ShipReferenceFrameUID));
					oAvailableFrameOfReferenceTypes.Add(typeof(RigReferenceFrameUID));
					oAvailableFrameOfReferenceTypes.Add(typeof(ROVReferenceFrameUID));
					oAvailableFrameOfReferenceTypes.Add(typeof(StructureReferenceFrameUID));
					oAvailableFrameOfReferenceTypes.Add(typeof(AUVReferenceFrameUID));
					oAvailableFrameOfReferenceTypes.Add(typeof(TowfishReferenceFrameUID));
					oAvailableFrameOfReferenceTypes.Add(typeof(USVReferenceFrameUID));
					if (m_bAllowReportWrtReferencePoint)
						oAvailableFrameOfReferenceTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
				}
			}
			else if (refFrameToOutputFor is BeaconDeviceUID)
			{
				oAvailableFrameOfReferenceTypes.Add(typeof(ShipReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(RigReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(ROVReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(StructureReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(AUVReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(TowfishReferenceFrameUID));
				oAvailableFrameOfReferenceTypes.Add(typeof(USVReferenceFrameUID));
				if (m_bAllowReportWrtReferencePoint)
					oAvailableFrameOfReferenceTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
			}
			return oAvailableFrameOfReferenceTypes;
		}

		/// <summary>GetAvailableOrientations</summary>
		public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
		{
			// Vehicles are offered only ship orientation and beacons both north and ship; any
			// other frame gets an empty list.
			List<ReportOrientation> oAvailableOrientations = new List<ReportOrientation>();

			if (refFrameToOutputFor is VehicleReferenceFrameUID)
			{
				oAvailableOrientations.Add(ReportOrientation.BowUp);
			}
			else if (refFrameToOutputFor is BeaconDeviceUID)
			{
				oAvailableOrientations.Add(ReportOrientation.NorthUp);
				oAvailableOrientations.Add(ReportOrientation.BowUp);
			}
			return oAvailableOrientations;
		}

		/// <summary>GetAvailableSources</summary>
		public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
		{
			// The same three sources are offered whatever frame is passed.
			return new List<ReportSource>() { ReportSource.Kalman, ReportSource.LeastSquares, ReportSource.INS};
		}

		/// <summary>GetAvailableMobilityStatuses</summary>
		public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
		{
			// The frame is ignored. Choosing Undefined makes FormatTpdrMessage fall back on
			// oPosition.IsMobile for the dynamics byte.
			return new List<ReportMobilityStatus>() { ReportMobilityStatus.UseCurrentBeaconMobility, ReportMobilityStatus.ForceMobile, ReportMobilityStatus.ForceFixed};
		}

		#region Encoding

		/// <summary>
		/// Build the report string based on the information in the position.
		/// </summary>
		/// <param name="oPosition"></param>
		/// <returns></returns>
		protected override unsafe byte[] BuildReportString(ref ReportPosition oPosition)
		{
			// With the base AddShipTime and AddShipPosition, ship data is 45 bytes and beacon data
			// is 58 or 66, so whole telegrams are 53, 66 or 74 bytes, well inside this buffer.
			const int MAX_TELEGRAM_SIZE = 200;

			byte[] aTgrm = new byte[MAX_TELEGRAM_SIZE];
			// Totals
			// Header(5) + even though there is encoding for the lengths - just in case, I'm using 200 for now
			int nByteCount = 0;
			int data_bytes = 0;


			// fixed pins aTgrm so the garbage collector cannot move it while raw pointers are in
			// use. Starting at index HEADER_LENGTH makes the formatter's first byte land right
			// after the header space.
			fixed (byte* pStart = &aTgrm[HEADER_LENGTH])
			{
				// Only positions flagged IsNotBeaconPosition take the ship layout; everything else
				// takes the beacon layout.
				if (oPosition.IsNotBeaconPosition)
					data_bytes = FormatShipMessage(pStart, oPosition);
				else
					data_bytes = FormatTpdrMessage(pStart, oPosition);
			}

			// Were the message data one byte longer, the header length would be two bytes.
			// But we've prepared for that
			nByteCount = data_bytes + HEADER_LENGTH + FOOTER_LENGTH;

			// The header comes after the data because its length field needs data_bytes and the
			// checksum written with it sums the header and data bytes together.
			fixed (byte* pStart = &aTgrm[0])
			{
				Add_Header_And_Footer(pStart, data_bytes, oPosition.IsNotBeaconPosition);
			}

			// Copies out only the bytes actually written; for example, 45 data bytes give 45 + 5 +
			// 3 = 53.
			byte[] aFinalTgrm = new byte[nByteCount];
			Array.ConstrainedCopy(aTgrm, 0, aFinalTgrm, 0, nByteCount);

			return aFinalTgrm;
		}

		/// <summary>
		/// Managed counterpart of BuildReportString. It uses array offsets instead of pointers, so
		/// it needs no fixed blocks, and it writes fields in the same order.
		/// </summary>
		protected byte[] BuildReportString_Net(ref ReportPosition oPosition)
		{
			const int MAX_TELEGRAM_SIZE = 200;

			byte[] aTgrm = new byte[MAX_TELEGRAM_SIZE];
			// Totals
			// Header(5) + even though there is encoding for the lengths - just in case, I'm using 200 for now
			int nByteCount = 0;
			int data_bytes = 0;

			// The formatter starts writing at offset HEADER_LENGTH and returns the count of data
			// bytes written, not the end offset.
			if (oPosition.IsNotBeaconPosition)
				data_bytes = FormatShipMessage(ref aTgrm, HEADER_LENGTH, oPosition);
			else
				data_bytes = FormatTpdrMessage(ref aTgrm, HEADER_LENGTH, oPosition);

			// Were the message data one byte longer, the header length would be two bytes.
			// But we've prepared for that
			nByteCount = data_bytes + HEADER_LENGTH + FOOTER_LENGTH;

			Add_Header_And_Footer(ref aTgrm, data_bytes, oPosition.IsNotBeaconPosition);


			byte[] aFinalTgrm = new byte[nByteCount];
			Array.ConstrainedCopy(aTgrm, 0, aFinalTgrm, 0, nByteCount);

			return aFinalTgrm;
		}


		/// <summary>
		/// Writes nothing and returns 0, so the base ship telegram has no time field. A subclass
		/// may override this method and its array twin to insert one ahead of the array byte.
		/// </summary>
		protected virtual unsafe int AddShipTime(byte* pDataStart, ReportPosition oPosition)
		{
			return (0);
		}
		// The unsafe code is here to conform with the Lodestar methodology
		protected virtual void AddShipTime(ref byte[] pDataStart, ref int offset, ReportPosition oPosition)
		{

		}

		/// <summary>
		/// Writes X then Y as 4-byte floats, 8 bytes in all. The double-to-float cast keeps about
		/// seven significant digits.
		/// </summary>
		protected virtual unsafe int AddShipPosition(byte* pDataStart, ReportPosition oPosition)
		{
			byte* pDataPosn = pDataStart;

			pDataPosn += format_float((float)oPosition.X, pDataPosn);
			pDataPosn += format_float((float)oPosition.Y, pDataPosn);

			return (int)(pDataPosn - pDataStart);
		}

		protected virtual void AddShipPosition(ref byte[] pTgrm, ref int offset, ReportPosition oPosition)
        {
            format_float((float)oPosition.X, ref pTgrm, ref offset);
            format_float((float)oPosition.Y, ref pTgrm, ref offset);
        }

		/// <summary>
		/// Ship layout in order: time (if any), array byte, a constant 1, X and Y, depth, velocity
		/// written as 0, the x, y and z deviations, index, status, heading, roll, pitch and two
		/// reserved bytes. The pointer distance moved is returned and becomes the data length.
		/// </summary>
		protected virtual unsafe int FormatShipMessage(byte* pDataStart, ReportPosition oPosition)
		{
			byte* pDataPosn = pDataStart;

			pDataPosn += AddShipTime(pDataPosn, oPosition);
			m_nShipSequenceNumber++;

			if (this.IsSimulating())
				pDataPosn += format_byte(TP_ARRAY_TEST, pDataPosn);             // Test message
			else
				pDataPosn += format_byte(TD1_TCVR1, pDataPosn);

			pDataPosn += format_byte((byte)1, pDataPosn);

			pDataPosn += AddShipPosition(pDataPosn, oPosition);

			// Depth
			pDataPosn += format_float((float)oPosition.Depth, pDataPosn);

			// Velocity
			pDataPosn += format_float(0, pDataPosn);

			// Kongsberg expects to send a x-sd, i.e. in HIPAP the values are squared before bring sent to
			// the external devices, however Ixmebex External devices expect that the values have already been
			// squared => thus the sd's need to be sent.

			// Horizontal positional uncertainty - on x&y axis
			pDataPosn += format_float((float)(oPosition.HorizontalPositionSD / Math.Sqrt(2.0)), pDataPosn);
			// Dividing by √2 splits the horizontal deviation into equal x and y parts whose
			// root-sum-square equals the original; for example, 1.414 becomes 1.0 on each axis.
			pDataPosn += format_float((float)(oPosition.HorizontalPositionSD / Math.Sqrt(2.0)), pDataPosn);
			pDataPosn += format_float((float)oPosition.VerticalPositionSD, pDataPosn);

			// Index of Transponder Determining Position
			int Index = GetIndex(oPosition.VehicleUID);
			// The (byte) cast keeps only the low 8 bits of the index.
			pDataPosn += format_byte((byte)Index, pDataPosn);

			// PositionStatus
			bool InvalidDueToGPS = (oPosition.IsGpsInUse) && (m_bReportsInvalidIfGpsEnabled);
			// Status is good only when the heading is OK and GPS does not invalidate it. GPS in
			// use counts against the position only while m_bReportsInvalidIfGpsEnabled is set.
			if (oPosition.HeadingOK && !InvalidDueToGPS)
				pDataPosn += format_byte(REPLY_STATUS_GOOD, pDataPosn);
			else
				pDataPosn += format_byte(REPLY_STATUS_BAD_SHIP, pDataPosn);

			// Heading
			float headingToInvert = NormalizeHeading((float)oPosition.ArbitrarySurfaceVehicleHeading);
			// The heading passes through NormalizeHeading before encoding. Roll and pitch are
			// negated when InvertRoll or InvertPitch is set; for example, a roll of 2.5 with
			// InvertRoll goes out as -2.5.
			pDataPosn += format_float(headingToInvert, pDataPosn);

			// Roll & Pitch
			if (InvertRoll)
				pDataPosn += format_float((float)-(oPosition.ArbitrarySurfaceVehicleRoll), pDataPosn);
			else
				pDataPosn += format_float((float)(oPosition.ArbitrarySurfaceVehicleRoll), pDataPosn);

			if (InvertPitch)
				pDataPosn += format_float((float)-(oPosition.ArbitrarySurfaceVehiclePitch), pDataPosn);
			else
				pDataPosn += format_float((float)(oPosition.ArbitrarySurfaceVehiclePitch), pDataPosn);


			// Reserved
			pDataPosn += format_short(0, pDataPosn);

			return (int)(pDataPosn - pDataStart);
		}

		/// <summary>
		/// Array-offset twin of the pointer FormatShipMessage. It returns offset minus start, which
		/// is the number of data bytes written.
		/// </summary>
		protected virtual int FormatShipMessage(ref byte[] pTgrm, int start, ReportPosition oPosition)
		{
			int offset = start;

			AddShipTime(ref pTgrm, ref offset, oPosition);
			// Incremented here too, so whichever variant builds the telegram advances the counter
			// exactly once.
			m_nShipSequenceNumber++;

			if (this.IsSimulating())
				format_byte(TP_ARRAY_TEST, ref pTgrm, ref offset);             // Test message
			else
				format_byte(TD1_TCVR1, ref pTgrm, ref offset);

			format_byte((byte)1, ref pTgrm, ref offset);

			AddShipPosition(ref pTgrm, ref offset, oPosition);

			// Depth
			format_float((float)oPosition.Depth, ref pTgrm, ref offset);

			// Velocity
			format_float(0, ref pTgrm, ref offset);

			// Kongsberg expects to send a x-sd, i.e. in HIPAP the values are squared before bring sent to
			// the external devices, however Ixmebex External devices expect that the values have already been
			// squared => thus the sd's need to be sent.

			// Horizontal positional uncertainty - on x&y axis
			format_float((float)(oPosition.HorizontalPositionSD / Math.Sqrt(2.0)), ref pTgrm, ref offset);
			format_float((float)(oPosition.HorizontalPositionSD / Math.Sqrt(2.0)), ref pTgrm, ref offset);
			format_float((float)oPosition.VerticalPositionSD, ref pTgrm, ref offset);

			// Index of Transponder Determining Position
			int Index = GetIndex(oPosition.VehicleUID);
			format_byte((byte)Index, ref pTgrm, ref offset);

			// Position Status
			bool InvalidDueToGPS = (oPosition.IsGpsInUse) && (m_bReportsInvalidIfGpsEnabled);
			if (oPosition.HeadingOK && !InvalidDueToGPS)
				format_byte(REPLY_STATUS_GOOD, ref pTgrm, ref offset);
			else
				format_byte(REPLY_STATUS_BAD_SHIP, ref pTgrm, ref offset);

			// Heading
			float headingToInvert = NormalizeHeading((float)oPosition.ArbitrarySurfaceVehicleHeading);
			format_float(headingToInvert, ref pTgrm, ref offset);

			// Roll & Pitch
			if (InvertRoll)
				format_float((float)-(oPosition.ArbitrarySurfaceVehicleRoll), ref pTgrm, ref offset);
			else
				format_float((float)(oPosition.ArbitrarySurfaceVehicleRoll), ref pTgrm, ref offset);

			if (InvertPitch)
				format_float((float)-(oPosition.ArbitrarySurfaceVehiclePitch), ref pTgrm, ref offset);
			else
				format_float((float)(oPosition.ArbitrarySurfaceVehiclePitch), ref pTgrm, ref offset);


			// Reserved
			format_short(0, ref pTgrm, ref offset);

			return (offset - start);
		}

		/// <summary>
		/// Beacon layout: a 2-byte index, diagnostics, data identifier, position type, dynamics,
		/// data form and status, followed by X, Y and Depth written twice, slant range, heading,
		/// roll, pitch, 6 fixed bytes and the horizontal deviation. The differential case adds two
		/// LFJ difference angles. The base size is 58 bytes, or 66 when bMRAMSEnabled.
		/// </summary>
		private unsafe int FormatTpdrMessage(byte* pTelegram, ReportPosition oPosition)
		{
			byte* pPosn = pTelegram;

			// This single value decides both the type-of-position byte and the two trailing
			// floats, which keeps the declared type and the data length consistent.
			bool bMRAMSEnabled = (oPosition.MRAMSEnabled)&&(oPosition.IsLFJBeacon)&&(oPosition.LFJDataValid);

			// Send task ID ...in its place
			int Index = GetIndex(oPosition.VehicleUID);
			// The index goes out as a 2-byte short, so 101 to 199 fit without truncation. The
			// diagnostics byte after it is 1 while simulating and 0 otherwise.
			pPosn += format_short((ushort)Index, pPosn);

			// Diagnostics
			if (IsSimulating())
				pPosn += format_byte((byte)1, pPosn);
			else
				pPosn += format_byte(REPLY_STATUS_GOOD, pPosn);



			// Telegram Data Identifier
			pPosn += format_byte((byte)(TD_BEAM_WIDE | TD_TYPE_WIDE), pPosn);

			// Type of Position -- 4 GANG is translated to diff.inc.
			if(bMRAMSEnabled)
				pPosn += format_byte(TP_TYPE_DIFF_INC_TPDR, pPosn);
			else
				pPosn += format_byte(TP_TYPE_TPDR, pPosn);


			// Object & Transponder Dynamics
			Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus mobility = GetReportMobilityStatus(oPosition.VehicleUID);
			// Stationary writes 0 and Mobile writes 1. Undefined defers to oPosition.IsMobile and
			// writes 1 only when it is true.
			switch (mobility)
			{
				case Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.ForceFixed:
					pPosn += format_byte((byte)0, pPosn);
					break;
				case Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.ForceMobile:
					pPosn += format_byte((byte)0x01, pPosn);
					break;
				case Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.UseCurrentBeaconMobility:
					if (!oPosition.IsMobile)
						pPosn += format_byte((byte)0, pPosn);
					else
						pPosn += format_byte((byte)0x01, pPosn);
					break;
			}

			// Position Data Form
			if (oPosition.Orientation == Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.NorthUp)
				pPosn += format_byte(POS_DATA_FORM_NORTH, pPosn);
			else
				pPosn += format_byte(POS_DATA_FORM_LUBBER, pPosn);


			// Position Status
			if (oPosition.HeadingOK)
				pPosn += format_byte(REPLY_STATUS_GOOD, pPosn);
			else
				pPosn += format_byte(REPLY_STATUS_BAD_TPDR, pPosn);


			// Kongsberg expects to send a x-sd, i.e. in HIPAP the values are squared before bring sent to
			// the external devices, however Ixmebex External devices expect that the values have already been
			// squared => thus the sd's need to be sent.

			// Relative positions - x, y, z
			pPosn += format_float((float)oPosition.X, pPosn);
			// X, Y and Depth are each written twice, 24 bytes in all.
			pPosn += format_float((float)oPosition.Y, pPosn);
			pPosn += format_float((float)oPosition.Depth, pPosn);
			pPosn += format_float((float)oPosition.X, pPosn);
			pPosn += format_float((float)oPosition.Y, pPosn);
			pPosn += format_float((float)oPosition.Depth, pPosn);


			// Slant Range
			double SlantRange = Math.Sqrt(oPosition.X * oPosition.X + oPosition.Y * oPosition.Y + oPosition.Depth * oPosition.Depth);

			// The slant range is the straight-line length of the three components; for example,
			// X=3, Y=4, Depth=12 gives 13.
			pPosn += format_float((float)SlantRange, pPosn);

			// Heading
			float headingToInvert = NormalizeHeading((float)oPosition.ArbitrarySurfaceVehicleHeading);
			pPosn += format_float(headingToInvert, pPosn);
			
			// Roll & Pitch
			if(InvertRoll)
				pPosn += format_float((float)(-(oPosition.ArbitrarySurfaceVehicleRoll)), pPosn);
			else
				pPosn += format_float((float)(oPosition.ArbitrarySurfaceVehicleRoll), pPosn);
			
			if (InvertPitch)
				pPosn += format_float((float)(-(oPosition.ArbitrarySurfaceVehiclePitch)), pPosn);
			else
				pPosn += format_float((float)(oPosition.ArbitrarySurfaceVehiclePitch), pPosn);


			// Reserved and spares
			pPosn += format_byte((byte)0, pPosn);
			pPosn += format_byte((byte)0, pPosn);
			// Two zero bytes, a short holding 1 and a zero short make 6 fixed bytes.
			pPosn += format_short((ushort)1, pPosn);
			// Spare
			pPosn += format_short((ushort)0, pPosn);

			// XSD param -  only difinc need this extra
			pPosn += format_float((float)oPosition.HorizontalPositionSD, pPosn);
			// These 8 bytes appear only in the differential case, so the data length, and with it
			// the header length field, differs by 8 between the two cases.
			if (bMRAMSEnabled)
			{
				pPosn += format_float((float)oPosition.LFJ_BOPDiffRoll, pPosn);
				pPosn += format_float((float)oPosition.LFJ_BOPDiffPitch, pPosn);
			}

			
			return (int)(pPosn - pTelegram);
		}

		/// <summary>
		/// Array-offset twin of the pointer FormatTpdrMessage, with the same field order and sizes.
		/// </summary>
		private int FormatTpdrMessage(ref byte[] pTgrm, int start, ReportPosition oPosition)
		{
			int offset = start;

			bool bMRAMSEnabled = (oPosition.MRAMSEnabled) && (oPosition.IsLFJBeacon) && (oPosition.LFJDataValid);

			// Send task ID ...in its place
			int Index = GetIndex(oPosition.VehicleUID);						
			format_short((ushort)Index, ref pTgrm, ref offset);

			// Diagnostics
			if (IsSimulating())
				format_byte((byte)1, ref pTgrm, ref offset);
			else
				format_byte(REPLY_STATUS_GOOD, ref pTgrm, ref offset);



			// Telegram Data Identifier
			format_byte((byte)(TD_BEAM_WIDE | TD_TYPE_WIDE), ref pTgrm, ref offset);

			// Type of Position -- 4 GANG is Diff.Inc.
			if (bMRAMSEnabled)
                format_byte(TP_TYPE_DIFF_INC_TPDR, ref pTgrm, ref offset);
			else
                format_byte(TP_TYPE_TPDR, ref pTgrm, ref offset);


			// Object & Transponder Dynamics
			Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus mobility = GetReportMobilityStatus(oPosition.VehicleUID);
			switch (mobility)
			{
				case Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.ForceFixed:
					format_byte((byte)0, ref pTgrm, ref offset);
					break;
				case Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.ForceMobile:
					format_byte((byte)0x01, ref pTgrm, ref offset);
					break;
				case Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.UseCurrentBeaconMobility:
					if (!oPosition.IsMobile)
						format_byte((byte)0, ref pTgrm, ref offset);
					else
						format_byte((byte)0x01, ref pTgrm, ref offset);
					break;
			}

			// Position Data Form
			if (oPosition.Orientation == Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.NorthUp)
				format_byte(POS_DATA_FORM_NORTH, ref pTgrm, ref offset);
			else
				format_byte(POS_DATA_FORM_LUBBER, ref pTgrm, ref offset);


			// Position Status
			if (oPosition.HeadingOK)
				format_byte(REPLY_STATUS_GOOD, ref pTgrm, ref offset);
			else
				format_byte(REPLY_STATUS_BAD_TPDR, ref pTgrm, ref offset);


			// Kongsberg expects to send a x-sd, i.e. in HIPAP the values are squared before bring sent to
			// the external devices, however Ixmebex External devices expect that the values have already been
			// squared => thus the sd's need to be sent.

			// Relative positions - x, y, z
			format_float((float)oPosition.X, ref pTgrm, ref offset);
			format_float((float)oPosition.Y, ref pTgrm, ref offset);
			format_float((float)oPosition.Depth, ref pTgrm, ref offset);
			format_float((float)oPosition.X, ref pTgrm, ref offset);
			format_float((float)oPosition.Y, ref pTgrm, ref offset);
			format_float((float)oPosition.Depth, ref pTgrm, ref offset);


			// Slant Range
			double SlantRange = Math.Sqrt(oPosition.X * oPosition.X + oPosition.Y * oPosition.Y + oPosition.Depth * oPosition.Depth);

			format_float((float)SlantRange, ref pTgrm, ref offset);

			// Heading
			float headingToInvert = NormalizeHeading((float)oPosition.ArbitrarySurfaceVehicleHeading);
            format_float(headingToInvert, ref pTgrm, ref offset);

			// Roll & Pitch
			if (InvertRoll)
				format_float((float)(-(oPosition.ArbitrarySurfaceVehicleRoll)), ref pTgrm, ref offset);
			else
				format_float((float)(oPosition.ArbitrarySurfaceVehicleRoll), ref pTgrm, ref offset);

			if (InvertPitch)
				format_float((float)(-(oPosition.ArbitrarySurfaceVehiclePitch)), ref pTgrm, ref offset);
			else
				format_float((float)(oPosition.ArbitrarySurfaceVehiclePitch), ref pTgrm, ref offset);


			// Reserved and spares
			format_byte((byte)0, ref pTgrm, ref offset);
			format_byte((byte)0, ref pTgrm, ref offset);
			format_short((ushort)1, ref pTgrm, ref offset);
			// Spare
			format_short((ushort)0, ref pTgrm, ref offset);

			// XSD param -  only difinc need this extra
			format_float((float)oPosition.HorizontalPositionSD, ref pTgrm, ref offset);
			if (bMRAMSEnabled)
			{
				format_float((float)oPosition.LFJ_BOPDiffRoll, ref pTgrm, ref offset);
				format_float((float)oPosition.LFJ_BOPDiffPitch, ref pTgrm, ref offset);
			}


			return offset - start;
		}

		/// <summary>
		/// Adds the Kongsberg header to the data buffer.
		/// Notes that the header is always 5 bytes long in this case, although Kongsberg permit two cases.
		/// </summary>
		/// <param name="pTgrmStart"></param>
		/// <param name="nTelegramDataLength">Length of the data within the telegram</param>
		unsafe private void Add_Header_And_Footer(byte* pTgrmStart, int nTelegramDataLength, bool bIsShipPosition)
		{
			// Writes start byte 0x55, the 2-byte data length, destination 0x02 for a ship or 0x01
			// for a beacon, and type 0x30. It then jumps over the data already in place to append
			// the checksum and end byte 0xAA.
			byte* pHeaderTrlr = pTgrmStart;      // returns the number of bytes in the header

			ushort wSum = 0;                    // The total of the characters in the telegram


			// Add heading...
			pHeaderTrlr += format_byte(0x55, pHeaderTrlr);

			// The following bytes specifies the number of bytes in the message - Note Kongsberg permits the use of 2 bytes
			pHeaderTrlr += format_short((ushort)nTelegramDataLength, pHeaderTrlr);
			// Add destination address - either for Host or for transponder
			if (bIsShipPosition)
				pHeaderTrlr += format_byte(0x02, pHeaderTrlr);
			else
				pHeaderTrlr += format_byte(0x01, pHeaderTrlr);

			// Type of message - 416d/418d/419d/425d
			pHeaderTrlr += format_byte(0x30, pHeaderTrlr);

			// Skipping exactly nTelegramDataLength puts the footer right after the data; for
			// example, 45 data bytes put the checksum at bytes 50–51 and 0xAA at byte 52.
			pHeaderTrlr += nTelegramDataLength;     // Skip data...

			// Calculate sum total
			wSum = CalculateSumcheck(pTgrmStart, nTelegramDataLength + HEADER_LENGTH);
			// The checksum covers the header and the data (the first nTelegramDataLength + 5
			// bytes) but not itself or the end byte.
			pHeaderTrlr += format_short(wSum, pHeaderTrlr);

			// Add end byte
			pHeaderTrlr += format_byte(0xAA, pHeaderTrlr);
		}

		/// <summary>
		/// Array twin of the pointer version. The offset starts at 0 because the header always
		/// begins the buffer.
		/// </summary>
		private void Add_Header_And_Footer(ref byte[] pTgrm, int nTelegramDataLength, bool bIsShipPosition)
		{
			
			ushort wSum = 0;                    // The total of the characters in the telegram
			int offset = 0;

			// Add heading...
			format_byte(0x55, ref pTgrm, ref offset);

			// The following bytes specifies the number of bytes in the message - Note Kongsberg permits the use of 2 bytes
			format_short((ushort)nTelegramDataLength, ref pTgrm, ref offset);
			// Add destination address - either for Host or for transponder
			if (bIsShipPosition)
				format_byte(0x02, ref pTgrm, ref offset);
			else
				format_byte(0x01, ref pTgrm, ref offset);

			// Type of message - 416d/418d/419d/425d
			format_byte(0x30, ref pTgrm, ref offset);

			offset += nTelegramDataLength;     // Skip data...

			// Calculate sum total
			wSum = CalculateSumcheck(pTgrm, nTelegramDataLength + HEADER_LENGTH);
			format_short(wSum, ref pTgrm, ref offset);

			// Add end byte
			format_byte(0xAA, ref pTgrm, ref offset);
		}

		/// <summary>
		/// Calculate the sum of the incoming bytes as per HiPAP specifications.
		/// </summary>
		/// <param name="pStart"></param>
		/// <returns></returns>
		unsafe private ushort CalculateSumcheck(byte* pStart, int nLength)
		{
			// Adds each byte into a ushort. Unless checked arithmetic is enabled, the sum wraps
			// modulo 65536; for example, 300 bytes of 0xFF total 76500 and come out as 10964.
			int nCharCount = 0;
			ushort wSum = 0;

			for (nCharCount = 0; nCharCount < (nLength); nCharCount++)
			{
				wSum += *pStart++;
			}
			return wSum;
		}

		/// <summary>
		/// Array twin that sums from index 0, so the header must start the array.
		/// </summary>
		private ushort CalculateSumcheck(byte[] pStart, int nLength)
		{
			int nCharCount = 0;
			ushort wSum = 0;

			for (nCharCount = 0; nCharCount < (nLength); nCharCount++)
			{
				wSum += pStart[nCharCount];
			}
			return wSum;
		}

		public override string ToString()
		{
			// Returns the telegram mnemonic.
			return "HPR418D";
		}

		#endregion

		#region Format Functions

		/// <summary>
		/// Format a single byte
		/// </summary>
		/// <param name="data">	data to encode					</param>
		/// <param name="byte_ptr">		pointer too start of telegram	</param>
		/// <returns>number bytes encoded</returns>
		protected unsafe int format_byte(byte data, byte* byte_ptr)
		{
			// byte_ptr is a local copy, so its increment never reaches the caller; the returned 1
			// is what the caller adds to its own pointer.
			byte* ptr_data = &data;

			*byte_ptr++ = *ptr_data;

			return 1;
		}

		/// <summary>
		/// The array helpers write at offset and advance it by the field size, so consecutive calls
		/// lay fields end to end.
		/// </summary>
		protected void format_byte(byte data, ref byte[] byte_ptr, ref int offset)
        {
            byte_ptr[offset] = data;
            offset = offset + 1;
        }

		/// <summary>
		/// Format a short
		/// </summary>
		/// <param name="data">	data to encode					</param>
		/// <param name="byte_ptr">		pointer too start of telegram	</param>
		/// <returns>number bytes encoded</returns>
		protected unsafe int format_short(ushort data, byte* byte_ptr)
		{
			// Copies the two bytes in host memory order, which is little-endian on x86 and x64.
			// BitConverter in the array twin also uses host order, so both families produce the
			// same bytes.
			byte* ptr_data = (byte*)(&data);

			// little-endian
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;

			return 2;
		}

        protected void format_short(ushort data, ref byte[] byte_ptr, ref int offset)
        {
            // GetBytes allocates a fresh 2-byte array on each call; both bytes are copied in host
            // order.
            byte[] bites= BitConverter.GetBytes(data);
            byte_ptr[offset++] = bites[0];
            byte_ptr[offset++] = bites[1];
        }

		/// <summary>
		/// Format a float
		/// </summary>
		/// <param name="data">	data to encode					</param>
		/// <param name="byte_ptr">		pointer too start of telegram	</param>
		/// <returns>number bytes encoded</returns>
		protected unsafe int format_float(float data, byte* byte_ptr)
		{
			// Copies the four bytes of the IEEE 754 single in host memory order and returns 4.
			byte* ptr_data = (byte*)(&data);

			// little-endian
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;

			return 4;
		}

        protected void format_float(float data, ref byte[] byte_ptr, ref int offset)
        {
            byte[] bites = BitConverter.GetBytes(data);
            byte_ptr[offset++] = bites[0];
            byte_ptr[offset++] = bites[1];
            byte_ptr[offset++] = bites[2];
            byte_ptr[offset++] = bites[3];
        }

		/// <summary>
		/// Format a double
		/// </summary>
		/// <param name="data">	data to encode					</param>
		/// <param name="byte_ptr">		pointer too start of telegram	</param>
		/// <returns>number bytes encoded</returns>
		protected unsafe int format_double(double data, byte* byte_ptr)
		{
			// Copies the eight bytes of the IEEE 754 double in host memory order and returns 8.
			byte* ptr_data = (byte*)(&data);

			// little-endian
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;
			*byte_ptr++ = *ptr_data++;

			return 8;
		}

        protected void format_double(double data, ref byte[] byte_ptr, ref int offset)
        {
            byte[] bites = BitConverter.GetBytes(data);
            byte_ptr[offset++] = bites[0];
            byte_ptr[offset++] = bites[1];
            byte_ptr[offset++] = bites[2];
            byte_ptr[offset++] = bites[3];
            byte_ptr[offset++] = bites[4];
            byte_ptr[offset++] = bites[5];
            byte_ptr[offset++] = bites[6];
            byte_ptr[offset++] = bites[7];
        }
		#endregion
	}
}

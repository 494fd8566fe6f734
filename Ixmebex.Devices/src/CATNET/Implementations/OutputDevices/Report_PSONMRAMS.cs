/*
 * Formats riser tilt updates into a $PSONMRAMS sentence. Each update passed to MRAMSUpdateHandler
 * carries BOP and LFJ pitch, roll and update times. The handler writes those values, the age of
 * each reading against the current approximate time, the LFJ-minus-BOP differences, differential
 * tilt and course to steer, all to two decimals. It then appends the NMEA checksum and CR LF and
 * transmits the bytes at once. Position updates are ignored, and the data-check timer is stopped
 * at construction, so output comes only from these updates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using Ixmebex;
using Ixmebex.Time;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.Reports;
using Ixmebex.Observations;

using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;



namespace CATNET.Implementations.OutputDevices
{
	[Serializable()]
	class Report_PSONMRAMS : ReportBase
	{
		// The observable devices (BOP and LFJ) used for MRAMS calcs
		List<IDevice> m_ObservableDevices = new List<IDevice>();

		// A lock to ensure that the observable devices are not amended when 
		// another thread is counting how many of them there are.
		private LevelledReaderWriterLockSlim m_ObservableDevicesLock =
			new LevelledReaderWriterLockSlim(3.0d, "m_ObservableDevicesLock");

		public Report_PSONMRAMS(
			Device device, 
			DeviceUID DeviceUID, 
			ICommunicationDevice iCommsDevice,
			SuperDelegate PropertyUpdatedDelegate,
			SuperDelegate commandSequenceStateChangedDelegate, 
			SuperDelegate operationalStatusChangedDelegate,
			ITimeProvider itp
			): base(
				device, DeviceUID, iCommsDevice, 
				PropertyUpdatedDelegate,
				commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			// This report does not use data checking alarms.
			m_DataCheckTimer.Stop();
		}

		public override bool SupportsMultipleOutputs
		{
			get
			{
				return false;
			}
		}

		// Not used
		public override void NewUpdateHandler(ReportPosition oPosition)
		{
		}

		public override bool IsSensorReport()
		{
			return true;
		}

		public override bool RequiresMRAMSUpdates()
		{
			return true;
		}

		/// <summary>
		/// Not used by this report. [Mantis:2372]
		/// </summary>
		/// <param name="newDevices">The latest list of physical devices on the network</param>
		public override void UpdateSensorSubscriptions(List<IDevice> newDevices)
		{
			// Subscribing to sensor position updates managed by explicit subscription
		}
		
		public override void MRAMSUpdateHandler(ReportMRAMSUpdate oMRAMS)
		{
			// $PSONMRAMS,<UTC>,<BOP_Pitch>,<BOP_Roll>,<BOPage>,<LFJ_Pitch>,<LFJ_Roll>,<LFJage>,<DiffPitch>,<DiffRoll>,<DifferentialTilt>,<CourseToSteer>*<XOR>

			string strReport = String.Format("$PSONMRAMS,", new object[] { });
			string strTemp;

			// Time
			CommonTime ctNow = TimeProvider.GetApproximateCommonTime();
			strReport += NMEALibrary.GetNMEATimeString(ctNow, true, 2);
			strReport += ",";

			// BOP
			
			TimeSpan tsBOP = ctNow - oMRAMS.BOPUpdateTime;
			// Age is the current time minus the BOP update time in seconds, so a reading taken
			// 3.456 s ago is written as 3.46. A stale sensor shows as a growing age; the sentence
			// is still sent.
			strTemp = String.Format("{0},{1},{2},",
				oMRAMS.BOPPitch.ToString("F2", CultureInfo.InvariantCulture),
				oMRAMS.BOPRoll.ToString("F2", CultureInfo.InvariantCulture),
				tsBOP.TotalSeconds.ToString("F2", CultureInfo.InvariantCulture)
				);

			strReport += strTemp;

			// LFJ
			
			TimeSpan tsLFJ = ctNow - oMRAMS.LFJUpdateTime;
			strTemp = String.Format("{0},{1},{2},",
				oMRAMS.LFJPitch.ToString("F2", CultureInfo.InvariantCulture),
				oMRAMS.LFJRoll.ToString("F2", CultureInfo.InvariantCulture),
				tsLFJ.TotalSeconds.ToString("F2", CultureInfo.InvariantCulture)
				);

			strReport += strTemp;

			// Diffs

			double BOP_LFJ_DiffPitch = oMRAMS.LFJPitch - oMRAMS.BOPPitch;
			// Differences are LFJ minus BOP, so LFJ pitch 1.50 with BOP pitch 0.25 gives 1.25.
			// Swapping the operands would flip the sign the receiver sees.
			double BOP_LFJ_DiffRoll = oMRAMS.LFJRoll - oMRAMS.BOPRoll;

			// The last field has no trailing comma because the checksum suffix follows it
			// directly.
			strTemp = String.Format("{0},{1},{2},{3}",
				BOP_LFJ_DiffPitch.ToString("F2", CultureInfo.InvariantCulture),
				BOP_LFJ_DiffRoll.ToString("F2", CultureInfo.InvariantCulture),
				oMRAMS.DifferentialTilt.ToString("F2", CultureInfo.InvariantCulture),
				oMRAMS.CourseToSteer.ToString("F2", CultureInfo.InvariantCulture)
				);
			strReport += strTemp;

			// The checksum covers everything built so far, so nothing may be added to the sentence
			// body after this line.
			strReport += NMEALibrary.GetNMEAChecksumString(strReport);
			strReport += "\r\n";

			// Convert to a byte array

			byte[] outputArray = Encoding.Default.GetBytes(strReport);

			// Every call to the handler transmits exactly one sentence, with no check on the
			// values it carries.
			TransmitData(outputArray, InstrumentTime.MinValue);



		}

		public override string ToString()
		{
			return "$PSONMRAMS";
		}
	}
}

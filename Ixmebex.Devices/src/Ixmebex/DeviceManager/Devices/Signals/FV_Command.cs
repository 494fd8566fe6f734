/*
 * Queries the firmware version of the addressed transceiver and stores it in the current settings.
 * An incompatibility alarm is published from the major.minor part of the version. Success requires
 * a matching reply for this address that carries a non-empty version.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.Devices.Signals
{
	#region FV_Command

	[Serializable]
	public class FV_Command : GDT_Command, IDisposable
	{
		/// <summary>
		/// The version is four digit runs separated by any single character, then a comma and a
		/// free description up to the closing bracket. Every digit run may be empty.
		/// </summary>
		static Regex FVParser = new Regex(@"[<|{](?<Command>FV;)A(?<Address>\d*)V(?<Version>\d*.\d*.\d*.\d*),(?<Description>.*)[>|}]",
			RegexOptions.IgnoreCase
							| RegexOptions.Compiled
							| RegexOptions.Singleline
							| RegexOptions.IgnorePatternWhitespace
							| RegexOptions.CultureInvariant);

		public FV_Command(Transceiver_GDT GDTTransceiver)
			: base(GDTTransceiver)
		{
		}

		#region IDisposable Members

		void IDisposable.Dispose()
		{
		}

		#endregion

		protected override void PublishCommandInformation()
		{
			this.PublishCommandEvent(DeviceEvents.GDTCommand_FirmwareVersionRequested);
		}

		protected override string CreateCommand()
		{
			string sCommand = string.Empty;

			Transceiver_GDT GDTTransceiver = GetTransceiver();
			if (GDTTransceiver != null)
			{
				sCommand = m_DataFormatter.ByteStuff(string.Format("<FV;A{0}>", GDTTransceiver.GetCurrentSettings().Address), true);
			}

			return sCommand;
		}

		protected override bool DecodeReply(string sReply)
		{
			bool bSuccess = false;

			if (FVParser.IsMatch(sReply) == true)
			{
				Match match = FVParser.Match(sReply);
				if (match != null)
				{
					Transceiver_GDT GDTTransceiver = GetTransceiver();
					if (GDTTransceiver != null)
					{
						int nAddress = -1;
						int.TryParse(match.Groups["Address"].Value, out nAddress);

						if (GDTTransceiver.GetCurrentSettings().Address == nAddress)
						{
							string sFWVersion = match.Groups["Version"].Value;
							// An empty version is stored as Unknown, and the command then reports
							// failure.
							if (sFWVersion != string.Empty)
							{
								GDTTransceiver.GetCurrentSettings().FirmwareVersion = sFWVersion;

								// Is the firmware something that we don't support?
								string[] splitString = sFWVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
								// Versions with fewer than three dot-separated parts skip the
								// alarm but still succeed.
								if (splitString.Length > 2)
								{
									if (Convert.ToDouble(string.Format("{0}.{1}", splitString[0], splitString[1]), CultureInfo.InvariantCulture) < 8.01)
									{
										GDTTransceiver.PublishAlarm(DeviceAlarms.Transceiver_Firmware_Incompatible, DeviceAlarmState.Active);
									}
									else
									{
										GDTTransceiver.PublishAlarm(DeviceAlarms.Transceiver_Firmware_Incompatible, DeviceAlarmState.Raised);
									}
								}

								bSuccess = true;
							}
							else
							{
								GDTTransceiver.GetCurrentSettings().FirmwareVersion = string.Format("Unknown");
							}
						}
					}
				}
			}

			return bSuccess;
		}
	}

	#endregion
}

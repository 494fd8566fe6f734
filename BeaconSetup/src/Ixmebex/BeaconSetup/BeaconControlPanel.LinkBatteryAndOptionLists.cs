/*
 * Keeps a beacon setup panel in step with the device manager and fills its grid cells with
 * battery, link-quality and option data. Device events arrive in batches, and each event is queued
 * to the UI thread through Dispatcher.BeginInvoke at Render priority before it touches the grid.
 * When a beacon instance becomes ready, the panel builds that beacon's rows again. Range observations
 * turn into four coloured link-status cells with tooltips and advice. The option-list helpers read
 * the beacon's properties and its telemetry transceiver, found by UID through m_DeviceProvider.
 * Every method catches and logs its own exceptions through WindowsEvent.Log rather than throwing.
 */
namespace Ixmebex.BeaconSetup
{
	/// <summary>
	/// Interaction logic for BeaconControlPanel.xaml
	/// </summary>
	public partial class BeaconControlPanel : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Handles a batch of device-ready events. Each event is queued on its own, with sender and
		/// event passed in as the delegate's s and e, so all the work on the grid runs
		/// on the dispatcher thread.
		/// </summary>
		private void DeviceInstanceReadyHandler(object sender, System.Collections.Generic.IList<System.EventArgs> eaList)
		{
			foreach (var ea in eaList)
			{
				// This try covers only the queuing. Exceptions thrown inside the delegate happen
				// later on the dispatcher and are not caught here.
				try
				{
					Dispatcher.BeginInvoke((System.Action<object, System.EventArgs>)delegate(object s, System.EventArgs e)
					{
						// A ready beacon instance gets its rows built again, as when its grouping changes,
						// so a frame added before its device existed is shown once the device is ready.
						Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs readyArgs = e as Ixmebex.DeviceManager.Interface.DeviceInstanceReadyEventArgs;
						if (readyArgs != null && readyArgs.InstanceUID is Ixmebex.UID.BeaconDeviceUID && readyArgs.DeviceProperties is Ixmebex.DeviceManager.BeaconInterface.BeaconProperties)
						{
							Ixmebex.UID.BeaconDeviceUID beaconUID = (Ixmebex.UID.BeaconDeviceUID)readyArgs.InstanceUID;
							RemoveBeacon(beaconUID, true);
							Ixmebex.Helpers.NameIDPair category = AddBeacon(beaconUID);
							if (category != null)
							{
								ShowHide_ControlsForBeacon(beaconUID, false);
								ShowHide_TextAndTrackingCheckboxesForBeacon(beaconUID);
								SortTableAndUpdateApplyButton(new System.Collections.Generic.HashSet<Ixmebex.Helpers.NameIDPair> { category });
							}
						}
					}, System.Windows.Threading.DispatcherPriority.Render, sender, ea);
				}
				catch (System.Exception e)
				{
					// Logs failures of BeginInvoke itself; the loop then goes on to the next
					// event.
					Ixmebex.Helpers.WindowsEvent.Log(e);
				}
			}
		}

		/// <summary>
		/// Turns a beacon's battery readings into status text, an image, a tooltip and an override
		/// flag. Every path, including the catch, assigns all four outputs. A negative
		/// BatteryVoltage gives "Unknown" with no tooltip.
		/// </summary>
		private void GetBatteryStatusStringAndImage(Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, Ixmebex.DeviceManager.BeaconInterface.BeaconProperties deviceBeaconProperties, out System.Windows.Media.Imaging.BitmapImage batteryStatusImage, out string sBatteryStatus, out string sBatteryStatusTooltip, out bool bOverridden)
		{
			try
			{
				if (deviceBeaconProperties.BatteryVoltage < 0)
				{
					sBatteryStatus = "Unknown";
					sBatteryStatusTooltip = null;
					batteryStatusImage = s_BatteryStatusUnknown;
					bOverridden = false;
				}
				else
				{
					// In the branch below, a reading that is NaN or within 1E-07 of -1 counts as
					// missing. The percent and the voltage are tested separately, which gives four
					// cases.
					double batteryPercentRemaining = deviceBeaconProperties.GetBatteryLifeRemainingAsPercent();
					double batteryVoltageRemaining = deviceBeaconProperties.BatteryVoltage;
					double precision = 1E-07;
					string resultingString = string.Empty;
					if ((double.IsNaN(batteryPercentRemaining) || System.Math.Abs(batteryPercentRemaining - -1) < precision) && (double.IsNaN(batteryVoltageRemaining) || System.Math.Abs(batteryVoltageRemaining - -1) < precision))
					{
						// Both readings are missing.
						resultingString = "Unknown";
					}
					else if (double.IsNaN(batteryPercentRemaining) || System.Math.Abs(batteryPercentRemaining - -1) < precision)
					{
						// Only the voltage is present: 12.34 shows as "12.3V".
						resultingString = batteryVoltageRemaining.ToString("F1") + "V";
					}
					else if (double.IsNaN(batteryVoltageRemaining) || System.Math.Abs(batteryVoltageRemaining - -1) < precision)
					{
						// Only the percent is present: 56.6 shows as "57%".
						resultingString = batteryPercentRemaining.ToString("F0") + "%";
					}
					else
					{
						// Both are present: 56.6 and 12.34 show as "57% 12.3V".
						resultingString = batteryPercentRemaining.ToString("F0") + "% " + (deviceBeaconProperties.BatteryVoltage).ToString("F1") + "V";
					}
					
					// The check time comes from the beacon interface, not from the properties.
					// Times that fail the year check show as "Unknown". The format has two spaces
					// between the date and the time.
					Ixmebex.Helpers.CommonTime lastUpdatedTime = iBeacon.LastBatteryCheckTime;
					string lastUpdatedAt = "Last Updated: Unknown";

					if (lastUpdatedTime.Year > 2000)
					{
						lastUpdatedAt = "Last Updated: " + lastUpdatedTime.ToString("yyyy/MM/dd  HH:mm:ss");
					}

					// Reads this beacon's "Prefix" and "Address" cells from its Main row, keyed by
					// the UID value. Their text is joined with no separator in the tooltip.
					Ixmebex.WpfControls.DataCellState deviceSuffix = GetCell(BeaconTab.Main, deviceBeaconProperties.DeviceUID.Value, "Prefix");
					Ixmebex.WpfControls.DataCellState deviceAddress = GetCell(BeaconTab.Main, deviceBeaconProperties.DeviceUID.Value, "Address");
					string deviceSuffixString = string.Empty;
					string deviceAddressString = string.Empty;

					if (deviceSuffix != null && deviceSuffix.GetData() != null)
					{
						// A cell holding a non-string gives null here. String concatenation later
						// treats null as empty.
						deviceSuffixString = deviceSuffix.GetData() as string;
					}

					if (deviceAddress != null && deviceAddress.GetData() != null)
					{
						deviceAddressString = deviceAddress.GetData().ToString();
					}

					// Maps the percent onto battery images 1 to 7. For 50%, 3.5 rounds up to 4; 0%
					// gives 0 and clamps to 1; 120% gives 9 and clamps to 7. Both image arrays are
					// indexed up to 7, so each needs at least eight entries.
					int index = (int)System.Math.Ceiling(batteryPercentRemaining * 7 / 100);

					if (index < 1)
					{
						index = 1;
					}
					else if (index > 7)
					{
						index = 7;
					}

					// A low-battery flag replaces the text with "-- LOW --" and picks the bad
					// image at the same level.
					if (deviceBeaconProperties.BatteryLow)
					{
						sBatteryStatus = "-- LOW --";
						batteryStatusImage = s_BatteryStatusBad[index]; 
					}
					else
					{
						sBatteryStatus = resultingString;
						batteryStatusImage = s_BatteryStatusGood[index];
					}

					// The tilt-flag override is checked after the low flag, so it replaces both
					// the text and the image.
					if (deviceBeaconProperties.BatteryTiltFlagOverride)
					{
						sBatteryStatus = "Overridden";
						batteryStatusImage = s_BatteryStatusOverridden;
					}

					// This check runs last, so a NaN percent wins over both flags. The text falls
					// back to the voltage-only or "Unknown" string, and the image to unknown.
					if (double.IsNaN(batteryPercentRemaining))
					{
						sBatteryStatus = resultingString;
						sBatteryStatusTooltip = "";
						batteryStatusImage = s_BatteryStatusUnknown;
					}

					// The tooltip is built here for every non-negative voltage, replacing any
					// earlier value. It holds the prefix and address, the readings and the last
					// check time.
					bOverridden = deviceBeaconProperties.BatteryTiltFlagOverride;
					sBatteryStatusTooltip = "Beacon " + deviceSuffixString + deviceAddressString + "\r\nBattery Status = " + resultingString + "\r\n" + lastUpdatedAt;
				}
			}
			catch (System.Exception ex)
			{
				// On failure the panel shows "Error" with the unknown image, and the exception is
				// logged.
				sBatteryStatus = "Error";
				sBatteryStatusTooltip = null;
				batteryStatusImage = s_BatteryStatusUnknown;
				bOverridden = false;
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Sets all four link-status cells of one row to grey. The link type chooses between the
		/// Beacon… and Tcvr… columns. No tooltip is passed, and the change is Silent.
		/// </summary>
		private void ClearStatusAndIndicateNoRange(Ixmebex.UID.DeviceUID deviceUID, LinkStatusType linkStatusType)
		{
			try
			{
				if (linkStatusType == LinkStatusType.Beacon)
				{
					SetCell(BeaconTab.Main, deviceUID.Value, "BeaconLinkStatusXC", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
					SetCell(BeaconTab.Main, deviceUID.Value, "BeaconLinkStatusSN", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
					SetCell(BeaconTab.Main, deviceUID.Value, "BeaconLinkStatusDB", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
					SetCell(BeaconTab.Main, deviceUID.Value, "BeaconLinkStatusIL", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
				}
				else
				{
					SetCell(BeaconTab.Main, deviceUID.Value, "TcvrLinkStatusXC", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
					SetCell(BeaconTab.Main, deviceUID.Value, "TcvrLinkStatusSN", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
					SetCell(BeaconTab.Main, deviceUID.Value, "TcvrLinkStatusDB", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
					SetCell(BeaconTab.Main, deviceUID.Value, "TcvrLinkStatusIL", s_GreyStatusImage, Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, null);
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Maps a link status to its coloured image. The default label shares the grey case, so any
		/// value outside the four named ones also shows grey.
		/// </summary>
		private System.Windows.Media.Imaging.BitmapImage GetStatusImage(Ixmebex.Observations.AcousticLinkStatus als)
		{
			System.Windows.Media.Imaging.BitmapImage image = null;

			switch (als)
			{
				case Ixmebex.Observations.AcousticLinkStatus.Unknown:
				default:
					image = s_GreyStatusImage;
					break;
				case Ixmebex.Observations.AcousticLinkStatus.Good:
					image = s_GreenStatusImage;
					break;
				case Ixmebex.Observations.AcousticLinkStatus.Ok:
					image = s_OrangeStatusImage;
					break;
				case Ixmebex.Observations.AcousticLinkStatus.Difficult:
					image = s_RedStatusImage;
					break;
			}

			return image;
		}

		/// <summary>
		/// Fills one side of a row's four link-status cells from a diagnostics object. A null diag
		/// or a non-beacon UID changes nothing. When all four statuses are NoRangeOrData, the row
		/// is greyed through ClearStatusAndIndicateNoRange.
		/// </summary>
		private void UpdateLinkStatus(Ixmebex.UID.DeviceUID deviceUID, Ixmebex.Observations.IDiagnostics diag, LinkStatusType linkStatusType)
		{
			try
			{
				if (diag != null)
				{
					Ixmebex.Observations.AcousticLinkStatus crossCorrelationStatus = diag.CrossCorrelationStatus;
					Ixmebex.Observations.AcousticLinkStatus signalToNoiseStatus = diag.SignalToNoiseStatus;
					Ixmebex.Observations.AcousticLinkStatus amplitudeStatus = diag.AmplitudeStatus;
					Ixmebex.Observations.AcousticLinkStatus interferenceLevelStatus = diag.InterferenceLevelStatus;

					if (deviceUID is Ixmebex.UID.BeaconDeviceUID)
					{
						if ((crossCorrelationStatus == Ixmebex.Observations.AcousticLinkStatus.Unknown) && (signalToNoiseStatus == Ixmebex.Observations.AcousticLinkStatus.Unknown) && (amplitudeStatus == Ixmebex.Observations.AcousticLinkStatus.Unknown) && (interferenceLevelStatus == Ixmebex.Observations.AcousticLinkStatus.Unknown))
						{
							ClearStatusAndIndicateNoRange(deviceUID, linkStatusType);
						}
						else
						{
							// The "Last Updated" time is the time provider's approximate time when
							// this runs, not a time taken from the observation.
							Ixmebex.Helpers.CommonTime lastUpdatedTime = m_TimeProvider.GetApproximateCommonTime();
							string lastUpdatedAt = "Last Updated: Unknown";

							if (lastUpdatedTime.Year > 2000)
							{
								lastUpdatedAt = "Last Updated: " + lastUpdatedTime.ToString("yyyy/MM/dd  HH:mm:ss");
							}

							Ixmebex.WpfControls.DataCellState deviceSuffix = GetCell(BeaconTab.Main, deviceUID.Value, "Prefix");
							Ixmebex.WpfControls.DataCellState deviceAddress = GetCell(BeaconTab.Main, deviceUID.Value, "Address");

							// Both identity cells must exist. Otherwise the row is skipped and the
							// cells keep their old images.
							if ((deviceSuffix != null) && (deviceAddress != null))
							{
								string deviceSuffixString = (deviceSuffix.GetData() != null) ? deviceSuffix.GetData() as string : "";
								string deviceAddressString = (deviceAddress.GetData() != null) ? deviceAddress.GetData().ToString() : "";
								// Advice uses the cross-correlation, signal-to-noise and amplitude
								// statuses plus the amplitude value. It is added to the XC, SN and
								// DB tooltips but not to IL.
								string advice = GetAdvice(linkStatusType, crossCorrelationStatus, signalToNoiseStatus, amplitudeStatus, diag.AmplitudeValue);
								string adviceString = string.IsNullOrEmpty(advice) ? "" : ("\r\nAdvice: " + advice);

								// Value formats: cross-correlation 87.4 shows "87%",
								// signal-to-noise 12.345 shows "12.35dB", amplitude shows two
								// decimals in dBV, and interference shows a whole percent.
								string tooltipXC = "Beacon " + deviceSuffixString + deviceAddressString + "\r\nCross-Correlation = " + (diag.CrossCorrelationValue).ToString("F0") + "%" + adviceString + "\r\n" + lastUpdatedAt;
								string tooltipSN = "Beacon " + deviceSuffixString + deviceAddressString + "\r\nSignal to Noise Ratio = " + (diag.SignalToNoiseValue).ToString("F2") + "dB" + adviceString + "\r\n" + lastUpdatedAt;
								string tooltipDB = "Beacon " + deviceSuffixString + deviceAddressString + "\r\nAmplitude = " + (diag.AmplitudeValue).ToString("F2") + "dBV" + adviceString + "\r\n" + lastUpdatedAt;
								string tooltipIL = "Beacon " + deviceSuffixString + deviceAddressString + "\r\nInterference Level = " + (diag.InterferenceLevelValue).ToString("F0") + "%\r\n" + lastUpdatedAt;

								// Each cell image is looked up again from the matching diag status
								// property. The link type picks the column prefix.
								SetCell(BeaconTab.Main, deviceUID.Value, (linkStatusType == LinkStatusType.Beacon) ? "BeaconLinkStatusXC" : "TcvrLinkStatusXC", GetStatusImage(diag.CrossCorrelationStatus), Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, tooltipXC);
								SetCell(BeaconTab.Main, deviceUID.Value, (linkStatusType == LinkStatusType.Beacon) ? "BeaconLinkStatusSN" : "TcvrLinkStatusSN", GetStatusImage(diag.SignalToNoiseStatus), Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, tooltipSN);
								SetCell(BeaconTab.Main, deviceUID.Value, (linkStatusType == LinkStatusType.Beacon) ? "BeaconLinkStatusDB" : "TcvrLinkStatusDB", GetStatusImage(diag.AmplitudeStatus), Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, tooltipDB);
								SetCell(BeaconTab.Main, deviceUID.Value, (linkStatusType == LinkStatusType.Beacon) ? "BeaconLinkStatusIL" : "TcvrLinkStatusIL", GetStatusImage(diag.InterferenceLevelStatus), Ixmebex.WpfControls.BitmapField.Left, Ixmebex.WpfControls.ModificationState.Silent, tooltipIL);
							
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Returns one line of tuning advice, or "" when no rule matches. The rules are checked in
		/// order, and a later match overwrites an earlier one. For example, XC Marginal, SN Bad and
		/// DB Marginal matches both the third and the last rule and returns the last one's text.
		/// </summary>
		private string GetAdvice(LinkStatusType linkStatusType, Ixmebex.Observations.AcousticLinkStatus xcLinkStatus, Ixmebex.Observations.AcousticLinkStatus snLinkStatus, Ixmebex.Observations.AcousticLinkStatus dbLinkStatus, int dbValue)
		{
			// The two names swap with the link side, so the advice for one device refers to the
			// other as the remote end.
			string device = (linkStatusType == LinkStatusType.Transceiver) ? "Transceiver" : "Beacon";
			string otherDevice = (linkStatusType == LinkStatusType.Transceiver) ? "Beacon" : "Transceiver";

			string returnValue = "";
			
			if ((xcLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Good) && (snLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Ok) && (dbLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Difficult))
			{
				returnValue = "Increase the transmit power as signal level is small and the Signal To Noise Ratio is marginal.";
			}

			if ((xcLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Good) && (snLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Good) && (dbLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Difficult))
			{
				// Only the sign of the amplitude decides the direction: -3 gives "Increase", while
				// 0 or more gives "Decrease".
				if (dbValue < 0)
				{
					returnValue = "Increase the " + device + " gain.";
				}
				else
				{
					returnValue = "Decrease the " + device + " gain.";
				}
			}

			if ((xcLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Ok) && (snLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Difficult) && (dbLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Ok))
			{
				returnValue = "Increase the " + otherDevice + " transmit power.";
			}

			// All three Bad matches only this rule, because the last rule needs the amplitude to
			// be Marginal.
			if ((xcLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Difficult) && (snLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Difficult) && (dbLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Difficult))
			{
				returnValue = "Increase the " + device + " gain and then the " + otherDevice + " transmit power.";
			}

			if ((snLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Difficult) && (dbLinkStatus == Ixmebex.Observations.AcousticLinkStatus.Ok))
			{
				returnValue = "Increase the " + otherDevice + " power or decrease the " + device + " gain.";
			}

			return returnValue;
		}

		/// <summary>
		/// Returns true only when the properties object implements IType4Properties. A null
		/// argument gives false.
		/// </summary>
		private bool Is6GDevice(Ixmebex.DeviceManager.Interface.DeviceProperties dp)
		{
			bool is6GDevice = false;

			if (dp is Ixmebex.DeviceManager.TransceiverInterface.IType4Properties)
			{
				is6GDevice = true;
			}

			return is6GDevice;
		}

		/// <summary>
		/// Turnaround times are formatted with one decimal, e.g. 2.25 becomes "2.3", and returned
		/// as strings in an object list. If enumeration fails, the items added so far are returned.
		/// </summary>
		private System.Collections.Generic.List<object> GetAllTurnAroundTimes(Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			System.Collections.Generic.List<object> retval = new System.Collections.Generic.List<object>();
			try
			{
				foreach (double turnAroundTime in beaconProperties.GetCurrentInterrogateChannelInformation().TurnAroundTimes)
				{
					retval.Add(turnAroundTime.ToString("F1"));
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
			return retval;
		}

		/// <summary>
		/// Lists the Gain_Levels descriptions a beacon may offer. Engineering builds are checked
		/// first and drop only "Unknown". Nano transponders also drop only "Unknown". All other
		/// beacons also drop "Ultra Low".
		/// </summary>
		private System.Collections.Generic.List<object> GetAllBeaconRxGains(Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			System.Collections.Generic.List<object> retval = new System.Collections.Generic.List<object>();
			
			try
			{
				string[] values = null;

				if (Ixmebex.ProductSettings.SupportsEngineering)
				{
					values = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels), string.Format("Unknown"));
				}
				else if (beaconProperties.IsNanoTransponder)
				{
					values = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels), new System.Collections.Generic.List<string> { "Unknown" });
				}
				else
				{
					values = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels), new System.Collections.Generic.List<string> { "Unknown", "Ultra Low" });
				}

				foreach (string value in values)
				{
					retval.Add(value);
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}

			return retval;
		}

		/// <summary>
		/// The unknown-power description is always the first entry, even when the range power list
		/// is null or the lookup throws.
		/// </summary>
		private System.Collections.Generic.List<object> GetAllBeaconPowers(Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			System.Collections.Generic.List<object> retval = new System.Collections.Generic.List<object>();

			retval.Add(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Ixmebex.DeviceManager.TransceiverInterface.Transmit_Power.Unknown));

			try
			{
				System.Collections.Generic.List<Ixmebex.DeviceManager.TransceiverInterface.Transmit_Power> allPowers = beaconProperties.GetRangePowerList();

				if (allPowers != null)
				{
					foreach (Ixmebex.DeviceManager.TransceiverInterface.Transmit_Power power in allPowers)
					{
						retval.Add(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(power));
					}
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}

			return retval;
		}

		/// <summary>
		/// Lists telemetry power descriptions. A 6G transceiver whose current settings are MRT
		/// gives that settings' own power list. Any other 6G transceiver gives all Telemetry_Power
		/// descriptions except "Unknown". Everything else, including missing properties, also drops
		/// "Ultra Low".
		/// </summary>
		private System.Collections.Generic.List<object> GetAllTransceiverPowers(Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			System.Collections.Generic.List<object> retval = new System.Collections.Generic.List<object>();
			
			try
			{
				// The 6G test uses the device found through the properties' TelemetryTranceiver
				// UID, while the MRT test reads iBeacon.TelemetryTransceiver. With == true, a null
				// transceiver or null settings falls to the non-MRT list.
				Ixmebex.UID.DeviceUID deviceUID = beaconProperties.TelemetryTranceiver;
				Ixmebex.DeviceManager.Interface.IDevice device = m_DeviceProvider.GetDevice(deviceUID);
				Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties props = device.GetPropertiesCopy() as Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties;
				
				if (props != null && props.Is6GTransceiver)
				{
					if (iBeacon.TelemetryTransceiver?.GetCurrentSettings()?.IsMRT() == true)
					{
						foreach (Ixmebex.DeviceManager.TransceiverInterface.Telemetry_Power power in iBeacon.TelemetryTransceiver.GetCurrentSettings().GetTelemetryPowerLevelList())
						{
							retval.Add(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(power));
						}
					}
					else
					{
						retval.AddRange(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Ixmebex.DeviceManager.TransceiverInterface.Telemetry_Power), "Unknown"));
					}
				}
				else
				{
					retval.AddRange(Ixmebex.Helpers.EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Ixmebex.DeviceManager.TransceiverInterface.Telemetry_Power), new System.Collections.Generic.List<string> { "Unknown", "Ultra Low" }));
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}

			return retval;
		}

		/// <summary>
		/// Lists the transmit telemetry schemes to offer. The beacon's own device type, RT_6 or
		/// RT_6_6000, sets the flag passed with the SMS tracking setting. Schemes are compared by
		/// their description strings.
		/// </summary>
		private System.Collections.Generic.List<object> GetAllDownTelemetries(Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			System.Collections.Generic.List<object> retval = new System.Collections.Generic.List<object>();

			try
			{
				Ixmebex.UID.DeviceUID deviceUID = beaconProperties.TelemetryTranceiver;
				Ixmebex.DeviceManager.Interface.IDevice device1 = m_DeviceProvider.GetDevice(deviceUID);
				m_ReferenceFrameManager.GetReferenceFrame(beaconProperties.DeviceUID);
				Ixmebex.DeviceManager.Interface.IDevice device2 = m_DeviceProvider.GetDevice(beaconProperties.DeviceUID);
				Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties props = device1.GetPropertiesCopy() as Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties;
				System.Collections.Generic.List<string> downTelemetries = new System.Collections.Generic.List<string>();
				bool smsTrackingEnabled = beaconProperties.SmsTrackingEnabled;
				downTelemetries.AddRange(beaconProperties.GetTransmitTelemetrySchemes(smsTrackingEnabled, device2.DeviceType == typeof(RT_6) || device2.DeviceType == typeof(RT_6_6000)));
				foreach (string downTelemetry in downTelemetries)
				{
					// The "None" scheme is never listed.
					if (downTelemetry != Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Ixmebex.DeviceManager.TransceiverInterface.Transmit_Telemetry.None))
					{
						// With a 6G transceiver and DPTProperties, only the battery-level scheme
						// stays.
						if (props != null && props.Is6GTransceiver && beaconProperties is DPTProperties)
						{
							if (downTelemetry == Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Ixmebex.DeviceManager.TransceiverInterface.Transmit_Telemetry.BatteryLevel))
							{
								retval.Add(downTelemetry);
							}
						}
						else
						{
							retval.Add(downTelemetry);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
			return retval;
		}

		/// <summary>
		/// Builds the receive-side list the same way as the transmit list. The device-type flag
		/// here also includes Marker6, and the filter drops entries equal to the description of
		/// Transmit_Telemetry.None.
		/// </summary>
		private System.Collections.Generic.List<object> GetAllUpTelemetries(Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			System.Collections.Generic.List<object> retval = new System.Collections.Generic.List<object>();
			try
			{
				Ixmebex.UID.DeviceUID deviceUID = beaconProperties.TelemetryTranceiver;
				Ixmebex.DeviceManager.Interface.IDevice device1 = m_DeviceProvider.GetDevice(deviceUID);
				Ixmebex.DeviceManager.Interface.IDevice device2 = m_DeviceProvider.GetDevice(beaconProperties.DeviceUID);
				m_ReferenceFrameManager.GetReferenceFrame(beaconProperties.DeviceUID);
				Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties props = device1.GetPropertiesCopy() as Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties;
				System.Collections.Generic.List<string> upTelemetries = new System.Collections.Generic.List<string>();
				bool smsTrackingEnabled = beaconProperties.SmsTrackingEnabled;

				upTelemetries.AddRange(beaconProperties.GetReceiveTelemetrySchemes(smsTrackingEnabled, device2.DeviceType == typeof(RT_6) || device2.DeviceType == typeof(Marker6) || device2.DeviceType == typeof(RT_6_6000)));
				foreach (string upTelemetry in upTelemetries)
				{
					if (upTelemetry != Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Ixmebex.DeviceManager.TransceiverInterface.Transmit_Telemetry.None))
					{
						if (props != null && props.Is6GTransceiver && beaconProperties is DPTProperties)
						{
							if (upTelemetry == Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Ixmebex.DeviceManager.TransceiverInterface.Transmit_Telemetry.BatteryLevel))
							{
								retval.Add(upTelemetry);
							}
						}
						else if (Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(Ixmebex.DeviceManager.TransceiverInterface.Receive_Telemetry.Valid) == upTelemetry)
						{
							if (props.SupportsAllTelemetrySchemes)
							{
								retval.Add(upTelemetry);
							}
						}
						else
						{
							retval.Add(upTelemetry);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}
			return retval;
		}

		/// <summary>
		/// Lists the transceiver receive-gain choices, matching the text GetTransceiverRxGain
		/// returns for the current value. An unknown device gives an empty list. A 6G non-MRT
		/// transceiver gives "Auto" followed by the beacon's gain list, a 6G MRT gives only "0",
		/// and any other transceiver gives the 5G attenuations.
		/// </summary>
		private System.Collections.Generic.List<object> GetAllTransceiverRxGains(Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			System.Collections.Generic.List<object> retval = new System.Collections.Generic.List<object>();

			try
			{
				Ixmebex.UID.DeviceUID deviceUID = beaconProperties.TelemetryTranceiver;
				Ixmebex.DeviceManager.Interface.IDevice device = m_DeviceProvider.GetDevice(deviceUID);

				if (device != null)
				{
					Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties props = device.GetPropertiesCopy() as Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties;

					if ((props != null) && (props.Is6GTransceiver))
					{
						if (beaconProperties != null)
						{
							if (!props.IsMRT())
							{ 
								retval.Add("Auto");

								foreach (int value in beaconProperties.ReceiveGainList)
								{
									retval.Add(value.ToString());
								}
							}
							else
							{
								retval.Add("0");
							}
						}
					}
					else
					{
						foreach (int value in Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties.Get5GReceiveAttenuations())
						{
							string x = value.ToString();
							retval.Add(x);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}

			return retval;
		}

		/// <summary>
		/// Gives the current transceiver gain as the text used in the list above. On a 6G non-MRT
		/// transceiver, -1 shows as "Auto", and on a 6G MRT it is always "0". On other
		/// transceivers, -1 shows as "40".
		/// </summary>
		private string GetTransceiverRxGain(Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties)
		{
			string retVal = string.Empty;					

			try
			{
				Ixmebex.UID.DeviceUID deviceUID = beaconProperties.TelemetryTranceiver;
				Ixmebex.DeviceManager.Interface.IDevice device = m_DeviceProvider.GetDevice(deviceUID);

				if (device != null)
				{
					Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties props = device.GetPropertiesCopy() as Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties;

					if ((props != null) && (props.Is6GTransceiver))
					{
						if (beaconProperties != null)
						{
							if (!props.IsMRT())
							{
								if (beaconProperties.TransceiverGain == -1)
								{
									retVal = "Auto";
								}
								else
								{
									retVal = beaconProperties.TransceiverGain.ToString();
								}
							}
							else
							{
								retVal = "0";
							}
						}
					}
					else
					{
						if (beaconProperties != null)
						{
							// For IType4Properties beacons, only 20, 30, 40 and 50 are shown
							// unchanged. Any other gain, such as 35, is passed through
							// Force5GAttenuation, and a result of -1 again shows as "40".
							if (beaconProperties is Ixmebex.DeviceManager.TransceiverInterface.IType4Properties)
							{
								int value = 0;

								if ((beaconProperties.TransceiverGain != 20) &&
									(beaconProperties.TransceiverGain != 30) &&
									(beaconProperties.TransceiverGain != 40) &&
									(beaconProperties.TransceiverGain != 50))
								{
									value = Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties.Force5GAttenuation(beaconProperties.TransceiverGain);
								}
								else
								{
									value = beaconProperties.TransceiverGain;
								}

								if (value == -1)
								{
									retVal = (40).ToString();
								}
								else
								{
									retVal = value.ToString();
								}
							}
							else
							{
								int value = beaconProperties.TransceiverGain;

								if (value == -1)
								{
									retVal = (40).ToString();
								}
								else
								{
									retVal = value.ToString();
								}
							}														
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Ixmebex.Helpers.WindowsEvent.Log(ex);
			}

			return retVal;
		}

		/// <summary>
		/// Handles range observations in batches, queuing each one to the dispatcher. The delegate
		/// reads the loop variable ea; since C# 5 every foreach iteration has its own variable, so
		/// each queued call sees its own event.
		/// </summary>
		private void NewRangeObservationHandler(object sender, System.Collections.Generic.IList<System.EventArgs> eaList)
		{
			foreach (var ea in eaList)
			{
				Dispatcher.BeginInvoke((System.Action<object, System.EventArgs>)delegate(object s, System.EventArgs e)
					{
						try
						{
							Ixmebex.TrackerObservations.NewRangeObservationEventArgs nroea = ea as Ixmebex.TrackerObservations.NewRangeObservationEventArgs;

							if (nroea == null)
							{
								// Arguments that are not range-observation events are ignored.
								return;
							}

							Ixmebex.DeviceManager.TransceiverInterface.IType4Device xcvr = null;
							// Needs at least two nodes. The last must be a transceiver that
							// resolves to an ITransceiver with a Type4 interface, and the one
							// before it must be a beacon. With nodes [A, beacon B, transceiver C],
							// node1 is C and B's row gets the Tcvr… cells.
							if (nroea.RangeObservation.Nodes.Count > 1)
							{
								Ixmebex.Observations.INode node1 = nroea.RangeObservation.Nodes[nroea.RangeObservation.Nodes.Count - 1];
								Ixmebex.Observations.INode node2 = nroea.RangeObservation.Nodes[nroea.RangeObservation.Nodes.Count - 2];

								if (node1.NodeID is Ixmebex.UID.TransceiverDeviceUID)
								{
									Ixmebex.DeviceManager.TransceiverInterface.ITransceiver device = m_DeviceProvider.GetDevice(node1.NodeID) as Ixmebex.DeviceManager.TransceiverInterface.ITransceiver;
									if (device != null)
										xcvr = device.GetType4DeviceInterface();
								}

								if ((node2.NodeID is Ixmebex.UID.BeaconDeviceUID) && (xcvr != null))
								{
									UpdateLinkStatus(node2.NodeID, nroea.RangeObservation.Diagnostics, LinkStatusType.Transceiver);
								}
							}

						}
						catch (System.Exception ex)
						{
							Ixmebex.Helpers.WindowsEvent.Log(ex);
						}
					}, System.Windows.Threading.DispatcherPriority.Render, sender, ea);
			}
		}
	}
}

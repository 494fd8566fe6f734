/*
 * Applies each edited cell of the beacon table to the beacon, its reference frame, the device
 * provider or a properties object supplied by the caller, and saves and restores the panel's
 * layout. ApplyChangesToCell chooses what to do from the cell's column identifier. Columns that
 * fill newBeaconProperties make it return true, so the caller knows those properties still have to
 * be sent. Pulse-position mode edits first go through CheckAddressOverlap, which derives the
 * neighbouring addresses with GenerateModulo14Address and asks IsAddressInUse whether any beacon
 * already holds them. SaveXML and LoadXML write and read the selected tab, the overall expand
 * state and each tree category's expansion as attributes on one element, keyed by tree name plus
 * category header.
 */
using System.Xml;
using Ixmebex.Helpers;
using DeviceInterfaces;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.NReferenceFrame;
using System.Windows.Controls;
using System;
using System.Windows;
using Ixmebex.DeviceManager.Interface;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Ixmebex.Tracking;
using Ixmebex.WpfControls;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex;
using System.Windows.Markup;
using IReferenceFrameManager = Ixmebex.NReferenceFrame.IReferenceFrameManager;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.UIControls;

namespace Ixmebex.BeaconSetup
{
	/// <summary>
	///   Interaction logic for BeaconControlPanel.xaml
	/// </summary>
	public partial class BeaconControlPanel : UserControl
	{
		/// <summary>
		/// Returns true only for columns whose edit lands in newBeaconProperties. Columns applied
		/// directly to the reference frame, the device provider or the beacon return false even
		/// when they changed something. A column whose UI is locked returns false before the cell's
		/// modified flag is touched, so that edit stays pending. Exceptions thrown inside the
		/// switch are logged and swallowed, and the cell is still marked as no longer
		/// user-modified.
		/// </summary>
		private bool ApplyChangesToCell(IReferenceFrame iRF, IBeacon iBeacon, BeaconProperties newBeaconProperties, Ixmebex.WpfControls.DataCellState dataCellState)
		{
			string columnIdentifier = dataCellState.GetColumnIdentifier();

			if (IsUILockedForColumn(columnIdentifier))
			{
				return false;
			}

			string name = iRF.GetName();
			var iDevice = iBeacon as IDevice;
			// Snapshot of the beacon's current properties, used only for comparisons (reply type,
			// battery tilt flag). The as-cast yields null for any other properties type, and the
			// checks that read it test for null first.
			var iBeaconProperties = iDevice.GetPropertiesCopy() as BeaconProperties;
			bool BeaconPropertiesHaveChanged = false;
			try
			{
				var iDeviceRF = iRF as IDeviceReferenceFrame;

				m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying changes to Cell : " + iRF.GetName() + " " + columnIdentifier);

				switch (columnIdentifier)
				{
					// The prefix goes straight to the device reference frame, so it does not count
					// as a properties change.
					case "Prefix":
					{
						string setPrefix = dataCellState.GetData() as string;
						iDeviceRF.SetBeaconPrefix(setPrefix);

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + setPrefix);

						break;
					}

					case "TcvrPower":
					{
						BeaconPropertiesHaveChanged = true;
						string powerValue = dataCellState.GetData() as string;
						// One description string from the cell is mapped into both the ranging and
						// the telemetry power enums, so a single cell drives both settings. Each
						// enum therefore needs a member whose description attribute matches the
						// text.
						Range_Power rangeTransmitPower = (Range_Power) EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), powerValue);
						Telemetry_Power telemTransmitPower = (Telemetry_Power) EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Power), powerValue);

						newBeaconProperties.TransceiverRangingPower = rangeTransmitPower;
						newBeaconProperties.TelemetryPower = telemTransmitPower;

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + newBeaconProperties.TransceiverRangingPower);

						break;
					}

					case "TcvrRxGain":
					{
						BeaconPropertiesHaveChanged = true;

						string tcvrRxGainValue = dataCellState.GetData() as string;
						int rxGain = int.MinValue;

						// Text that does not parse as an integer, including a null cell, stores -1
						// in both gains. For example, "12" sets both to 12, while "" sets both to
						// -1.
						if (Int32.TryParse(tcvrRxGainValue, out rxGain))
						{
							newBeaconProperties.TelemetryGain = rxGain;
							newBeaconProperties.TransceiverGain = rxGain;
						}
						else
						{
							newBeaconProperties.TelemetryGain = -1;
							newBeaconProperties.TransceiverGain = -1;
						}

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + newBeaconProperties.TransceiverGain);
						break;
					}

					case "TcvrTelemetry":
					{
						string telemetryValue = dataCellState.GetData() as string;
						Transmit_Telemetry transmitTelemetry = (Transmit_Telemetry) EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Telemetry), telemetryValue);

						if (iBeacon.IsType4Beacon())
						{
							newBeaconProperties.TransmitTelemetrySpeed = transmitTelemetry;
						}
						else
						{
							newBeaconProperties.TransmitTelemetrySpeed = transmitTelemetry;
						}

						BeaconPropertiesHaveChanged = true;

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + newBeaconProperties.TransmitTelemetrySpeed);

						break;
					}

					case "BeaconPower":
					{
						BeaconPropertiesHaveChanged = true;

						string beaconRangingPowerValue = dataCellState.GetData() as string;
						Transmit_Power transmitPower = (Transmit_Power) EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Power), beaconRangingPowerValue);

						newBeaconProperties.BeaconRangingPower = transmitPower;

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + newBeaconProperties.BeaconRangingPower);
						break;
					}

					case "BeaconRxGain":
					{
						BeaconPropertiesHaveChanged = true;

						string beacRxGainValue = dataCellState.GetData() as string;
						Gain_Levels receiveGainLevel = (Gain_Levels) EnumSupport.GetEnumFromDescriptionAttribute(typeof(Gain_Levels), beacRxGainValue);

						newBeaconProperties.BeaconReceiveGain = receiveGainLevel;

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + newBeaconProperties.BeaconReceiveGain);
						break;
					}

					case "BeaconTelemetry":
					{
						string beaconTelemetryValue = dataCellState.GetData() as string;
						Receive_Telemetry receiveGainLevel = (Receive_Telemetry) EnumSupport.GetEnumFromDescriptionAttribute(typeof(Receive_Telemetry), beaconTelemetryValue);

						if (iBeacon.IsType4Beacon())
						{
							newBeaconProperties.ReceiveTelemetrySpeed = receiveGainLevel;
							newBeaconProperties.ReceiveTelemetrySpeed = receiveGainLevel;
						}
						else
						{
							newBeaconProperties.ReceiveTelemetrySpeed = receiveGainLevel;
						}

						BeaconPropertiesHaveChanged = true;

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + newBeaconProperties.ReceiveTelemetrySpeed);
						break;
					}

					case "TelemTcvr":
					{
						BeaconPropertiesHaveChanged = true;
						// The cell holds the chosen transceiver object. Devices are associated
						// only when it is both an ITransceiver and an IDevice. The frame lookup
						// that follows feeds only the log line, and a missing frame skips that
						// line.
						ITransceiver iSelectedTransceiver = dataCellState.GetData() as ITransceiver;
						IDevice iNewTransceiver = iSelectedTransceiver as IDevice;

						if (iSelectedTransceiver != null && iNewTransceiver != null)
						{
							m_DeviceProvider.AssociateDevices(iDevice.UID, iNewTransceiver.UID);
						}

						IReferenceFrame selectedTransceiverRF = (iNewTransceiver != null) ? m_ReferenceFrameManager.GetReferenceFrame(iNewTransceiver.UID as ReferenceFrameUID) : null;

						if (selectedTransceiverRF == null)
						{
							break;
						}

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + selectedTransceiverRF.GetName());

						break;
					}

					case "TATms":
					{
						BeaconPropertiesHaveChanged = true;
						string tatValue = dataCellState.GetData() as string;
						// double.Parse follows the current culture. Text it cannot read throws
						// into the outer catch, which logs it.
						newBeaconProperties.TurnAroundTime = double.Parse(tatValue);

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + newBeaconProperties.TurnAroundTime.ToString("F1"));

						break;
					}

					case "InterrogateChannel":
					{
						BeaconPropertiesHaveChanged = true;
						// Starts from the beacon's existing address so the properties always carry
						// one, even when the channel does not call for a new one.
						newBeaconProperties.Address = iBeacon.Address;

						IChannel selectedChannel = dataCellState.GetData() as IChannel;
						// The cell holds either a channel object or a responder port string, and
						// these two casts decide which branch runs. Any other value sets only the
						// address and the change flag.
						string portString = dataCellState.GetData() as string;

						if (selectedChannel != null)
						{
							// A wideband navigation channel selects wideband interrogation; every
							// other channel type selects downlook interrogation.
							newBeaconProperties.InterrogateMode = (selectedChannel.ChannelType == typeof(WidebandNavigationChannel)) ? InterrogateMode.NAV : InterrogateMode.STANDARD;
							newBeaconProperties.InterrogateChannel = selectedChannel;

							if (selectedChannel.SignalType == SignalType.Sig14)
							{
								// For this signal type the address is rebuilt from the selected
								// channel, but only when the Address cell in the same row of the
								// Main tab holds text that parses as an integer.
								DataCellState addressCell = GetCell(BeaconTab.Main, dataCellState.DataRowState.ID, "Address");
								if (addressCell != null)
								{
									string stringSelectedAddress = addressCell.GetData() as string;
									if (stringSelectedAddress != null)
									{
										int selectedAddress = 0;
										if (Int32.TryParse(stringSelectedAddress, out selectedAddress))
										{
											newBeaconProperties.Address = new Beacon_Address(selectedChannel);
										}
									}
								}
							}

							//ensure we don't accidentally set responder
							newBeaconProperties.ResponderTrigger = false;

							//ensure range-only responders don't send position
							if (iBeaconProperties != null && iBeaconProperties.DataReplyType != CompattDataReplyType.DisablePPReplies)
							{
								// A beacon that is not already range-only is switched to
								// range-only only when its new interrogate channel is a wideband
								// individual interrogate channel.
								if (newBeaconProperties.InterrogateChannel != null)
								{
									if (newBeaconProperties.InterrogateChannel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
									{
										newBeaconProperties.DataReplyType = CompattDataReplyType.DisablePPReplies;
									}
								}
							}

							// The channel branch passes an empty port string, while the responder
							// branch below passes the port taken from the cell.
							m_DeviceProvider.AssignDataChannel(iDevice.UID, String.Empty, PortAllocation.AssignToAddress);

							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + ((selectedChannel != null) ? selectedChannel.ToString() : "null"));
							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " ResponderTrigger = implicitly FALSE");
						}
						else if (portString != null)
						{
							// Responder entries are listed with s_ResponderPrefix in front of the
							// port name. Removing the prefix and trimming leaves the bare port
							// name to assign.
							string strippedPortString = portString.Replace(s_ResponderPrefix, "");
							strippedPortString = strippedPortString.Trim();

							//set trigger flag, to allow bind to work
							newBeaconProperties.ResponderTrigger = true;

							m_DeviceProvider.AssignDataChannel(iDevice.UID, strippedPortString, PortAllocation.AssignToAddress);

							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + strippedPortString);
							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " ResponderTrigger = implicitly TRUE");
						}

						break;
					}

					case "ReplyChannel":
					{
						IChannel selectedChannel = dataCellState.GetData() as IChannel;

						BeaconPropertiesHaveChanged = true;

						newBeaconProperties.ReplyChannel = selectedChannel;

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + ((selectedChannel != null) ? selectedChannel.ToString() : "null"));

						// Runs after ReplyChannel is set, passing the new channel and the device
						// type, so the frame's prefix can follow the reply channel.
						UpdateVLCTBeaconPrefix(iDeviceRF, selectedChannel, iDevice.DeviceType);

						break;
					}

					case "UpdateRate":
					{
						// A null update rate is ignored. Otherwise the cell must hold a boxed
						// double, or the unboxing below throws into the outer catch.
						if (dataCellState.GetData() == null)
						{
							break;
						}

						double updateRateSeconds = (double) dataCellState.GetData();

						iRF.SetUpdateRateSeconds(updateRateSeconds);

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + updateRateSeconds.ToString("F1"));

						break;
					}

					case "TrackingState":
					{
						// Checked maps to Active and unchecked to Inactive. If the frame is
						// already in that state, nothing is set or logged.
						State setState = dataCellState.GetChecked() ? State.Active : State.NotTracking;

						if (iRF.GetState() == setState)
						{
							break;
						}

						iRF.SetState(setState);

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + setState);

						break;
					}

					case "Eastings":
					{
						// Only cells marked user-modified and holding a value are applied.
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						// While the system tracks acoustically, a beacon that is mid-calibration
						// and whose parent is an array frame cannot be moved. The edit is undone
						// and Apply is disabled.
						if (m_ReferenceFrameManager.IsSystemTrackingAcoustically() &&
						    iRF.GetParentUID() is ArrayReferenceFrameUID &&
						    iRF.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrating)
						{
							dataCellState.UndoChanges();
							EnableDisableApplyButton(false);
							break;//=========>
						}

						double dtEastingLocalRF = (double) dataCellState.GetData();

						// Eastings, Northings and Depth are always applied together as one triple,
						// so the other two values are read from their cells in the same Tracking
						// row. Depth is entered positive and negated for the frame call: a Depth
						// of 50 is passed as -50.
						DataCellState northingsCell = GetCell(BeaconTab.Tracking, dataCellState.DataRowState.ID, "Northings");
						DataCellState depthCell = GetCell(BeaconTab.Tracking, dataCellState.DataRowState.ID, "Depth");

						// The neighbouring cells must hold boxed doubles; a null or any other type
						// throws into the outer catch.
						double dtNorthingLocalRF = (double) northingsCell.GetData();
						double dtDepthLocalRF = (double) depthCell.GetData();

						iRF.SetDistanceFromGivenReferenceFrame(m_CurrentFrameOfReference, dtEastingLocalRF, dtNorthingLocalRF, -dtDepthLocalRF);

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + dtEastingLocalRF.ToString("F1"));

						break;
					}

					case "Northings":
					{
						// Follows the same path as Eastings, except that this cell supplies the
						// northing.
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						if (m_ReferenceFrameManager.IsSystemTrackingAcoustically() &&
						    iRF.GetParentUID() is ArrayReferenceFrameUID &&
						    iRF.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrating)
						{
							dataCellState.UndoChanges();
							EnableDisableApplyButton(false);
							break;//=========>
						}

						double dtNorthingLocalRF = (double) dataCellState.GetData();

						DataCellState eastingsCell = GetCell(BeaconTab.Tracking, dataCellState.DataRowState.ID, "Eastings");
						DataCellState depthCell = GetCell(BeaconTab.Tracking, dataCellState.DataRowState.ID, "Depth");

						double dtEastingLocalRF = (double) eastingsCell.GetData();
						double dtDepthLocalRF = (double) depthCell.GetData();

						iRF.SetDistanceFromGivenReferenceFrame(m_CurrentFrameOfReference, dtEastingLocalRF, dtNorthingLocalRF, -dtDepthLocalRF);

						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + dtNorthingLocalRF.ToString("F1"));
						break;
					}

					case "Depth":
					{
						// Follows the same path as Eastings, except that this cell supplies the
						// depth.
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						if (m_ReferenceFrameManager.IsSystemTrackingAcoustically() &&
						    iRF.GetParentUID() is ArrayReferenceFrameUID &&
						    iRF.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrating)
						{
							dataCellState.UndoChanges();
							EnableDisableApplyButton(false);
							break;//=========>
						}

						double dtDepthLocalRF = (double) dataCellState.GetData();

						DataCellState eastingsCell = GetCell(BeaconTab.Tracking, dataCellState.DataRowState.ID, "Eastings");
						DataCellState northingsCell = GetCell(BeaconTab.Tracking, dataCellState.DataRowState.ID, "Northings");

						double dtEastingLocalRF = (double) eastingsCell.GetData();
						double dtNorthingLocalRF = (double) northingsCell.GetData();

						iRF.SetDistanceFromGivenReferenceFrame(m_CurrentFrameOfReference, dtEastingLocalRF, dtNorthingLocalRF, -dtDepthLocalRF);

						// The log records the negated value, so a Depth cell of 50 is logged as
						// -50.0.
						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + (-dtDepthLocalRF).ToString("F1"));
						break;
					}

					case "PulsePositionMode":
					{
						// The mode is applied only when no other beacon holds the neighbouring
						// addresses it needs. On a clash, the user is told which addresses are
						// taken, the cell is reverted, Apply is disabled and the method returns
						// false.
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						var selectedOption = dataCellState.GetData() as NameIDPair;

						List<int> clashingAddresses = CheckAddressOverlap(iBeacon, selectedOption);

						if (clashingAddresses.Count == 0)
						{
							// The option's ID is cast directly to CompattDataReplyType, so the
							// option list's IDs must match that enum's values.
							newBeaconProperties.DataReplyType = (CompattDataReplyType) selectedOption.ID;
							BeaconPropertiesHaveChanged = true;
							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + selectedOption.Name);
						}
						else
						{
							// Any clashing mode other than the depth one is reported as the angle
							// mode. CheckAddressOverlap only returns clashes for those two modes.
							bool isDepth = selectedOption.ID == (long) CompattDataReplyType.EnablePulsePositionDepth;
							string msg = "You cannot set " + (isDepth ? "Pulse Position Depth" : "Pulse Position Angle") + " on beacon " + iBeacon.Address.Value + " because the\r\n" +
							             "required adjacent beacon addresses are already occupied by beacon(s)";
							foreach (int clashingAddress in clashingAddresses)
							{
								msg += " " + clashingAddress;
							}

							msg += ".";

							// Blocks until the user dismisses the message, and only then is the
							// cell reverted.
							MessageForm.ShowDialog(msg, System.Windows.Forms.MessageBoxButtons.OK);
							dataCellState.UndoChanges();
							EnableDisableApplyButton(false);
						}

						break;
					}

					case "SensorBeaconStyle":
					{
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						var dataFusionOption = dataCellState.GetData() as NameIDPair;

						// The option's ID is cast directly to BeaconStyle, so the option IDs must
						// match that enum's values.
						newBeaconProperties.BeaconStyle = (BeaconStyle) dataFusionOption.ID;
						BeaconPropertiesHaveChanged = true;
						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + dataFusionOption.Name);

						break;
					}

					case "SensorStandardDeviation":
					{
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						double depthSensorStandardDeviation = (double) dataCellState.GetData();

						newBeaconProperties.DepthSensorStdDev = depthSensorStandardDeviation;
						BeaconPropertiesHaveChanged = true;
						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + depthSensorStandardDeviation.ToString("F3"));
						break;
					}

					case "SensorDepthOffset":
					{
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						double depthSensorOffset = (double) dataCellState.GetData();

						newBeaconProperties.DepthSensorOffset = depthSensorOffset;
						BeaconPropertiesHaveChanged = true;
						m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + depthSensorOffset.ToString("F3"));
						break;
					}

					case "SensorDepthAiding":
					{
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						var matchingDepthDevice = dataCellState.GetData() as NameUIDPair;

						// Manual depth aiding needs a valid manual depth already present in this
						// row's SensorManualDepth cell. A null, non-double or NaN value rejects
						// the choice with a message and reverts the cell, leaving the selected
						// depth device unchanged.
						if (matchingDepthDevice.UID == DepthDeviceUID.Manual)
						{
							// check to see if we have a manual depth
							object manualDepth = GetCell(BeaconTab.SensorsConfig, iRF.GetUID().Value, "SensorManualDepth").GetData();
							if (manualDepth != null && manualDepth is double && !double.IsNaN((double)manualDepth))
							{
								iRF.SetSelectedDepthDeviceUID(matchingDepthDevice.UID as DeviceUID);
								m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + matchingDepthDevice.Name);
							}
							else
							{
								// The dialog is owned by the window that hosts this panel.
								WpfMessage.ShowDialog("Manual depth aiding was selected for beacon " + name + "\r\n" +
													  "but no manual depth was specified.\r\n\r\n" +
													  "Please try again.",
													  WpfMessageBoxStyle.OKOnly,
													  Window.GetWindow(this),
													  true);

								dataCellState.UndoChanges();
							}								
						}
						else
						{
							// Choosing any device other than Manual turns manual depth off before
							// that device is selected.
							iRF.DisableManualDepth();
							iRF.SetSelectedDepthDeviceUID(matchingDepthDevice.UID as DeviceUID);
							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + matchingDepthDevice.Name);
						}

						break;
					}

					case "SensorManualDepth":
					{
						if (dataCellState.CurrentState != ModificationState.UserModified || dataCellState.GetData() == null)
						{
							break;//=========>
						}

						double manualDepth = (double) dataCellState.GetData();

						// A manual depth is pushed to the frame only while the row's depth aiding
						// cell is set to Manual; otherwise the value stays only in the cell.
						var matchingDepthDevice = GetCell(BeaconTab.SensorsConfig, iRF.GetUID().Value, "SensorDepthAiding").GetData() as NameUIDPair;

						if (matchingDepthDevice != null && matchingDepthDevice.UID == DepthDeviceUID.Manual)
						{
							iRF.EnableManualDepth(manualDepth);
							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + manualDepth);
						}

						break;
					}

					case "BatteryTiltOverride":
					{
						// The desired settings are written and the override is sent only when the
						// checkbox differs from the beacon's current flag, so re-applying an
						// unchanged checkbox does nothing. This path never touches
						// newBeaconProperties, so it returns false.
						var batteryTiltCell = GetCell(BeaconTab.Main, dataCellState.DataRowState.ID, "BatteryTiltOverride");
						if (iBeacon != null && iBeaconProperties != null && iBeaconProperties.BatteryTiltFlagOverride != batteryTiltCell.DataCellData.Checked)
						{
							iBeacon.GetDesiredSettings().BatteryTiltFlagOverride = batteryTiltCell.DataCellData.Checked;
							iBeacon.BatteryTiltOverride(true);
							m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + batteryTiltCell.DataCellData.Checked);
						}

						break;
					}
					case "Activity Time":
					{
						// Data in the cell that is not an ActivityTime leaves the properties
						// untouched and the change flag unset.
						var activity = GetCell(BeaconTab.AdditionalStatus, dataCellState.DataRowState.ID, "Activity Time");
						if (newBeaconProperties != null)
						{
							var desiredActivityTime = activity.DataCellData.Data as ActivityTime;
							if (desiredActivityTime != null)
							{
								newBeaconProperties.ActivityTime = desiredActivityTime.ActivityIndex;
								m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + name + " : " + columnIdentifier + " = " + activity.DataCellData.Checked);
								BeaconPropertiesHaveChanged = true;
							}
						}
						break;
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			// Reached on every path past the lock check, including rejected, reverted and failed
			// edits.
			dataCellState.ClearUserModified();

			return BeaconPropertiesHaveChanged;
		}

		/// <summary>
		/// Keeps the result inside the same hundred as baseAddress and steps reserveOffset places
		/// forward through the cycle 1 to 14 of that hundred, wrapping from 14 back to 1. For
		/// example, 213 with offset 1 gives 200 + (13 % 14) + 1 = 214, and with offset 2 gives 200
		/// + (14 % 14) + 1 = 201.
		/// </summary>
		private int GenerateModulo14Address(int baseAddress, int reserveOffset)
		{
			// Calculate the base address (hundreds part)
			int baseDecimal = baseAddress / 100 * 100;

			// Calculate the offset address within the modulo 14 range
			int offsetAddress = ((baseAddress - baseDecimal - 1 + reserveOffset) % 14) + 1;

			// Combine base and offset addresses
			return baseDecimal + offsetAddress;
		}

		/// <summary>
		/// Returns the neighbouring addresses that some beacon already holds: the next address in
		/// the beacon's cycle for the depth mode, and the next two for the position mode. Any other
		/// mode returns an empty list, which the caller treats as no clash.
		/// </summary>
		private List<int> CheckAddressOverlap(IBeacon iBeacon, NameIDPair ppm)
		{
			// check which mode is being set. If PPA or PPD, then apply spacing check
			List<int> clashingAddresses = new List<int>(5);

			// Despite its name, this holds the beacon's own current address, which is the base for
			// the neighbouring addresses.
			int selectedOption = iBeacon.Address.Value;

			if (ppm.ID == (long) CompattDataReplyType.EnablePulsePositionDepth)
			{
				int addressMin1 = GenerateModulo14Address(selectedOption, 1);

				if (IsAddressInUse(addressMin1))
				{
					clashingAddresses.Add(addressMin1);
				}
			}
			else if (ppm.ID == (long) CompattDataReplyType.PulsedPositionalDataAngle)
			{
				// generate our adjacent addresses
				int addressMin1 = GenerateModulo14Address(selectedOption, 1);
				int addressMin2 = GenerateModulo14Address(selectedOption, 2);

				if (IsAddressInUse(addressMin1))
				{
					clashingAddresses.Add(addressMin1);
				}

				if (IsAddressInUse(addressMin2))
				{
					clashingAddresses.Add(addressMin2);
				}
			}

			return clashingAddresses;
		}

		private bool IsAddressInUse(int nAddress)
		{
			bool isAddressInUse = false;

			// Checks every beacon frame known to the reference frame manager by its device's
			// current address; the first match ends the search.
			var allBeaconUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID));

			foreach (ReferenceFrameUID frameUID in allBeaconUIDs)
			{
				// See if a beacon has the requested address
				var iBeaconToCheck = m_DeviceProvider.GetDevice(frameUID as DeviceUID) as IBeacon;               
            
				if (iBeaconToCheck.Address.Value == nAddress)
				{
					isAddressInUse = true;
					break; // no need to check the others
				}
			}

			return isAddressInUse;
		}

		/// <summary>
		/// Does nothing when element is null. A failure while writing is logged, and any attributes
		/// already added stay in place.
		/// </summary>
		public void SaveXML(ref XmlDocument doc, ref XmlElement element)
		{
			if (element == null)
			{
				return;//=======>
			}

			try
			{
				// The tab is stored by position, so restoring it depends on the tabs keeping the
				// same order.
				int selectedTabIndex = m_TabControl.SelectedIndex;
				XMLHelper.SaveAttribute(ref doc, ref element, "SelectedTabIndex", selectedTabIndex);

				XMLHelper.SaveEnumAttribute(ref doc, ref element, "ExpandCollapseState", m_ExpandCollapseState);

				// Each tree writes its own attributes, prefixed with the tree's name, so all seven
				// trees share one element without their keys colliding.
				SaveTreeViewExpandedCollapsedState(ref doc, ref element, m_ScrollingTreeViewMain);
				SaveTreeViewExpandedCollapsedState(ref doc, ref element, m_ScrollingTreeViewTracking);
				SaveTreeViewExpandedCollapsedState(ref doc, ref element, m_ScrollingTreeViewAdvanced);
				SaveTreeViewExpandedCollapsedState(ref doc, ref element, m_ScrollingTreeViewSensorsConfig);
				SaveTreeViewExpandedCollapsedState(ref doc, ref element, m_ScrollingTreeViewHardwareStatus);
				SaveTreeViewExpandedCollapsedState(ref doc, ref element, m_ScrollingTreeViewAdditionalStatus);
				SaveTreeViewExpandedCollapsedState(ref doc, ref element, m_ScrollingTreeViewSensorData);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Returns false only for a null element. Read failures are logged and still return true,
		/// keeping whatever was restored before the failure.
		/// </summary>
		public bool LoadXML(XmlElement element)
		{
			if (element == null)
			{
				return false;//=================>
			}
			try
			{
				// A missing attribute selects the first tab.
				m_TabControl.SelectedIndex = XMLHelper.LoadAttribute(element, "SelectedTabIndex", 0);

				var expandCollapseState = XMLHelper.LoadEnumAttribute(element, "ExpandCollapseState", ExpandCollapseState.Collapsed, false);
				// The saved overall state is replayed through the expand and collapse image
				// handlers with null arguments, so those handlers must not use their sender or
				// event args. A missing attribute counts as collapsed.
				if (expandCollapseState == ExpandCollapseState.Collapsed)
				{
					m_CollapseImage_PreviewMouseDown(null, null);
				}
				else
				{
					m_ExpandImage_PreviewMouseDown(null, null);
				}
				
				// Per-category states load after the overall expand or collapse, so the saved
				// values override it. CollapseQuickTrackCategory runs last, after every saved
				// state has been applied.
				LoadTreeViewExpandedCollapsedState(element, m_ScrollingTreeViewMain);
				LoadTreeViewExpandedCollapsedState(element, m_ScrollingTreeViewTracking);
				LoadTreeViewExpandedCollapsedState(element, m_ScrollingTreeViewAdvanced);
				LoadTreeViewExpandedCollapsedState(element, m_ScrollingTreeViewSensorsConfig);
				LoadTreeViewExpandedCollapsedState(element, m_ScrollingTreeViewHardwareStatus);
				LoadTreeViewExpandedCollapsedState(element, m_ScrollingTreeViewAdditionalStatus);
				LoadTreeViewExpandedCollapsedState(element, m_ScrollingTreeViewSensorData);
				CollapseQuickTrackCategory();
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return true;
		}

		/// <summary>
		/// Writes one boolean attribute per top-level category. The key is the tree's Name, an
		/// underscore and the header text, with spaces turned into underscores: a tree named TreeA
		/// with header "Sensor Data" gives TreeA_Sensor_Data. Only items whose Header is a
		/// ContentControl with content are saved. A top-level item that is not a
		/// HeaderedItemsControl makes the cast in the loop throw, which is logged and ends the
		/// loop.
		/// </summary>
		private void SaveTreeViewExpandedCollapsedState(ref XmlDocument doc, ref XmlElement element, ScrollingTreeView scrollingTree)
		{
			try
			{
				var treeView = scrollingTree.TreeView;
				foreach (HeaderedItemsControl item in treeView.Items)
				{
					if (item != null && item.Header != null)
					{
						ContentControl ccheader = item.Header as ContentControl;

						if (ccheader != null && ccheader.Content != null)
						{
							var s_Header = ccheader.Content as string;

							var tviCategoryItem = item as TreeViewItem;

							if (tviCategoryItem != null)
							{
								var isExpanded = tviCategoryItem.IsExpanded;

								string xmlAttrString = treeView.Name + "_" + s_Header;
								// Spaces are replaced because XML attribute names cannot contain
								// them.
								xmlAttrString = xmlAttrString.Replace(' ', '_');

								XMLHelper.SaveAttribute(ref doc, ref element, xmlAttrString, isExpanded);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Rebuilds the same keys as the save method, so renaming a header or a tree loses its
		/// saved state. A missing attribute collapses that category.
		/// </summary>
		private void LoadTreeViewExpandedCollapsedState(XmlElement element, ScrollingTreeView scrollingTree)
		{
			try
			{
				var treeView = scrollingTree.TreeView;
				foreach (HeaderedItemsControl item in treeView.Items)
				{
					if (item != null && item.Header != null)
					{
						ContentControl ccheader = item.Header as ContentControl;

						if (ccheader != null && ccheader.Content != null)
						{
							var s_Header = ccheader.Content as string;

							var tviCategoryItem = item as TreeViewItem;

							if (tviCategoryItem != null)
							{
								string xmlAttrString = treeView.Name + "_" + s_Header;
								xmlAttrString = xmlAttrString.Replace(' ', '_');

								bool isExpanded = XMLHelper.LoadAttribute(element, xmlAttrString, false);

								tviCategoryItem.IsExpanded = isExpanded;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Shows or hides the text-display and tracking-bar cells of one beacon's Tracking row, as
		/// the main UI host decides. A row without one of these cells skips that cell, and any
		/// failure is logged.
		/// </summary>
		private void ShowHide_TextAndTrackingCheckboxesForBeacon(DeviceUID beaconUID)
		{
			try
			{
				DataCellState onNavTextCell = GetCell(BeaconTab.Tracking, beaconUID.Value, "IsOnTextDisplay");
				DataCellState onTrackingBarCell = GetCell(BeaconTab.Tracking, beaconUID.Value, "IsOnTrackingBar");

				if (onNavTextCell != null)
				{
					onNavTextCell.IsVisible = m_MainUIHost.ShouldReferenceFrameAppearOnNavTextDisplay(beaconUID);
				}

				if (onTrackingBarCell != null)
				{
					onTrackingBarCell.IsVisible = m_MainUIHost.ShouldDisplayShowTrackingButtonForRF(beaconUID);
				}      
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

	}
}

/*
 * Reads beacon records from a handheld iWAND unit or an XML file, checks them, shows them in a
 * view and adds the chosen ones to the device set. The constructor creates the iWAND device and
 * subscribes DataImportHandler to its data import events. ConnectView picks a serial port, and
 * Connect subscribes to connection state and binds that port. When the unit reports it is
 * connected, Retrieve starts a read, and each batch of beacons is checked, turned into rows and
 * shown through SortByDate. Import then either creates new beacons through the reference frame
 * manager or updates registered ones, and pushes all the collected properties in one call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces.IWand;
using Jalderen.DeviceInterfaces.IWand.Data;
using Ixmebex.DeviceInterfaces.IWand.Enumerates;
using Ixmebex.DeviceInterfaces.IWand.Events;
using Ixmebex.DeviceInterfaces.IWand.Presenter;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using DeviceManager.Interface;

namespace IWandControls
{
	/// <summary>
	/// Holds the view, the device provider and the per-session beacon lists; each public entry
	/// point logs its exceptions instead of raising them to the view.
	/// </summary>
	public class IWandPresenter : IiWandPresenter, IPresenter<IiWandPresenter, IiWandView>
	{
		/// <summary>
		/// UID of the iWAND device made by CreateWand; set to null once the provider reports that
		/// device removed, which stops Connect, Retrieve and RetrieveFromFile from doing anything.
		/// </summary>
		private DeviceUID m_iDeviceUID = null;
		private IiWandView m_iWandView;
		private readonly IDeviceProvider m_iDeviceProvider;
		private readonly IReferenceFrameManager m_iReferenceFramemanager;
		/// <summary>
		/// Flipped by every SortByDate call before sorting, so it records the order that was just
		/// applied, not the next one.
		/// </summary>
		private bool m_bSortAscending = true;
		private string m_sCommunicationPort = string.Empty;
		/// <summary>
		/// Raw properties of every beacon accepted from a read; Import looks them up by BeaconID to
		/// build or update devices.
		/// </summary>
		private List<LPTBeaconProperties> m_ImportedBeaconList = new List<LPTBeaconProperties>();
		/// <summary>
		/// Display rows, one per beacon UID; a read never adds a second row for a UID already
		/// present.
		/// </summary>
		private List<iWandBeaconPropertyContainer> m_WandBeaconList = new List<iWandBeaconPropertyContainer>();
		/// <summary>
		/// Next row handle; each new row takes the current value and then increments it, so handles
		/// stay unique for the presenter's lifetime.
		/// </summary>
		private long m_nLocalHandle;
		/// <summary>
		/// Set by RetrieveFromFile so an empty import can be reported as a file failure; cleared by
		/// the next batch or by Import with handles.
		/// </summary>
		private bool m_bImportingFromFile;
		/// <summary>
		/// The beacon type used when navigation-only beacons are imported as a substitute type.
		/// </summary>
		private DeviceTypeInformation m_sixGBeaconInformation;

		public DeviceTypeInformation CurrentBeaconType
		{
			get { return m_sixGBeaconInformation; }
			set { m_sixGBeaconInformation = value; }
		}

		/// <summary>
		/// Exceptions are logged and construction still completes, so the fields may be left null
		/// or partly set.
		/// </summary>
		public IWandPresenter(IDeviceProvider iDeviceProvider, IReferenceFrameManager iReferenceFrameManager)
		{
			try
			{
				m_iDeviceProvider = iDeviceProvider;
				m_iReferenceFramemanager = iReferenceFrameManager;
				m_iDeviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);
				// Prefers the product's default type; if it is not among the 6G beacon types, the
				// first available one is used instead, and the field stays null only when the list
				// is empty.
				Type defaultType = ProductSettings.SupportsAvtrak6NanoBeacons ? typeof(AvTrak6Nano) : typeof(Compatt6);
				List<DeviceTypeInformation> sixGBeacons = GetAllSixGBeaconInformation();
				m_sixGBeaconInformation = sixGBeacons.Find(o => o.Type == defaultType);
				if (m_sixGBeaconInformation == null && sixGBeacons.Count > 0)
				{
					m_sixGBeaconInformation = sixGBeacons[0];
				}
				CreateWand();
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		private List<DeviceTypeInformation> GetAllSixGBeaconInformation()
		{
			// Keeps only the beacon types flagged as 6G devices, leaving out WSM6.
			return m_iDeviceProvider.GetAvailableDeviceForType(typeof (BeaconDeviceUID)).FindAll(o => o.Is6GDevice).Where(x => x.Type != typeof (WSM6)).ToList();
		}

		/// <summary>
		/// Returns the same 6G type list as boxed objects for a combo box; it comes back empty on
		/// failure.
		/// </summary>
		public List<Object> BeaconTypeComboBox_ContentEnumerator(Object sender)
		{
			List<Object> types = new List<object>();
			try
			{
				List<DeviceTypeInformation> sixGBeacons = GetAllSixGBeaconInformation();
				if ((sixGBeacons != null) && (sixGBeacons.Count > 0))
				{
					foreach (DeviceTypeInformation deviceType in sixGBeacons)
					{
						types.Add(deviceType);
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
			return types;
		}

		/// <summary>
		/// Each event is checked on its own, so a failure on one item does not stop the rest from
		/// being handled.
		/// </summary>
		private void DeviceInstanceRemovedHandler(Object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				try
				{
					var dirEA = ea as DeviceInstanceRemovedEventArgs;
					if (dirEA != null && dirEA.UID == m_iDeviceUID)
					{
						m_iDeviceUID = null;
					}
				}
				catch (Exception exc)
				{
					WindowsEvent.Log(exc);
				}
			}
		}

		/// <summary>
		/// Maps the device's connection state onto the view's states, and any value it does not
		/// handle is shown as NotSupported. Nothing happens while no view is attached.
		/// </summary>
		private void ConnectionStateHandler(Object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				try
				{
					if (m_iWandView == null)
					{
						return;
					}
					var ixmebex = ea as iWandConnectedEventArgs;
					if (ixmebex != null)
					{
						switch (ixmebex.Connected)
						{
							case WandState.WandConnected:
								m_iWandView.SetWandState(iWandState.Connected);
								// A new connection starts a read at once, so rows come in through
								// DataImportHandler without any further call from the user.
								Retrieve();
								break;
							case WandState.NotConnected:
								m_iWandView.SetWandState(iWandState.NotConnected);
								break;
							case WandState.NotReady:
								m_iWandView.SetWandState(iWandState.NotReady);
								break;
							default:
								m_iWandView.SetWandState(iWandState.NotSupported);
								break;
						}
					}
				}
				catch (Exception exc)
				{
					WindowsEvent.Log(exc);
				}
			}
		}

		/// <summary>
		/// Toggles the flag and then sorts by LastUpdateTime. When the flag becomes true, the
		/// newest rows come first; when it becomes false, the oldest come first. The list is then
		/// sent to the view.
		/// </summary>
		public void SortByDate()
		{
			try
			{
				m_bSortAscending = !m_bSortAscending;
				if (m_bSortAscending)
				{
					m_WandBeaconList.Sort(delegate(iWandBeaconPropertyContainer x, iWandBeaconPropertyContainer y)
					{
						return y.LastUpdateTime.CompareTo(x.LastUpdateTime);
					});
				}
				else
				{
					m_WandBeaconList.Sort(delegate(iWandBeaconPropertyContainer x, iWandBeaconPropertyContainer y)
					{
						return x.LastUpdateTime.CompareTo(y.LastUpdateTime);
					});
				}
				PublishImportedBeaconData();
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// Builds display rows from a batch of beacons raised by the device, whether read from the
		/// unit or from a file. An empty batch only produces a warning, and the text of that
		/// warning depends on m_bImportingFromFile.
		/// </summary>
		private void DataImportHandler(Object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs eventArgs in eaList)
			{
				try
				{
					IWandDataImportEventArgs iWandEventArgs = eventArgs as IWandDataImportEventArgs;
					if (iWandEventArgs.BeaconList.Count == 0)
					{
						if (m_iWandView != null)
						{
							if (m_bImportingFromFile)
							{
								m_iWandView.DisplayConfigurationWarnings("Import from file failed.\r\n\r\nCheck that the XML file is a valid iWAND file", false);
								m_bImportingFromFile = false;
							}
							else
							{
								m_iWandView.DisplayConfigurationWarnings("No beacons were found on iWAND device", false);
							}
						}
					}
					else
					{
						m_bImportingFromFile = false;
						if (iWandEventArgs != null)
						{
							//Get the currently configured Frequency Bands
							List<ITransceiver> transceivers = m_iDeviceProvider.GetDeviceListByType<ITransceiver>();
							// These are the bands a beacon must match. Transceivers of generation
							// ix are ignored. With no other transceiver present, bands A, B and C
							// are all accepted; otherwise each set band is counted once and NotSet
							// is skipped.
							List<Frequency_Band> configuredFrequencyBands = new List<Frequency_Band>();

							transceivers.RemoveAll(x => x.GetCurrentSettings().Generation == DeviceGeneration.ix);

							if (transceivers.Count == 0)
							{
								configuredFrequencyBands.AddRange( new List<Frequency_Band>() { Frequency_Band.MF, Frequency_Band.LMF, Frequency_Band.HF } );
							}
							else
							{
								foreach (ITransceiver transceiver in transceivers)
								{
									Frequency_Band FB = transceiver.GetCurrentSettings().FrequencyBand;
									if (FB != Frequency_Band.NotSet)
									{
										if (!configuredFrequencyBands.Contains(FB))
										{
											configuredFrequencyBands.Add(FB);
										}
									}
								}
							}

							// Beacons whose UID already has a row are skipped, so running the read
							// again adds only new beacons.
							for (int i = 0; i < iWandEventArgs.BeaconList.Count; i++)
							{
								LPTBeaconProperties beacon = iWandEventArgs.BeaconList[i];
								if (m_WandBeaconList.Find(b => b.UniqueID == iWandEventArgs.BeaconList[i].BeaconID) == null)
								{
									m_ImportedBeaconList.Add(beacon);

									// Update when a registered beacon already has this UID,
									// otherwise New; Import uses this to pick between creating and
									// updating a device.
									iWandImportMode importType = GetImportType(beacon.BeaconID);
									String sUID = beacon.BeaconID;
									String sBeaconAddress = beacon.Address.ToString();
									String sInterrogateChannel = String.Empty;
									String sReplyChannel = String.Empty;
									Frequency_Band FB = beacon.FrequencyBand;
									if (beacon.InterrogateChannel != null)
									{
										sInterrogateChannel = beacon.InterrogateChannel.ToString();
									}
									if (beacon.ReplyChannel != null)
									{
										sReplyChannel = beacon.ReplyChannel.ToString();
									}
									// The turnaround time is formatted with one decimal, so 12
									// becomes "12.0". Because the duplicate check compares these
									// strings, values such as 12.0 and 12.04 count as the same
									// turnaround time.
									String sBeaconTAT = beacon.TurnAroundTime.ToString("F1");
									String sBeaconType = beacon.BeaconTypeString;
									CommonTime lastUpdated = beacon.LastUpdateFromIWand;
									List<ErrorStates> lstErrors = new List<ErrorStates>();

									//currently configured frequency band does not match imported beacons
									if (!configuredFrequencyBands.Contains(FB))
									{
										lstErrors.Add(ErrorStates.FrequencyBandReject);
									}

									// The clash checks look only at rows already in the list,
									// including those added earlier in this same batch. The first
									// beacon with a given address or turnaround time is not
									// flagged; later ones are.
									if (m_WandBeaconList.Find(b => b.BeaconAddress == sBeaconAddress) != null)
									{
										lstErrors.Add(ErrorStates.Duplication_Address);
									}

									if (m_WandBeaconList.Find(b => b.TurnAroundTime == sBeaconTAT) != null)
									{
										lstErrors.Add(ErrorStates.Duplication_TurnaroundTime);
									}

									Supported sixGSupport = ProtocolHelper.IsBeaconSupported(beacon);
									// The type is matched to an available beacon type by name,
									// ignoring case.
									DeviceTypeInformation beaconType = m_iDeviceProvider.GetAvailableDeviceForType(typeof (BeaconDeviceUID)).Find(t => String.Equals(t.Name.ToString(CultureInfo.InvariantCulture), sBeaconType, StringComparison.CurrentCultureIgnoreCase));
									// A supported beacon with no matching type is flagged
									// Unknown_Type, and an unsupported one is flagged
									// Not_Supported. OnlyForNavigation adds no error here because
									// Import deals with it.
									switch (sixGSupport)
									{
										case Supported.Yes:
											if (beaconType == null)
											{
												lstErrors.Add(ErrorStates.Unknown_Type);
											}
											break;

										case Supported.No:
											lstErrors.Add(ErrorStates.Not_Supported);
											break;
									}

									// A null channel turns into an empty string above, so a
									// missing interrogate or reply channel is reported here as
									// Invalid_Response.
									if ((beaconType != null && String.IsNullOrEmpty(sBeaconType))
										|| String.IsNullOrEmpty(sUID)
										|| String.IsNullOrEmpty(sBeaconAddress)
										|| String.IsNullOrEmpty(sInterrogateChannel)
										|| String.IsNullOrEmpty(sReplyChannel)
										|| String.IsNullOrEmpty(sBeaconTAT))
									{
										lstErrors.Add(ErrorStates.Invalid_Response);
									}

									// The row keeps its errors and support level for the view, and
									// gets the next local handle so a selection can later be
									// traced back to it.
									m_WandBeaconList.Add(new iWandBeaconPropertyContainer(importType,
										sBeaconType,
										sUID,
										sBeaconAddress,
										sInterrogateChannel,
										sReplyChannel,
										sBeaconTAT,
										lastUpdated,
										lstErrors,
										sixGSupport,
										FB,
										m_nLocalHandle++));
								}
							}
							// Setting the flag to false means the SortByDate call below flips it
							// to true, so a new batch is always shown newest first.
							m_bSortAscending = false;
						}
						SortByDate();
					}
				}
				catch (Exception exc)
				{
					WindowsEvent.Log(exc);
				}
			}
		}

		/// <summary>
		/// Sends the whole row list, which replaces what the view shows.
		/// </summary>
		private void PublishImportedBeaconData()
		{
			try
			{
				m_iWandView.PopulateImportedBeacons(m_WandBeaconList);
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// Compares UIDs after ToUpper, so "ab12" matches "AB12". If the lookup throws, the result
		/// stays New.
		/// </summary>
		private iWandImportMode GetImportType(string sBeaconUID)
		{
			iWandImportMode importType = iWandImportMode.New;
			try
			{
				List<Ixmebex.DeviceManager.BeaconInterface.IBeacon> beacons = m_iDeviceProvider.GetDeviceListByType<Ixmebex.DeviceManager.BeaconInterface.IBeacon>();
				for (int i = 0; i < beacons.Count; i++)
				{
					if (beacons[i].GetCurrentSettings().BeaconID.ToUpper() == sBeaconUID.ToUpper())
					{
						importType = iWandImportMode.Update;
						break;
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
			return importType;
		}

		/// <summary>
		/// Creates the iWAND device with the current port, which is still empty when called from
		/// the constructor, and subscribes DataImportHandler so that every later read leads to the
		/// row-building code.
		/// </summary>
		private void CreateWand()
		{
			try
			{
				CreateNewDeviceInformation info = new CreateNewDeviceInformation(
				m_iDeviceProvider.GetAvailableDeviceForType(typeof(TransceiverDeviceUID)).Find(t => t.Type.ToString().Contains("iWAND")).Type, m_sCommunicationPort, string.Empty, false);

				m_iDeviceUID = m_iDeviceProvider.CreateDevice(typeof (TransceiverDeviceUID), info, "iWAND");
				var device = m_iDeviceProvider.GetDevice(m_iDeviceUID) as IiWand;
				device.SubscribeTo_DataImport(DataImportHandler, 0);
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// Sets the view to NotConnected until the device reports its state. Unsubscribing before
		/// subscribing keeps the handler registered only once across repeated calls. Assigning the
		/// port channel then starts the device's connection.
		/// </summary>
		public void Connect()
		{
			try
			{
				if (m_iDeviceUID != null)
				{
					if (m_iWandView != null)
					{
						m_iWandView.SetWandState(iWandState.NotConnected);
					}
					IiWand iWand = m_iDeviceProvider.GetDevice(m_iDeviceUID) as IiWand;
					iWand.UnSubscribeTo_ConnectionState(ConnectionStateHandler);
					iWand.SubScribeTo_ConnectionState(ConnectionStateHandler, 0);
					m_iDeviceProvider.AssignDataChannel(m_iDeviceUID, m_sCommunicationPort, PortAllocation.Primary);
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		public void Disconnect()
		{
		}

		/// <summary>
		/// Returns the first row whose UID matches exactly, case included, or null if none does.
		/// </summary>
		private iWandBeaconPropertyContainer GetPropertyContainerFromID(String sBeaconUID)
		{
			iWandBeaconPropertyContainer propertyContainer = null;
			try
			{
				for (int i = 0; i < m_WandBeaconList.Count; i++)
				{
					if (String.Compare(m_WandBeaconList[i].UniqueID, sBeaconUID) == 0)
					{
						propertyContainer = m_WandBeaconList[i];
						break;
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
			return propertyContainer;
		}

		/// <summary>
		/// Returns the first stored raw record with this exact BeaconID, or null if none does.
		/// </summary>
		private LPTBeaconProperties GetBeaconPropertiesFromID(String sBeaconUID)
		{
			LPTBeaconProperties beaconProperties = null;
			try
			{
				for (int i = 0; i < m_ImportedBeaconList.Count; i++)
				{
					if (String.Compare(m_ImportedBeaconList[i].BeaconID, sBeaconUID) == 0)
					{
						beaconProperties = m_ImportedBeaconList[i];
						break;
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
			return beaconProperties;
		}

		/// <summary>
		/// Turns the selected rows into devices: New rows are created through the reference frame
		/// manager, and Update rows have their settings forced onto a registered device. Every set
		/// of properties that is touched is pushed in one call at the end, and then the view is
		/// detached.
		/// </summary>
		public void Import(IEnumerable<iWandBeaconPropertyContainer> importBeacons)
		{
			try
			{
				m_iDeviceProvider.GetAvailableDeviceForType(typeof (BeaconDeviceUID));
				Ixmebex.DeviceManager.Interface.IDevice device = null;
				bool replaceWithSixGbeacons = false;

				// Counts used by the progress bar; with four beacons, the second pass reports
				// (2/4)*100 = 50.
				double totalBeaconCount = importBeacons.Count();
				double curBeaconCount = 0;

				string unsupportedBeaconsString = string.Empty;
				// Lists the navigation-only types as bullet lines; if there are any, the user is
				// asked once, before the loop, whether to import them as the default 6G type.
				foreach (var ibeacon in importBeacons)
				{
					if (ibeacon.IsSupported == Supported.OnlyForNavigation)
					{
						unsupportedBeaconsString += String.Format(" ● {0}\r\n", ibeacon.Type);
					}
				}

				// The string is a sequence of characters, so Any is true once at least one bullet
				// line has been added.
				if (unsupportedBeaconsString.Any())
				{
					replaceWithSixGbeacons = m_iWandView.DisplayConfigurationWarnings(string.Format("The following types are only supported for navigation.\r\n\r\n{0}\r\nWould you like to import them as {1}", unsupportedBeaconsString, m_sixGBeaconInformation), true);
				}

				List<DiscoveredBeacon> updatedBeacons = new List<DiscoveredBeacon>();
				List<LPTBeaconProperties> updatedBeaconList = new List<LPTBeaconProperties>();
				LPTBeaconProperties beaconPropertires;
				foreach (var ibeacon in importBeacons)
				{
					m_iWandView.UpdateProgressBar((++curBeaconCount/totalBeaconCount)*100);

					beaconPropertires = GetBeaconPropertiesFromID(ibeacon.UniqueID);
					iWandImportMode importType = ibeacon.ImportType;
					switch (importType)
					{
						case iWandImportMode.New:
							{
								// The row is marked Update, so the same row imported again goes
								// through the update path.
								iWandBeaconPropertyContainer ic = GetPropertyContainerFromID(ibeacon.UniqueID);
								if (ic != null)
								{
									ic.ImportType = ic.ImportType = iWandImportMode.Update;
								}

								// Unsupported beacons, and rows with no stored raw record, are
								// skipped and no device is created for them.
								if (beaconPropertires != null && ibeacon.IsSupported != Supported.No)
								{
									string deviceType = beaconPropertires.BeaconTypeString;
									bool importAsDefaultBeacon = false;
									// Only if the user agreed are navigation-only beacons given
									// the default type, and the ImportAsDefaultBeacon flag is set
									// on them.
									if (replaceWithSixGbeacons && (ibeacon.IsSupported == Supported.OnlyForNavigation))
									{
										deviceType = m_sixGBeaconInformation.ToString();
										//DON'T REMOVE THIS! This will mark the 'untested' beacons to be imported as the default\favourite avtrak6 type
										importAsDefaultBeacon = true;
									}
									//construct new DiscoveredBeacon for CreateDiscoveredBeacons

									DiscoveredBeacon discoveredBeacon = new DiscoveredBeacon();
									discoveredBeacon.UICategory = ReferenceFrameData.UICategoryIWAND;
									discoveredBeacon.BeaconType = deviceType;
									discoveredBeacon.Address = beaconPropertires.Address.Value;
									discoveredBeacon.ImportAsDefaultBeacon = importAsDefaultBeacon;
									discoveredBeacon.InterrogateChannel = beaconPropertires.InterrogateChannel;
									discoveredBeacon.ReplyChannel = beaconPropertires.ReplyChannel;
									discoveredBeacon.TurnAroundTimeMS = beaconPropertires.TurnAroundTime;
									discoveredBeacon.TransducerType = beaconPropertires.TransducerType;
									discoveredBeacon.ReleaseType = beaconPropertires.ReleaseFitted;
									discoveredBeacon.FirmwareVersion = beaconPropertires.FirmwareVersion;
									discoveredBeacon.UID = beaconPropertires.BeaconID;
									discoveredBeacon.SensorsFitted = beaconPropertires.Sensors;
									discoveredBeacon.BatteryVoltage = beaconPropertires.BatteryVoltage;
									discoveredBeacon.BatteryCount = beaconPropertires.BatteryCount;
									discoveredBeacon.BatteryLow = beaconPropertires.BatteryLow;
									discoveredBeacon.BatteryTiltFlagOverride  = beaconPropertires.BatteryTiltFlagOverride;
									discoveredBeacon.BatteryType = beaconPropertires.BatteryType;
									discoveredBeacon.BatteryRemaining = beaconPropertires.BatteryRemaining;
									discoveredBeacon.LastUpdate = beaconPropertires.LastUpdateFromIWand;

									updatedBeacons.Add(discoveredBeacon);
								}
							}
							break;

						// Finds the registered beacon with the same BeaconID, compared ignoring case,
						// and forces the imported settings onto it. This happens only when the
						// reference frame manager returns that device.
						case iWandImportMode.Update:
							{
								var beaconsList = m_iDeviceProvider.GetDeviceListByType<Ixmebex.DeviceManager.BeaconInterface.IBeacon>();
								DeviceUID beaconDevice = null;
								for (int i = 0; i < beaconsList.Count(); i++)
								{
									if (string.Compare(beaconsList[i].GetCurrentSettings().BeaconID, beaconPropertires.BeaconID, StringComparison.OrdinalIgnoreCase) == 0)
									{
										beaconDevice = beaconsList[i].GetCurrentSettings().DeviceUID;
										break;
									}	
								}

								device = m_iReferenceFramemanager.GetDevice(beaconDevice);
								Thread.Sleep(200); // if the network is not built yet, we need to wait a little for the network to get started

								if (device != null)
								{
									if (beaconPropertires != null)
									{
										beaconPropertires.DeviceUID = beaconDevice;
										beaconPropertires.ForceSettings = true;
										updatedBeaconList.Add(beaconPropertires);
									}
								}
							}
							break;
					}


					//Check to see if any items to import
					if (updatedBeacons.Count > 0) 
					{
					// This block sits inside the per-beacon loop and the list is cleared after
					// creation, so each new beacon is created in its own call. The counts are
					// nullable, so if either one is null the sum is null, the comparison is false
					// and no warning is shown; for example, with a cap of 32, 30 in the tree plus
					// 5 requested would exceed it.
					int? beaconsInTree = m_iDeviceProvider.GetDevicesByType(typeof(BeaconDeviceUID))?.Count;
					int? beaconsToConvert = updatedBeacons?.Count;

					string sBeactonText = beaconsToConvert > 1 ? "Beacons" : "Beacon";

					//These values can be null so I am just checking it isn't null on either item before passing it to the check. 
					if ((beaconsInTree + beaconsToConvert) > ProductSettings.MaximumNumberOfBeaconsSupported())
					{
						//Show this warning
						m_iWandView.DisplayConfigurationWarnings(string.Format("{0} could not be added. The application is limited to {1} beacons.\r\n\r\n(The application contains already {2} beacons and you are requesting {3} more)",
						sBeactonText,
						ProductSettings.MaximumNumberOfBeaconsSupported(),
						beaconsInTree,
						beaconsToConvert),
						false);
						updatedBeacons.Clear();
						continue;
					}
					// Creates the beacons under the UI category set on each one and returns their
					// reference frame UIDs.
					List<ReferenceFrameUID> importedBeaconUIDList = m_iReferenceFramemanager.CreateDiscoveredBeacons(updatedBeacons, "iW");
					updatedBeacons.Clear();

					Thread.Sleep(200); // if the network is not built yet, we need to wait a little for the network to get started

					//Ideally we need to know the DeviceUIDS of all the discovered beacons so we can send the network the properites, but since we do not know what
					//the DeviceUID for the newly created beacons, we should workout, so we can continue.
					foreach (ReferenceFrameUID UID in importedBeaconUIDList)
					{
						// The UIDs of the new devices are only known after creation, so the
						// current beacon's record gets its device UID and ForceSettings here. The
						// Contains check keeps the record from being queued twice.
						device = m_iReferenceFramemanager.GetDevice(UID as DeviceUID);
						DeviceUID deviceUID = UID as DeviceUID;

						if (device != null)
						{
							if (beaconPropertires != null)
							{
								beaconPropertires.DeviceUID = deviceUID;
								beaconPropertires.ForceSettings = true;
								if (!updatedBeaconList.Contains(beaconPropertires))
								{
									updatedBeaconList.Add(beaconPropertires);
								}
							}
						}
					}
					}
				}

				// Every forced update is applied in one call, after all the selected beacons have
				// been processed.
				m_iDeviceProvider.GetPropertyController().UpdateDeviceProperties(updatedBeaconList);

				m_iWandView.DetachFromPresenter();
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// Only asks the device to read; the results arrive later through DataImportHandler.
		/// </summary>
		public void Retrieve()
		{
			try
			{
				if (m_iDeviceUID != null)
				{
					IiWand iWandDevice = m_iDeviceProvider.GetDevice(m_iDeviceUID) as IiWand;
					if (iWandDevice != null)
					{
						iWandDevice.Import();
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		public void RetrieveFromFile(string sFileName)
		{
			try
			{
				if (m_iDeviceUID != null)
				{
					IiWand IWandDevice = m_iDeviceProvider.GetDevice(m_iDeviceUID) as IiWand;
					if (IWandDevice != null)
					{
						// Set before the read so that an empty result is reported as a file
						// failure.
						m_bImportingFromFile = true;
						IWandDevice.ImportFromFile(sFileName);
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// The port is chosen before the view is attached, so Connect may already have run at that
		/// point; the view is then given the port list.
		/// </summary>
		public void ConnectView(IiWandView view, bool requiresState)
		{
			try
			{
				m_iWandView = view;
				SetInitialSerialPort();
				m_iWandView.AttachToPresenter(this, requiresState);
				m_iWandView.PopulateAvailableSerialPorts(m_iDeviceProvider.GetAvailableSerialPorts(true));

			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// Deletes the iWAND device and everything under it from the reference frame, if the device
		/// still exists.
		/// </summary>
		public void DisconnectView(IiWandView viewInstance)
		{
			try
			{
				if (m_iDeviceUID != null)
				{
					m_iReferenceFramemanager.DeleteRecursive(m_iDeviceUID);
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// Takes the first port whose name contains the iWAND descriptor. Setting
		/// CommunicationsPort connects if the port changed, and Connect is then called again
		/// directly. If no port matches, the port is left as it was.
		/// </summary>
		private void SetInitialSerialPort()
		{
			string firstPort = String.Empty;

			string[] arrayAvailablePorts = m_iDeviceProvider.GetAvailableSerialPorts();

			if (arrayAvailablePorts != null)
			{
				var avaliablePorts = new List<string>(arrayAvailablePorts);

				if (avaliablePorts.Count > 0)
				{
					foreach (string port in avaliablePorts)
					{
						if (port.Contains(DeviceDescriptors.s__iWANDDescriptor))
						{
							firstPort = port;
							CommunicationsPort = firstPort;
							Connect();
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns the selected row handles back into rows; a handle with no row is ignored.
		/// </summary>
		public void Import(List<long> handlesToSelectedBeaconsToBeImported)
		{
			m_bImportingFromFile = false;
			List<iWandBeaconPropertyContainer> selectedBeacons = new List<iWandBeaconPropertyContainer>();
			foreach (long nHandle in handlesToSelectedBeaconsToBeImported)
			{
				iWandBeaconPropertyContainer beaconContainer = m_WandBeaconList.Find(item => item.Handle == nHandle);
				if (beaconContainer != null)
				{
					selectedBeacons.Add(beaconContainer);
				}
			}
			Import(selectedBeacons);
		}

		/// <summary>
		/// Returns the port names as boxed objects for a combo box; it comes back empty on failure.
		/// </summary>
		public List<Object> PortComboBox_ContentEnumerator(Object sender)
		{
			List<Object> ports = new List<Object>();
			try
			{
				foreach (String availablePort in m_iDeviceProvider.GetAvailableSerialPorts(true))
				{
					ports.Add(availablePort);
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc);
			}

			return ports;
		}

		public string CommunicationsPort
		{
			get
			{
				return m_sCommunicationPort;
			}
			set
			{
				// Setting the same port again does nothing; a new port resets the view to
				// NotConnected and reconnects.
				if (m_sCommunicationPort != value)
				{
					m_sCommunicationPort = value;
					if (m_iWandView != null)
					{
						m_iWandView.SetWandState(iWandState.NotConnected);
					}
					Connect();
				}
			}
		}
	}
}

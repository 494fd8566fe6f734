/*
 * Supplies static helpers for WPF interface code: the data, parity and stop-bit options shown to
 * users, a port-selection menu, and icon or image-type choices for reference frames and devices.
 * The serial-options list reads an application setting through a serializer opened once, when the
 * class is first used. The port menu asks the device provider for the available ports and the
 * devices. It reduces each device's concrete type to a main device UID type with
 * GetMainDeviceTypeFromDeviceSubType and turns that type into an icon with GetWpfImageForUIDType,
 * so a port already used by a device shows that device's icon. The remaining methods map a UID or
 * its type to a bitmap or an ImageProvider image type through ordered type tests, where the first
 * match wins.
 */
namespace Ixmebex.UIControls
{
    using global::Ixmebex.NReferenceFrame;
    using global::Ixmebex;
    using global::Ixmebex.Communication;
    using global::Ixmebex.DeviceManager.Interface;
    using global::Ixmebex.Generic.DataTypes.Primitives;
    using global::Ixmebex.Helpers;
    using global::Ixmebex.Tracking;
    using global::Ixmebex.UID;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using ApplicationSettings;

    /// <summary>
    /// Helper for the NMS applications.
    /// </summary>
    public class GeneralUIHelpers
    {
        #region Constants

        /// <summary>
        /// Width of standard menu item.
        /// </summary>
        private const int MenuItemWidth = 140;

        /// <summary>
        /// Locally captured reference to the Applications serializer, opened when the class is first used.
        /// </summary>

        private static ApplicationSerializer s_AppSerializer = ApplicationSerializer.Open(false);

        #endregion


        /// <summary>
        /// Returns display texts for serial data, parity and stop settings. Normally these are the
        /// descriptions of SevenBit, EightBit and TenBit, in that order. When the DeviceManager
        /// setting AllowAllDataParityStopBitCombinations is true, it returns the wider list built
        /// from the DataParityStop enum instead.
        /// </summary>
        public static string[] GetDataParityStopBitOptions()
        {
            string[] output = new string[]
                {
                    EnumSupport.GetDescriptionAttributeFromEnumValue(DataParityStop.SevenBit),
                    EnumSupport.GetDescriptionAttributeFromEnumValue(DataParityStop.EightBit),
                    EnumSupport.GetDescriptionAttributeFromEnumValue(DataParityStop.TenBit)
                };

            // With a null serializer the setting is never read and the three default options are
            // returned.
            if (s_AppSerializer != null)
            {
                // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                // whitespace. Any other stored text, or a null, throws out of this method, since
                // nothing here catches it.
                if (bool.Parse(s_AppSerializer.GetSettingsData("DeviceManager", "AllowAllDataParityStopBitCombinations")) == true) // For testing (and other decoder drivers maybe) where an irregular datapariy/stop bit config is required.
                {
                    // The whole default array is replaced, with "Invalid" passed as the entry to
                    // leave out of the full enum list.
                    output = EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(DataParityStop), "Invalid");
                }
            }

            return output;
        }

        /// <summary>
        /// Creates port selection menu items for applications.
        /// </summary>
        /// <param name="deviceProvider"></param>
        /// <param name="sPortType"></param>
        /// <param name="bIncludeUDP"></param>
        /// <param name="bIncludePCSerialPorts"></param>
        /// <returns></returns>
        public static MenuItem CreateSerialPortMenuItems(IDeviceProvider deviceProvider, string sPortType, bool bIncludeUDP, bool bIncludePCSerialPorts)
        {
            // The root item's NameIDPair carries ID 0. Children use ID 1 for UDP and ID 2 for
            // every serial port, so a handler must tell ports apart by their name, not by their
            // ID.
            MenuItem output = new MenuItem();
            //Add the first "Current Selection"
            output.Header = new NameIDPair("CurrentSelection", 0);

            // The provider's port names decide both which port items appear and their order;
            // bIncludePCSerialPorts is passed straight through.
            string[] sSerialPorts = deviceProvider.GetAvailableSerialPorts(sPortType, bIncludePCSerialPorts);

            List<IDevice> deviceList = deviceProvider.GetDeviceList();
            // Maps a comms interface name to the icon of the device using it, so the port items
            // below can show what kind of device already sits on each port.
            Dictionary<string, BitmapImage> serialPortsToIconsDictionary = new Dictionary<string, BitmapImage>();
            foreach (IDevice device in deviceList)
            {
                var commsDevice0 = device.GetCommsInterface(PortAllocation.Primary);
                var commsDevice1 = device.GetCommsInterface(PortAllocation.Secondary);
                Type deviceType = device.DeviceType;
                // A device type outside every known main type yields null here, which
                // GetWpfImageForUIDType turns into the generic USB serial icon. Every port that a
                // device uses therefore still gets an icon.
                BitmapImage image = GetWpfImageForUIDType(GetMainDeviceTypeFromDeviceSubType(deviceProvider, deviceType));
                if (commsDevice0 != null)
                {
                    var commsDeviceName = commsDevice0.GetName();
                    // The first device to claim a name keeps it. If two devices list the same
                    // port, the earlier one in the device list decides the icon, and the duplicate
                    // Add, which would throw, is skipped.
                    if (!(serialPortsToIconsDictionary.ContainsKey(commsDeviceName)))
                    {
                        serialPortsToIconsDictionary.Add(commsDeviceName, image);
                    }
                }
                // Both ports of one device receive that device's same icon.
                if (commsDevice1 != null)
                {
                    var commsDeviceName = commsDevice1.GetName();
                    if (!(serialPortsToIconsDictionary.ContainsKey(commsDeviceName)))
                    {
                        serialPortsToIconsDictionary.Add(commsDeviceName, image);
                    }
                }
            }

            //Add the "UDP" option where allowed
            if (bIncludeUDP == true)
            {
                // When wanted, UDP is always the first child, ahead of every serial port.
                MenuItem UDPMenuItem = new MenuItem();
                UDPMenuItem.Header = new NameIDPair("UDP", 1);
                UDPMenuItem.Width = MenuItemWidth;
                output.Items.Add(UDPMenuItem);
            }

            //Add the serial ports found
            foreach (var sSerialPort in sSerialPorts)
            {
                MenuItem serialPortMenuItem = new MenuItem();
                serialPortMenuItem.Header = new NameIDPair(sSerialPort, 2);
                serialPortMenuItem.Width = MenuItemWidth;
                // The lookup uses the dictionary's default case-sensitive string comparison, so a
                // device interface name must match the port name exactly; for example, "COM3" does
                // not match "com3". Ports with no device get no icon.
                if (serialPortsToIconsDictionary.ContainsKey(sSerialPort))
                {
                    System.Windows.Controls.Image serialPortMenuItemImage = new System.Windows.Controls.Image();
                    // Stretch.None draws the bitmap at its own pixel size inside the fixed-width
                    // item.
                    serialPortMenuItemImage.Stretch = Stretch.None;
                    serialPortMenuItemImage.Source = serialPortsToIconsDictionary[sSerialPort];
                    serialPortMenuItem.Icon = serialPortMenuItemImage;
                }
                output.Items.Add(serialPortMenuItem);
            }
            return output;
        }

        /// <summary>
        /// Gets the main UID type from a devices subtype, for example to match systemstatus to systemstatus and pr to pitchroll.
        /// </summary>
        /// <param name="deviceProvider"></param>
        /// <param name="subType"></param>
        /// <returns></returns>
        public static Type GetMainDeviceTypeFromDeviceSubType(IDeviceProvider deviceProvider, Type subType)
        {
            // Every call asks the provider for the concrete types of all main device kinds before
            // testing, so the cost does not depend on where subType matches.
            Type output = null;
            Type[] pitchRollTypes = deviceProvider.GetDeviceTypes(typeof(PitchRollDeviceUID)); 
            Type[] depthTypes = deviceProvider.GetDeviceTypes(typeof(DepthDeviceUID)); 
            Type[] positionTypes = deviceProvider.GetDeviceTypes(typeof(PositionDeviceUID)); 
            Type[] headingTypes = deviceProvider.GetDeviceTypes(typeof(HeadingDeviceUID)); 
            Type[] transceiverTypes = deviceProvider.GetDeviceTypes(typeof(TransceiverDeviceUID)); 
            Type[] todTypes = deviceProvider.GetDeviceTypes(typeof(TODDeviceUID)); 
            Type[] panTypes = deviceProvider.GetDeviceTypes(typeof(PANDeviceUID)); 
            Type[] rcdTypes = deviceProvider.GetDeviceTypes(typeof(RCDDeviceUID)); 
            Type[] systemStatusTypes = deviceProvider.GetDeviceTypes(typeof(SystemStatusDeviceUID)); 
            Type[] alarmReportTypes = deviceProvider.GetDeviceTypes(typeof(AlarmReportDeviceUID));
            Type[] guidanceTypes = deviceProvider.GetDeviceTypes(typeof(GuidanceDeviceUID));
            Type[] signalTowerTypes = deviceProvider.GetDeviceTypes(typeof(SignalTowerDeviceUID)); 
            Type[] soundSpeedTypes = deviceProvider.GetDeviceTypes(typeof(SoundSpeedDeviceUID)); 
            Type[] beaconTypes = deviceProvider.GetDeviceTypes(typeof(BeaconDeviceUID));
            Type[] reportTypes = deviceProvider.GetDeviceTypes(typeof(ReportDeviceUID));
            Type[] eraTypes = deviceProvider.GetDeviceTypes(typeof(ERA_DeviceUID));
            Type[] deploymentMachineTypes = deviceProvider.GetDeviceTypes(typeof(DeploymentMachineDeviceUID));

            // Tests run in this fixed order and the first list containing subType wins, so a type
            // listed under several main kinds takes the earliest; for example, pitch-roll wins
            // over depth. Deployment machine is tested before signal tower, sound speed, beacon,
            // report and event, and guidance comes last.
            if (pitchRollTypes.Contains(subType) == true)
            {
                output = typeof(PitchRollDeviceUID);

                // Lodestar is the one pitch-roll type remapped to the INS main type, which gives
                // it the inertial icon rather than the pitch-roll icon.
                if (subType == typeof(global::Lodestar))
                {
                    output = typeof(INSDeviceUID);
                }
            }
            else if (depthTypes.Contains(subType) == true)
            {
                output = typeof(DepthDeviceUID);
            }
            else if (positionTypes.Contains(subType) == true)
            {
                output = typeof(PositionDeviceUID);
            }
            else if (headingTypes.Contains(subType) == true)
            {
                output = typeof(HeadingDeviceUID);
            }
            else if (transceiverTypes.Contains(subType) == true)
            {
                output = typeof(TransceiverDeviceUID);
            }
            else if (todTypes.Contains(subType) == true)
            {
                output = typeof(TODDeviceUID);
            }
            else if (panTypes.Contains(subType) == true)
            {
                output = typeof(PANDeviceUID);
            }
            else if (rcdTypes.Contains(subType) == true)
            {
                output = typeof(RCDDeviceUID);
            }
            else if (systemStatusTypes.Contains(subType) == true)
            {
                output = typeof(SystemStatusDeviceUID);
            }
            else if (alarmReportTypes.Contains(subType) == true)
            {
                output = typeof(AlarmReportDeviceUID);
            }
            else if (deploymentMachineTypes.Contains(subType) == true)
            {
                output = typeof(DeploymentMachineDeviceUID);
            }
            else if (signalTowerTypes.Contains(subType) == true)
            {
                output = typeof(SignalTowerDeviceUID);
            }
            else if (soundSpeedTypes.Contains(subType) == true)
            {
                output = typeof(SoundSpeedDeviceUID);
            }
            else if (beaconTypes.Contains(subType) == true)
            {
                output = typeof(BeaconDeviceUID);
            }
            else if (reportTypes.Contains(subType) == true)
            {
                output = typeof(ReportDeviceUID);
            }
            else if (eraTypes.Contains(subType) == true)
            {
                output = typeof(ERA_DeviceUID);
            }
            else if (guidanceTypes.Contains(subType) == true)
            {
                output = typeof(GuidanceDeviceUID);
            }

            // Null when no list contains subType; callers such as the port menu pass that null on
            // for the generic icon.
            return output;
        }

        /// <summary>
        /// Gets the icon for a specific UID type.
        /// </summary>
        /// <param name="uidType"></param>
        /// <returns></returns>
        public static BitmapImage GetWpfImageForUIDType(Type uidType)
        {
            BitmapImage output = null;

            // A null type gets the generic USB serial icon. That covers unmapped devices from
            // GetMainDeviceTypeFromDeviceSubType and null UIDs from
            // GetWpfImageForReferenceFrameUID.
            if (uidType == null)
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconGenericUSBSerial16);
            }
            else if (uidType == typeof(WorldReferenceFrameUID))
            {
                // Comparisons here are exact type equality, not "is" tests, so a class derived
                // from a listed UID type does not match its base and falls to the final default.
                // The port menu only passes main device types, so it never reaches the
                // reference-frame branches.
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconWorldRef16);
            }
            else if (uidType == typeof(ArrayReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconArray16);
            }
            else if (uidType == typeof(RigReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconRigRef16);
            }
            else if (uidType == typeof(ShipReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconShipRef16);
            }
            else if (uidType == typeof(ROVReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconROV16);
            }
            else if (uidType == typeof(StructureReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconStructureRef16);
            }
            else if (uidType == typeof(AUVReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconAUVRef16);
            }
            else if (uidType == typeof(TowfishReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconTowfishRef16);
            }
            else if (uidType == typeof(USVReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconUSVRef16);
            }
            else if (uidType == typeof(BeaconDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconBeaconRef16);
            }
            else if (uidType == typeof(TransceiverDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconTranceiver16);
            }
            else if (uidType == typeof(PositionDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconPosition16);
            }
            else if (uidType == typeof(PitchRollDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconPitchRoll16);
            }
            else if (uidType == typeof(HeadingDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconHeading16);
            }
            else if (uidType == typeof(TODDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconUSBL16);
            }
            else if (uidType == typeof(RCDDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconSRD16);
            }
            else if (uidType == typeof(SystemStatusDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconSystemStatus16);
            }
            else if (uidType == typeof(AlarmReportDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconAlarmReport16);
            }
            else if (uidType == typeof(GuidanceDeviceUID))
            {
                // Guidance shares the yellow ship icon with the final default, so a guidance
                // device and an unrecognised type look the same.
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconShipYellow16);
            }
            else if (uidType == typeof(DeploymentMachineDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconWinch16);
            }
            else if (uidType == typeof(SignalTowerDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconSignalTower16);
            }
            else if (uidType == typeof(SoundSpeedDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconSVP16);
            }
            else if (uidType == typeof(NavControllerDeviceUID))
            {
                // GetMainDeviceTypeFromDeviceSubType never returns NavControllerDeviceUID or
                // ScoutAHRSDeviceUID, so these branches serve only callers that pass those types
                // directly.
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconNavController16);
            }
            else if (uidType == typeof(PANDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconPAN16);
            }
            else if (uidType == typeof(INSDeviceUID))
            {
                // Reached from the port menu only through the Lodestar remapping.
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconINS_Inertial16);
            }
            else if (uidType == typeof(DepthDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconDepth16);
            }
            else if (uidType == typeof(WayPointReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconFlagBlack16);
            }
            else if (uidType == typeof(DepthThresholdReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconLayer16);
            }
            else if (uidType == typeof(VehicleReferencePointReferenceFrameUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconRodVRP16);
            }
            else if (uidType == typeof(ReportDeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconManualInput16);
            }
            else if (uidType == typeof(ERA_DeviceUID))
            {
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconEventMarker16);
            }
            else if (uidType == typeof(ScoutAHRSDeviceUID)) //Scout Get's the PR icon for now as we don't have artwork for it yet
            {
                // ScoutAHRS shows the same pitch-roll icon as PitchRollDeviceUID.
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconPitchRoll16);
            }
            else
            {
                // Any unlisted type gets the yellow ship icon, including a subclass of a listed
                // type.
                output = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.IconShipYellow16);
            }

            return output;
        }

        /// <summary>
        /// Gets the icon for a reference frame UID.
        /// </summary>
        /// <param name="rfUID"></param>
        /// <returns></returns>
        public static BitmapImage GetWpfImageForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            BitmapImage output = null;

            // A null UID has no runtime type, so it is passed on as a null type and receives the
            // generic USB serial icon.
            if (rfUID == null)
            {
                output = GetWpfImageForUIDType(null);
            }
            else
            {
                // GetType gives the runtime class, so, with the exact matching above, a UID object
                // of a subclass gets the default icon rather than its base's icon.
                output = GetWpfImageForUIDType(rfUID.GetType());
            }

            return output;
        }
        
        /// <summary>
        /// Gets the image type for a reference frame when the calibration state of a beacon is a concern
        /// this condition is the only case where a posittioning device UID requires more information.
        /// </summary>
        /// <param name="rfUID"></param>
        /// <param name="beaconCalibState"></param>
        /// <param name="parentUID"></param>
        /// <param name="ultimateParentUID"></param>
        /// <returns></returns>
        public static ImageProvider.ImageType GetStateImageTypeForReferenceFrameUID(ReferenceFrameUID rfUID, BeaconCalibrationState beaconCalibState, ReferenceFrameUID parentUID, ReferenceFrameUID ultimateParentUID)
        {
            // Unknown stays for every case not handled below. For example, a beacon whose parent
            // is neither a vehicle nor an array ends as Unknown.
            ImageProvider.ImageType output = ImageProvider.ImageType.Unknown;
            // These are "is" tests, so subclasses match too. The beacon test comes first, so a UID
            // that is both a beacon and a vehicle frame follows the beacon rules.
            if (rfUID is BeaconDeviceUID)
            {
                // A beacon with no parent, or one whose parent is a vehicle, shows no calibration
                // state; only a beacon under an array shows calibrated or uncalibrated.
                if (parentUID == null)
                {
                    output = ImageProvider.ImageType.NoState;
                }
                else if (parentUID is VehicleReferenceFrameUID)
                {
                    output = ImageProvider.ImageType.NoState;
                }
                else if (parentUID is ArrayReferenceFrameUID)
                {
                    // Every state other than Calibrated is shown as uncalibrated.
                    if (beaconCalibState == BeaconCalibrationState.Calibrated)
                    {
                        output = ImageProvider.ImageType.BeaconStateCalibrated;
                    }
                    else
                    {
                        output = ImageProvider.ImageType.BeaconStateUncalibrated;
                    }
                }
            }
            else if (rfUID is VehicleReferenceFrameUID)
            {
                // A vehicle gets NoState whatever beaconCalibState holds; the state argument
                // matters only for a beacon under an array.
                output = ImageProvider.ImageType.NoState;
            }

            return output;
        }

        /// <summary>
        /// Gets the image type for a reference frame.
        /// This tries to avoid a long list of if then else's by initially grouping classes similair to the like of Vehicle/Array/Platform into 
        /// if branches then does specific if then else's when a certain type a different image is required for (like positioning devices).
        /// </summary>
        /// <param name="rfUID"></param>
        /// <returns></returns>
        public static ImageProvider.ImageType GetImageTypeForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            ImageProvider.ImageType output = ImageProvider.ImageType.Unknown;
            // The chain uses "is", so a subclass takes the image of the first listed type it
            // derives from. Where one listed type derives from another, the earlier test captures
            // it. A null rfUID fails every test and ends as Unknown.
            if (rfUID is WorldReferenceFrameUID)
            {
                output = ImageProvider.ImageType.WorldFrame;
            }
            else if (rfUID is ArrayReferenceFrameUID)
            {
                output = ImageProvider.ImageType.Array;
            }
            else if (rfUID is RigReferenceFrameUID)
            {
                output = ImageProvider.ImageType.RigFrame;
            }
            else if (rfUID is ShipReferenceFrameUID)
            {
                output = ImageProvider.ImageType.ShipFrame;
            }
            else if (rfUID is ROVReferenceFrameUID)
            {
                output = ImageProvider.ImageType.ROVFrame;
            }
            else if (rfUID is StructureReferenceFrameUID)
            {
                output = ImageProvider.ImageType.StructureFrame;
            }
            else if (rfUID is AUVReferenceFrameUID)
            {
                output = ImageProvider.ImageType.AUVFrame;
            }
            else if (rfUID is TowfishReferenceFrameUID)
            {
                output = ImageProvider.ImageType.TowfishFrame;
            }
            else if (rfUID is USVReferenceFrameUID)
            {
                output = ImageProvider.ImageType.USVFrame;
            }
            else if (rfUID is BeaconDeviceUID)
            {
                output = ImageProvider.ImageType.BeaconDevice;
            }
            else if (rfUID is TransceiverDeviceUID)
            {
                output = ImageProvider.ImageType.TransceiverDevice;
            }
            else if (rfUID is PositionDeviceUID)
            {
                output = ImageProvider.ImageType.PositionDevice;
            }
            else if (rfUID is PitchRollDeviceUID)
            {
                output = ImageProvider.ImageType.PitchRollDevice;
            }
            else if (rfUID is HeadingDeviceUID)
            {
                output = ImageProvider.ImageType.HeadingDevice;
            }
            else if (rfUID is TODDeviceUID)
            {
                output = ImageProvider.ImageType.TODDevice;
            }
            else if (rfUID is RCDDeviceUID)
            {
                output = ImageProvider.ImageType.RCDDevice;
            }
            else if (rfUID is SystemStatusDeviceUID)
            {
                output = ImageProvider.ImageType.SystemStatusDevice;
            }
            else if (rfUID is AlarmReportDeviceUID)
            {
                output = ImageProvider.ImageType.AlarmDevice;
            }
            else if (rfUID is DeploymentMachineDeviceUID)
            {
                output = ImageProvider.ImageType.DeploymentMachineDevice;
            }
            else if (rfUID is SignalTowerDeviceUID)
            {
                output = ImageProvider.ImageType.SignalTowerDevice;
            }
            else if (rfUID is SoundSpeedDeviceUID)
            {
                output = ImageProvider.ImageType.SoundSpeedDevice;
            }
            else if (rfUID is PANDeviceUID)
            {
                output = ImageProvider.ImageType.PANDevice;
            }
            else if (rfUID is NavControllerDeviceUID)
            {
                output = ImageProvider.ImageType.NavControllerDevice;
            }
            else if (rfUID is INSDeviceUID)
            {
                output = ImageProvider.ImageType.InertialDevice;
            }
            else if (rfUID is VehicleReferencePointReferenceFrameUID)
            {
                output = ImageProvider.ImageType.VehicleReferencePointFrame;
            }
            else if (rfUID is ERA_DeviceUID)
            {
                output = ImageProvider.ImageType.EventDevice;
            }
            else if (rfUID is WayPointReferenceFrameUID)
            {
                // Waypoint and depth-threshold frames map to the TrafINS image types, unlike the
                // icon method, which gives them the black flag and layer icons.
                output = ImageProvider.ImageType.TrafINSWayPoint;
            }
            else if (rfUID is DepthThresholdReferenceFrameUID)
            {
                output = ImageProvider.ImageType.TrafINSDepthThreshold;
            }
            else if (rfUID is GuidanceDeviceUID)
            {
                output = ImageProvider.ImageType.GuidanceDevice;
            }
            else
            {
                // Types with no branch here, such as DepthDeviceUID, ReportDeviceUID and
                // ScoutAHRSDeviceUID, end as Unknown unless they derive from a listed type, even
                // though GetWpfImageForUIDType gives each of them its own icon.
                output = ImageProvider.ImageType.Unknown;
            }

            return output;
        }
    }
}

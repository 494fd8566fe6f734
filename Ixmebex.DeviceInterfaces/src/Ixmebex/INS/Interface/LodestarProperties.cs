/*
 * Holds the settings and live status of a Lodestar inertial unit, together with the beacon and
 * lever-arm records it carries. LodestarProperties extends DeviceProperties. Most setters store a
 * value and then record a LodestarPropertyModified key through SetModifiedProperties. The telegram
 * status setters record a key only when the value actually differs, and several plain settings
 * record none. Beacons and lever arms live in private lists that are exposed read-only and changed
 * only through Add, Set and Clear methods, each of which records its key. Clone runs the copy
 * constructor, which copies values and lists one level deep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;

namespace Ixmebex.INS.Interface
{
  /// <summary>
  /// Functions derived from <see cref="DevicePropertyModified"/>
  /// </summary>
  [Serializable]
  public class LodestarPropertyModified : DevicePropertyModified
  {
    /// <summary>
    /// Changed aiding devices.
    /// </summary>
    public static readonly LodestarPropertyModified AidingDevices = new LodestarPropertyModified("AidingDevices");

    /// <summary>
    /// Changed mode.
    /// </summary>
    public static readonly LodestarPropertyModified Mode = new LodestarPropertyModified("Mode");

    /// <summary>
    /// Changed firmware version.
    /// </summary>
    public static readonly LodestarPropertyModified FirmwareVersion = new LodestarPropertyModified("FirmwareVersion");

    /// <summary>
    /// Changed serial number.
    /// </summary>
    public static readonly LodestarPropertyModified SerialNumber = new LodestarPropertyModified("SerialNumber");

    /// <summary>
    /// Changed corrections.
    /// </summary>
    public static readonly LodestarPropertyModified Corrections = new LodestarPropertyModified("Corrections");

    /// <summary>
    /// Changed time synchronized flag.
    /// </summary>
    public static readonly LodestarPropertyModified TimeSynchronised = new LodestarPropertyModified("TimeSynchronised");

    /// <summary>
    /// Changed AHRSOk flag.
    /// </summary>
    public static readonly LodestarPropertyModified AHRSOk = new LodestarPropertyModified("AHRSOk");

    /// <summary>
    /// Indicates whether the reply data is in the format of augmented or the standard replies
    /// </summary>
    public static readonly LodestarPropertyModified AugmentedReplies = new LodestarPropertyModified("AugmentedReplies");

    /// <summary>
    /// Flag indicates the external aiding device is receiving data from the Lodestar.
    /// </summary>
    public static readonly LodestarPropertyModified ReceivingAidingData = new LodestarPropertyModified("ReceivingAidingData");

    /// <summary>
    /// Flag indicates the external aiding device is receiving the MUSBL data from the transponders directly.
    /// </summary>
    public static readonly LodestarPropertyModified ReceivingMUSBL = new LodestarPropertyModified("ReceivingMUSBL");

    /// <summary>
    /// Changed beacon properties.
    /// </summary>
    public static readonly LodestarPropertyModified Beacons = new LodestarPropertyModified("Beacons");

    /// <summary>
    ///  Changed LeverArms properties.
    /// </summary>
    public static readonly LodestarPropertyModified LeverArms = new LodestarPropertyModified("LeverArms");
   

    /// <summary>
    /// Creates a new <see cref="LodestarPropertyModified"/> class object.
    /// </summary>
    /// <param name="propertyUid">The UID of the modified property.</param>
    protected LodestarPropertyModified(string propertyUid)
      : base(propertyUid)
    {
    }
  }

  /// <summary>
  /// Store for beacon information required by Lodestar when working in standalone mode.
  /// </summary>
  [Serializable]
  public class LodestarBeacon
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="uid">Beacon UID.</param>
    /// <param name="dLatitude">Latitude INS position (WGS84), in degrees.</param>
    /// <param name="dLongitude">Longitude INS position (WGS84), in degrees.</param>
    /// <param name="dDepth">Depth.</param>
    /// <param name="dHorizontalError">Horizontal position standard error, in metres.</param>
    /// <param name="dVerticalError">Vertical position standard error, in metres.</param>
    public LodestarBeacon(BeaconDeviceUID uid, double dLatitude, double dLongitude, double dDepth, double dHorizontalError, double dVerticalError)
    {
      // All values are stored as given, with no range checks. Latitude and longitude are not
      // validated against ±90 or ±180.
      this.UID = uid;
      this.Latitude = dLatitude;
      this.Longitude = dLongitude;
      this.Depth = dDepth;
      this.HorizontalError = dHorizontalError;
      this.VerticalError = dVerticalError;

      // Starts at 0, meaning no time has been recorded for this beacon until one is stored from
      // the INS data.
      this.LastUpdateTime = 0;
    }

    /// <summary>
    /// The last time (seconds) this beacon was updated, read from INS telegram.
    /// </summary>
    public double LastUpdateTime { get; set; }

    /// <summary>
    /// Beacon UID.
    /// </summary>
    public BeaconDeviceUID UID { get; set; }

    /// <summary>
    /// Latitude INS position (WGS84), in degrees.
    /// </summary>
    public double Latitude { get; set; }

    /// <summary>
    /// Longitude INS position (WGS84), in degrees.
    /// </summary>
    public double Longitude { get; set; }

    /// <summary>
    /// Depth INS position, in metres.
    /// </summary>
    public double Depth { get; set; }

    /// <summary>
    /// Horizontal position standard error, in metres.
    /// </summary>
    public double HorizontalError { get; set; }

    /// <summary>
    /// Vertical position standard error, in metres.
    /// </summary>
    public double VerticalError { get; set; }
  }

  /// <summary>
  /// Store for lever arm information used by Lodestar.
  /// </summary>
  [Serializable]
  public class LodestarLeverArm
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="uid">Reference Frame UID.</param>
    /// <param name="eType">Reference Frame Type.</param>
    /// <param name="dPitchOffset">Pitch offset of reference frame.</param>
    /// <param name="dRollOffset">Roll offset of reference frame.</param>
    /// <param name="dHeadingOffset">Heading offset of reference frame.</param>
    /// <param name="dStarboardOffset">Starboard position reference frame.</param>
    /// <param name="dForwardOffset">Forward position reference frame.</param>
    /// <param name="dDepthOffset">Depth offset of reference frame.</param>
    public LodestarLeverArm(ReferenceFrameUID uid, LeverArmType eType, double dPitchOffset, double dRollOffset, double dHeadingOffset,
                            double dStarboardOffset, double dForwardOffset, double dDepthOffset)
    {
      // Stored as given with no checks. Alpha, Beta and Gamma are not parameters and stay at their
      // default 0 until set.
      this.UID = uid;
      this.Type = eType;
      this.PitchOffset = dPitchOffset;
      this.RollOffset = dRollOffset;
      this.HeadingOffset = dHeadingOffset;
      this.StarboardOffset = dStarboardOffset;
      this.ForwardOffset = dForwardOffset;
      this.DepthOffset = dDepthOffset;
      // INS time starts at 0 until a value is stored.
      this.INSTime = 0;
    }

    /// <summary>
    /// Reference Frame UID.
    /// </summary>
    public ReferenceFrameUID UID { get; set; }

    /// <summary>
    /// The type of Lever Arm.
    /// </summary>
    public LeverArmType Type { get; set; }

    /// <summary>
    /// Pitch offset.
    /// </summary>
    public double PitchOffset { get; set; }

    /// <summary>
    /// Roll offset.
    /// </summary>
    public double RollOffset { get; set; }

    /// <summary>
    /// Heading offset.
    /// </summary>
    public double HeadingOffset { get; set; }

    /// <summary>
    /// Starboard offset.
    /// </summary>
    public double StarboardOffset { get; set; }

    /// <summary>
    /// Forward offset.
    /// </summary>
    public double ForwardOffset { get; set; }

    /// <summary>
    /// Depth offset.
    /// </summary>
    public double DepthOffset { get; set; }

    /// <summary>
    /// The INS time
    /// </summary>
    public double INSTime { get; set; }

    /// <summary>
    /// Alpha
    /// </summary>
    public double Alpha { get; set; }

    /// <summary>
    /// Beta
    /// </summary>
    public double Beta { get; set; }

    /// <summary>
    /// Gamma
    /// </summary>
    public double Gamma { get; set; }
  }

  /// <summary>
  /// Lodestar properties.
  /// </summary>
  [Serializable]
  public class LodestarProperties : DeviceProperties
  {
    /// <summary>
    /// Holds the enum's default value until Mode is set.
    /// </summary>
    private LodestarMode m_eLodestarMode;

    /// <summary>
    /// Setting IsStandalone records no modified key.
    /// </summary>
    private bool m_bIsStandalone;

    /// <summary>
    /// Both timing flags default to false and, like IsStandalone, record no modified key when set.
    /// </summary>
    private bool m_bUseMessageTime;
    private bool m_bMessageContainerUtctime;

    /// <summary>
    /// Degrees, default 0. All three share the single Corrections key, so the flag does not say
    /// which angle changed.
    /// </summary>
    private double m_dLodestarToShipPitchCorrection;
    private double m_dLodestarToShipRollCorrection;
    private double m_dLodestarToShipHeadingCorrection;

    /// <summary>
    /// Start empty rather than null. In this class only the copy constructor assigns them.
    /// </summary>
    private string m_sFirmwareVersion = string.Empty;
    private string m_sSerialNumber = string.Empty;

    /// <summary>
    /// Duplicates are kept out by the Add method, but GetAidingDeviceUIDList hands out this same
    /// list, and callers can change it directly.
    /// </summary>
    private List<DeviceUID> m_AidingDevices = new List<DeviceUID>();

    /// <summary>
    /// Degrees, default 0.1. Like HeadingSD, setting it records no modified key.
    /// </summary>
    private double m_dAttitudeSD = 0.1;

    private double m_dHeadingSD = 0.1;
    /// <summary>
    /// Has no setter. It starts true and is only ever assigned here by the copy constructor, which
    /// takes the source's value.
    /// </summary>
    private bool m_bHasHeading = true;
    //This determines if you want to use the heading sensor for navigation.
    private bool m_bUseHeading = true;
    //This flag indicates if the operation or download of heading is valid.
    private bool m_bUseHeadingFlag = true;

    /// <summary>
    /// Every status starts as Unknown until a value is set.
    /// </summary>
    private TelegramStatus m_eTimeSynchronised = TelegramStatus.Unknown;
    private TelegramStatus m_eAHRSOK = TelegramStatus.Unknown;
    private TelegramStatus m_eAugmentedReplies = TelegramStatus.Unknown;
    private TelegramStatus m_eReceivingAidingData = TelegramStatus.Unknown;
    private TelegramStatus m_eReceivingMUSBL = TelegramStatus.Unknown;

    /// <summary>
    /// These lists are replaced, not cleared, by the Set and Clear methods. That matters for
    /// read-only views already handed out.
    /// </summary>
    private List<LodestarBeacon> m_lodestarBeacons = new List<LodestarBeacon>();
    private List<LodestarLeverArm> m_lodestarLeverArms = new List<LodestarLeverArm>();



    /// <summary>
    /// Initializes a new instance of a <see cref="LodestarProperties"/>.
    /// </summary>
    public LodestarProperties()
      : base()
    {      
    }

    /// <summary>
    /// Initializes a new instance of a <see cref="LodestarProperties"/> class as a clone of another.
    /// </summary>
    /// <param name="properties"></param>
    public LodestarProperties(LodestarProperties properties)
      : base(properties)
    {
      // A null source leaves every field at its default.
      if (properties != null)
      {
        m_sFirmwareVersion = properties.m_sFirmwareVersion;
        m_sSerialNumber = properties.m_sSerialNumber;

        m_eLodestarMode = properties.m_eLodestarMode;

        // Copies into a new list, so the clone and the source each have their own aiding-device
        // list.
        m_AidingDevices = new List<DeviceUID>(properties.m_AidingDevices);

        // Each clone gets new lists, but the LodestarBeacon and LodestarLeverArm objects inside
        // are shared. Editing a beacon's latitude through one instance changes it in the other.
        m_lodestarBeacons = new List<LodestarBeacon>(properties.m_lodestarBeacons);
        m_lodestarLeverArms = new List<LodestarLeverArm>(properties.m_lodestarLeverArms);

        m_dLodestarToShipPitchCorrection = properties.m_dLodestarToShipPitchCorrection;
        m_dLodestarToShipRollCorrection = properties.m_dLodestarToShipRollCorrection;
        m_dLodestarToShipHeadingCorrection = properties.m_dLodestarToShipHeadingCorrection;

        m_eTimeSynchronised = properties.m_eTimeSynchronised;
        m_eAHRSOK = properties.m_eAHRSOK;
        m_eAugmentedReplies = properties.m_eAugmentedReplies;
        m_eReceivingAidingData = properties.m_eReceivingAidingData;
        m_eReceivingMUSBL = properties.m_eReceivingMUSBL;

        m_bIsStandalone = properties.m_bIsStandalone;

        m_dAttitudeSD = properties.m_dAttitudeSD;

        m_dHeadingSD = properties.m_dHeadingSD;
        m_bHasHeading = properties.m_bHasHeading;
        m_bUseHeading = properties.m_bUseHeading;
        m_bUseHeadingFlag = properties.m_bUseHeadingFlag;
        m_bUseMessageTime = properties.m_bUseMessageTime;
        m_bMessageContainerUtctime = properties.m_bMessageContainerUtctime;
      }
    }

    /// <inheritdoc />
    public override DeviceProperties Clone()
    {
      // The result is only as independent as the copy constructor makes it: the list elements are
      // shared.
      return new LodestarProperties(this);
    }

    /// <summary>
    /// This method adds the <see cref="DeviceUID"/> for an aiding to the collection.
    /// </summary>
    /// <param name="deviceUID">The UID that need to be added to the collection.</param>
    public void AddAidingDeviceUID(DeviceUID deviceUID)
    {
      // Uses List.Contains equality, so a UID already present is skipped. Adding and removing
      // record the AidingDevices key when the list changes.
      if(!m_AidingDevices.Contains(deviceUID))
      {
        m_AidingDevices.Add(deviceUID);
        SetModifiedProperties(LodestarPropertyModified.AidingDevices);
      }
    }

    /// <summary>
    /// This method removes the <see cref="DeviceUID"/> from the collection.
    /// </summary>
    /// <param name="deviceUID">The UID that need to be removed from the collection.</param>
    public void RemoveAidingDeviceUID(DeviceUID deviceUID)
    {
      // Removing a UID that is not in the list does nothing.
      if (m_AidingDevices.Contains(deviceUID))
      {
        m_AidingDevices.Remove(deviceUID);
        SetModifiedProperties(LodestarPropertyModified.AidingDevices);
      }
    }

    /// <summary>
    /// This method returns the list of UID's for the collection.
    /// </summary>
    /// <returns>A list of UID's in the collection.</returns>
    public List<DeviceUID> GetAidingDeviceUIDList()
    {
      // Returns the live list, not a copy. Changes made by the caller change this instance.
      return m_AidingDevices;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the device works standalone.
    /// </summary>
    public bool IsStandalone
    {
      get => m_bIsStandalone;
      set => m_bIsStandalone = value;
    }

    /// <summary>
    /// Gets or sets the Lodestar mode.
    /// </summary>
    public LodestarMode Mode
    {
      get => m_eLodestarMode;
      set
      {
        // Recorded on every set, even when the mode is unchanged.
        m_eLodestarMode = value;
        SetModifiedProperties(LodestarPropertyModified.Mode);
      }
    }

    /// <summary>
    /// Gets or sets the pitch correction.
    /// </summary>
    /// <remarks>
    /// The units are Degrees
    /// </remarks>
    public double LodestarToShipPitchCorrection
    {
      get => m_dLodestarToShipPitchCorrection;
      set
      {
        // Each of the three correction setters records the same Corrections key whether or not the
        // value changed.
        m_dLodestarToShipPitchCorrection = value;
        SetModifiedProperties(LodestarPropertyModified.Corrections);
      }
    }

    /// <summary>
    /// Gets or sets the roll correction.
    /// </summary>
    /// <remarks>
    /// The units are Degrees
    /// </remarks>
    public double LodestarToShipRollCorrection
    {
      get => m_dLodestarToShipRollCorrection;
      set
      {
        m_dLodestarToShipRollCorrection = value;
        SetModifiedProperties(LodestarPropertyModified.Corrections);
      }
    }

    /// <summary>
    /// Gets or sets the heading correction.
    /// </summary>
    /// <remarks>
    /// The units are Degrees
    /// </remarks>
    public double LodestarToShipHeadingCorrection
    {
      get => m_dLodestarToShipHeadingCorrection;
      set
      {
        m_dLodestarToShipHeadingCorrection = value;
        SetModifiedProperties(LodestarPropertyModified.Corrections);
      }
    }

    /// <summary>
    /// Gets the status of the Lodestar time synchronized flag
    /// </summary>
    public TelegramStatus TimeSynchronised
    {
      get => m_eTimeSynchronised;
      set
      {
        // Only a real change is recorded, so repeated telegrams carrying the same status do not
        // keep raising TimeSynchronised.
        if (value != m_eTimeSynchronised)
        {
          m_eTimeSynchronised = value;
          SetModifiedProperties(LodestarPropertyModified.TimeSynchronised);
        }
      }
    }

    /// <summary>
    /// Gets the status of the Lodestar AHRS OK flag
    /// </summary>
    public TelegramStatus AHRSOK
    {
      get => m_eAHRSOK;
      set
      {
        // Same change-only rule as TimeSynchronised.
        if(value != m_eAHRSOK)
        {
          m_eAHRSOK = value;
          SetModifiedProperties(LodestarPropertyModified.AHRSOk);
        }
      }
    }

    /// <summary>
    /// Gets the status of augmented replies
    /// </summary>
    public TelegramStatus AugmentedReplies
    {
      get => m_eAugmentedReplies;
      set
      {
        // Unlike the other status setters, this records AugmentedReplies on every set, even when
        // the status is the same.
        m_eAugmentedReplies = value;
        SetModifiedProperties(LodestarPropertyModified.AugmentedReplies);
      }
    }

    /// <summary>
    /// Flag indicates the external aiding device is receiving data from the Lodestar.
    /// </summary>
    public TelegramStatus AidingDataAcknowledged
    {
      get => m_eReceivingAidingData;
      set
      {
        // Change-only rule, recorded under the ReceivingAidingData key.
        if (value != m_eReceivingAidingData)
        {
          m_eReceivingAidingData = value;
          SetModifiedProperties(LodestarPropertyModified.ReceivingAidingData);
        }
      }
    }


    /// <summary>
    /// Flag indicates the external aiding device is receiving the MUSBL data from the transponders directly.
    /// </summary>
    public TelegramStatus MUSBLDataReceived
    {
      get => m_eReceivingMUSBL;
      set
      {
        // Change-only rule, recorded under the ReceivingMUSBL key.
        if (value != m_eReceivingMUSBL)
        {
          m_eReceivingMUSBL = value;
          SetModifiedProperties(LodestarPropertyModified.ReceivingMUSBL);
        }
      }
    }

    /// <summary>
    /// Gets a collection of <see cref="LodestarBeacon"/> objects.
    /// </summary>
    public ReadOnlyCollection<LodestarBeacon> LodestarBeacons => m_lodestarBeacons.AsReadOnly();

    /// <summary>
    /// Adds a <see cref="LodestarBeacon"/>
    /// </summary>
    /// <remarks>
    /// Note that adding a <paramref name="aBeacon"/> to this collection will set the <see cref="LodestarPropertyModified.Beacons"/> property.
    /// </remarks>
    /// <param name="aBeacon"></param>
    public void AddLodestarBeacon(LodestarBeacon aBeacon)
    {
      // Adds in place with no check for null or duplicates. A read-only view taken earlier from
      // LodestarBeacons wraps this same list, so it sees the new beacon.
      m_lodestarBeacons.Add(aBeacon);
      SetModifiedProperties(LodestarPropertyModified.Beacons);
    }

    /// <summary>
    /// Sets (replaces) the list of <see cref="LodestarBeacon"/> objects in this store.
    /// </summary>
    /// <remarks>
    /// Note that setting <paramref name="beacons"/> on this collection will set the <see cref="LodestarPropertyModified.Beacons"/> property.
    /// </remarks>
    /// <param name="beacons">List of <see cref="LodestarBeacon"/> objects.</param>
    public void SetLodestarBeacons(IEnumerable<LodestarBeacon> beacons)
    {
      // Copies the sequence into a new list, so later changes to the caller's collection have no
      // effect here. A null argument throws ArgumentNullException from the List constructor.
      // Read-only views handed out earlier still show the old list.
      m_lodestarBeacons = new List<LodestarBeacon>(beacons);
      SetModifiedProperties(LodestarPropertyModified.Beacons);
    }

    /// <summary>
    /// Clears all beacons in the store.
    /// </summary>
    /// <remarks>
    /// Note that clearing this collection will set the <see cref="LodestarPropertyModified.Beacons"/> property.
    /// </remarks>
    public void ClearLodestarBeacons()
    {
      // Replaces the list instead of clearing it in place. Views obtained earlier keep the old
      // beacons, and clones keep their own copies.
      m_lodestarBeacons = new List<LodestarBeacon>();
      SetModifiedProperties(LodestarPropertyModified.Beacons);
    }

    /// <summary>
    /// Gets a collection of <see cref="LodestarLeverArm"/> objects.
    /// </summary>
    public ReadOnlyCollection<LodestarLeverArm> LodestarLeverArms => m_lodestarLeverArms.AsReadOnly();

    /// <summary>
    /// Adds a <see cref="LodestarLeverArm"/>
    /// </summary>
    /// <remarks>
    /// Note that adding a <paramref name="aLeverArm"/> to this collection will set the <see cref="LodestarPropertyModified.LeverArms"/> property.
    /// </remarks>
    /// <param name="aLeverArm"></param>
    public void AddLodestarLeverArm(LodestarLeverArm aLeverArm)
    {
      // Adds in place with no null or duplicate check. Existing read-only views of
      // LodestarLeverArms see the addition.
      m_lodestarLeverArms.Add(aLeverArm);
      SetModifiedProperties(LodestarPropertyModified.LeverArms);
    }

    /// <summary>
    /// Sets (replaces) the list of <see cref="LodestarLeverArm"/> objects in this store.
    /// </summary>
    /// <remarks>
    /// Note that setting <paramref name="LeverArms"/> on this collection will set the <see cref="LodestarPropertyModified.LeverArms"/> property.
    /// </remarks>
    /// <param name="LeverArms">List of <see cref="LodestarLeverArm"/> objects.</param>
    public void SetLodestarLeverArms(IEnumerable<LodestarLeverArm> LeverArms)
    {
      // Copies into a new list, so the caller's collection stays separate. A null argument throws
      // ArgumentNullException. Earlier read-only views keep the old list.
      m_lodestarLeverArms = new List<LodestarLeverArm>(LeverArms);
      SetModifiedProperties(LodestarPropertyModified.LeverArms);
    }

    /// <summary>
    /// Clears all LeverArms in the store.
    /// </summary>
    /// <remarks>
    /// Note that clearing this collection will set the <see cref="LodestarPropertyModified.LeverArms"/> property.
    /// </remarks>
    public void ClearLodestarLeverArms()
    {
      // Replaces the list instead of clearing it in place, so views handed out earlier keep the
      // old lever arms.
      m_lodestarLeverArms = new List<LodestarLeverArm>();
      SetModifiedProperties(LodestarPropertyModified.LeverArms);
    }


    /// <summary>
    /// Attitude Standard Deviation in degrees as computed by INS 
    /// </summary>
    public double AttitudeSD
    {
      get => m_dAttitudeSD;
      set => m_dAttitudeSD = value;
    }

    /// <summary>
    /// Heading Standard Deviation in degrees as computed by INS
    /// </summary>
    public double HeadingSD
    {
      get => m_dHeadingSD;
      set => m_dHeadingSD = value;
    }

    /// <summary>
    /// If true, indicates there are heading measurements
    /// </summary>
    public bool HasHeading => m_bHasHeading;

    /// <summary>
    /// Heading usage flag.
    /// </summary>
    public bool UseHeading
    {
      get => m_bUseHeading;
      set => m_bUseHeading = value;
    }

    /// <summary>
    /// Heading used flag.
    /// </summary>
    public bool UseHeadingFlag
    {
      get => m_bUseHeadingFlag;
      set => m_bUseHeadingFlag = value;
    }

    /// <summary>
    /// If true, use the time from the data stream, otherwise use local time
    /// </summary>
    public bool UseMessageTime
    {
      // Plain flag with no modified key, so a change here is not recorded as a setting change.
      get => m_bUseMessageTime;
      set => m_bUseMessageTime = value;
    }


    /// <summary>
    /// If true, use the time in the message to timestamp it. 
    /// Otherwise use time that arrival was detected.
    /// </summary>
    public bool MessageContainsUtcTime
    {
      get => m_bMessageContainerUtctime;
      set => m_bMessageContainerUtctime = value;
    }
  }
}

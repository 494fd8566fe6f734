/*
 * Holds one running count per kind of logged record, all as long integers except the int job-save
 * count, and moves those counts to and from attributes of a single XML element. Values enter only
 * through one of four constructors or the public setters; nothing in the class increments them, so
 * whoever logs records must write the new totals back through the properties. Save writes each
 * count as a named attribute and Load reads the same names back, so the attribute names in the two
 * methods must change together. Both methods log any exception and swallow it instead of passing
 * it to the caller.
 */
using Ixmebex.Helpers;
using System;
using System.Xml;

namespace Ixmebex.NLogger.Repository
{
  /// <summary>
  /// Every property is virtual and every constructor assigns through the properties, so a derived
  /// class that overrides a setter also sees the values set during construction.
  /// </summary>
  [Serializable]
  public class RepositoryStats : EverlastingMarshalByRefObject, IRepositoryStats
  {
    /// <summary>
    /// Backing fields for the properties below; this class reads and writes each one only through
    /// its property, and the XML attribute each maps to is named in Load and Save.
    /// </summary>
    private long m_EventsCount;
    private long m_AlarmsCount;
    private long m_AcousticObsCount;
    private long m_NonAcousticObsCount;
    private long m_PositionEstimatesCount;
    /// <summary>
    /// The only int counter; Load parses it with Convert.ToInt32 and passes "1" rather than "0" as
    /// its fallback text.
    /// </summary>
    private int m_JobSavesCount;
    private long m_RangeCount;
    private long m_BatteryCount;
    private long m_LatLongCount;
    private long m_AccelCount;
    private long m_DepthCount;
    private long m_DisplacementCount;
    private long m_DXMatrixCount;
    private long m_GPSLatLongCount;
    private long m_GridPosCount;
    private long m_HeadingCount;
    private long m_MUSBLCount;
    private long m_LBLRangeCount;
    private long m_NavQualityCount;
    private long m_PitchRollCount;
    private long m_PitchRollHeadCount;
    private long m_PressureCount;
    private long m_SalinityCount;
    private long m_SoundSpeedCount;
    private long m_SpeedCount;
    private long m_TempCount;
    private long m_USBLRangeCount;
    private long m_WaterCurrentCount;
    private long m_VelocityCount;
    private long m_USBLVectorObsCount;
    private long m_USBLRangeObsExternalAttitudeCount;

    /// <summary>
    /// Starts every counter at zero. The fields already default to zero, so these assignments
    /// matter only to a derived class that overrides a setter.
    /// </summary>
    public RepositoryStats()
    {
      EventsCount = 0;
      AlarmsCount = 0;
      AcousticObsCount = 0;
      NonAcousticObsCount = 0;
      PositionEstimatesCount = 0;
      JobSavesCount = 0;
      RangeCount = 0;
      BatteryCount = 0;
      LatLongCount = 0;
      AccelCount = 0;
      DepthCount = 0;
      DisplacementCount = 0;
      DXMatrixCount = 0;
      GPSLatLongCount = 0;
      GridPosCount = 0;
      HeadingCount = 0;
      LBLRangeCount = 0;
      MUSBLCount = 0;
      NavQualityCount = 0;
      PitchRollCount = 0;
      PitchRollHeadCount = 0;
      PressureCount = 0;
      SalinityCount = 0;
      SoundSpeedCount = 0;
      SpeedCount = 0;
      TempCount = 0;
      USBLRangeCount = 0;
      WaterCurrentCount = 0;
      VelocityCount = 0;
      USBLRangeObsExternalAttitudeCount = 0;
      USBLVectorObsCount = 0;
    }

    /// <summary>
    /// Parameters are positional, and their order differs from the field order: LBLRange comes
    /// before MUSBL, and the USBL vector count comes before the external-attitude count at the end.
    /// A caller must follow this list, not the declaration order. nJobSaves is int; every other
    /// count is long.
    /// </summary>
    public RepositoryStats(long nEvents, long nAlarms, long nAcoustObs, long nNonAcoustObs, long nPosEstimates, int nJobSaves,
      long nRangeObs, long nBatteryObs, long nLatLongObs, long nAccelObs,
      long nDeptObs, long nDisplacementObs, long nDXMatrixObs, long nGPSLatLongObs, long nGridPosObs,
      long nHeadingObs, long nLBLRangeObs, long nMUSBLObs, long nNavQualityObs,
      long nPitchRollObs, long nPitchRollHeadObs, long nPressureObs, long nSalinityObs, long nSoundSpeedObs,
      long nSpeedCount, long nTempCount, long nUSBLRangeObs, long nWaterCurrentObs, long nVelocityObs,
      long nUSBLVectorObs, long nUSBLRangeExternalAttitude)
    {
      EventsCount = nEvents;
      AlarmsCount = nAlarms;
      AcousticObsCount = nAcoustObs;
      NonAcousticObsCount = nNonAcoustObs;
      PositionEstimatesCount = nPosEstimates;
      JobSavesCount = nJobSaves;
      RangeCount = nRangeObs;
      BatteryCount = nBatteryObs;
      LatLongCount = nLatLongObs;
      AccelCount = nAccelObs;
      DepthCount = nDeptObs;
      DisplacementCount = nDisplacementObs;
      DXMatrixCount = nDXMatrixObs;
      GPSLatLongCount = nGPSLatLongObs;
      GridPosCount = nGridPosObs;
      HeadingCount = nHeadingObs;
      LBLRangeCount = nLBLRangeObs;
      MUSBLCount = nMUSBLObs;
      NavQualityCount = nNavQualityObs;
      PitchRollCount = nPitchRollObs;
      PitchRollHeadCount = nPitchRollHeadObs;
      PressureCount = nPressureObs;
      SalinityCount = nSalinityObs;
      SoundSpeedCount = nSoundSpeedObs;
      SpeedCount = nSpeedCount;
      TempCount = nTempCount;
      USBLRangeCount = nUSBLRangeObs;
      WaterCurrentCount = nWaterCurrentObs;
      VelocityCount = nVelocityObs;
      USBLVectorObsCount = nUSBLVectorObs;
      USBLRangeObsExternalAttitudeCount = nUSBLRangeExternalAttitude;
    }

    /// <summary>
    /// Sets only the five record-kind totals and the job-save count; every per-observation-type
    /// counter starts at zero, as in the parameterless constructor.
    /// </summary>
    public RepositoryStats(long nEvents, long nAlarms, long nAcoustObs, long nNonAcoustObs, long nPosEstimates, int nJobSaves)
    {
      EventsCount = nEvents;
      AlarmsCount = nAlarms;
      AcousticObsCount = nAcoustObs;
      NonAcousticObsCount = nNonAcoustObs;
      PositionEstimatesCount = nPosEstimates;
      JobSavesCount = nJobSaves;
      RangeCount = 0;
      BatteryCount = 0;
      LatLongCount = 0;
      AccelCount = 0;
      DepthCount = 0;
      DisplacementCount = 0;
      DXMatrixCount = 0;
      GPSLatLongCount = 0;
      GridPosCount = 0;
      HeadingCount = 0;
      LBLRangeCount = 0;
      MUSBLCount = 0;
      NavQualityCount = 0;
      PitchRollCount = 0;
      PitchRollHeadCount = 0;
      PressureCount = 0;
      SalinityCount = 0;
      SoundSpeedCount = 0;
      SpeedCount = 0;
      TempCount = 0;
      USBLRangeCount = 0;
      WaterCurrentCount = 0;
      VelocityCount = 0;
      USBLRangeObsExternalAttitudeCount = 0;
      USBLVectorObsCount = 0;
    }

    /// <summary>
    /// Copies all thirty-one values through the IRepositoryStats interface, so the source may be
    /// any implementation. With a null source nothing is assigned and every field keeps the
    /// language default of zero, the same result as the parameterless constructor except that no
    /// setter runs.
    /// </summary>
    public RepositoryStats(IRepositoryStats copy)
    {
      if (copy != null)
      {
        EventsCount = copy.EventsCount;
        AlarmsCount = copy.AlarmsCount;
        AcousticObsCount = copy.AcousticObsCount;
        NonAcousticObsCount = copy.NonAcousticObsCount;
        PositionEstimatesCount = copy.PositionEstimatesCount;
        JobSavesCount = copy.JobSavesCount;
        RangeCount = copy.RangeCount;
        BatteryCount = copy.BatteryCount;
        LatLongCount = copy.LatLongCount;
        AccelCount = copy.AccelCount;
        DepthCount = copy.DepthCount;
        DisplacementCount = copy.DisplacementCount;
        DXMatrixCount = copy.DXMatrixCount;
        GPSLatLongCount = copy.GPSLatLongCount;
        GridPosCount = copy.GridPosCount;
        HeadingCount = copy.HeadingCount;
        LBLRangeCount = copy.LBLRangeCount;
        MUSBLCount = copy.MUSBLCount;
        NavQualityCount = copy.NavQualityCount;
        PitchRollCount = copy.PitchRollCount;
        PitchRollHeadCount = copy.PitchRollHeadCount;
        PressureCount = copy.PressureCount;
        SalinityCount = copy.SalinityCount;
        SoundSpeedCount = copy.SoundSpeedCount;
        SpeedCount = copy.SpeedCount;
        TempCount = copy.TempCount;
        USBLRangeCount = copy.USBLRangeCount;
        WaterCurrentCount = copy.WaterCurrentCount;
        VelocityCount = copy.VelocityCount;
        USBLRangeObsExternalAttitudeCount = copy.USBLRangeObsExternalAttitudeCount;
        USBLVectorObsCount = copy.USBLVectorObsCount;
      }
    }

    #region IRepositoryStats Members

    /// <summary>
    /// The properties are plain get/set pairs with no range check, so negative or decreasing counts
    /// are stored as given.
    /// </summary>
    public virtual long EventsCount
    {
      get { return m_EventsCount; }
      set { m_EventsCount = value; }
    }

    public virtual long AlarmsCount
    {
      get { return m_AlarmsCount; }
      set { m_AlarmsCount = value; }
    }

    public virtual long AcousticObsCount
    {
      get { return m_AcousticObsCount; }
      set { m_AcousticObsCount = value; }
    }

    public virtual long NonAcousticObsCount
    {
      get { return m_NonAcousticObsCount; }
      set { m_NonAcousticObsCount = value; }
    }

    public virtual long PositionEstimatesCount
    {
      get { return m_PositionEstimatesCount; }
      set { m_PositionEstimatesCount = value; }
    }

    public virtual int JobSavesCount
    {
      get { return m_JobSavesCount; }
      set { m_JobSavesCount = value; }
    }

    public virtual long RangeCount
    {
      get { return m_RangeCount; }
      set { m_RangeCount = value; }
    }

    public virtual long BatteryCount
    {
      get { return m_BatteryCount; }
      set { m_BatteryCount = value; }
    }

    public virtual long LatLongCount
    {
      get { return m_LatLongCount; }
      set { m_LatLongCount = value; }
    }

    public virtual long AccelCount
    {
      get { return m_AccelCount; }
      set { m_AccelCount = value; }
    }

    public virtual long DepthCount
    {
      get { return m_DepthCount; }
      set { m_DepthCount = value; }
    }

    public virtual long DisplacementCount
    {
      get { return m_DisplacementCount; }
      set { m_DisplacementCount = value; }
    }

    public virtual long DXMatrixCount
    {
      get { return m_DXMatrixCount; }
      set { m_DXMatrixCount = value; }
    }

    public virtual long GPSLatLongCount
    {
      get { return m_GPSLatLongCount; }
      set { m_GPSLatLongCount = value; }
    }

    public virtual long GridPosCount
    {
      get { return m_GridPosCount; }
      set { m_GridPosCount = value; }
    }

    public virtual long HeadingCount
    {
      get { return m_HeadingCount; }
      set { m_HeadingCount = value; }
    }

    public virtual long LBLRangeCount
    {
      get { return m_LBLRangeCount; }
      set { m_LBLRangeCount = value; }
    }

    public virtual long MUSBLCount
    {
      get { return m_MUSBLCount; }
      set { m_MUSBLCount = value; }
    }

    public virtual long NavQualityCount
    {
      get { return m_NavQualityCount; }
      set { m_NavQualityCount = value; }
    }

    public virtual long PitchRollCount
    {
      get { return m_PitchRollCount; }
      set { m_PitchRollCount = value; }
    }

    public virtual long PitchRollHeadCount
    {
      get { return m_PitchRollHeadCount; }
      set { m_PitchRollHeadCount = value; }
    }

    public virtual long PressureCount
    {
      get { return m_PressureCount; }
      set { m_PressureCount = value; }
    }

    public virtual long SalinityCount
    {
      get { return m_SalinityCount; }
      set { m_SalinityCount = value; }
    }

    public virtual long SoundSpeedCount
    {
      get { return m_SoundSpeedCount; }
      set { m_SoundSpeedCount = value; }
    }

    public virtual long SpeedCount
    {
      get { return m_SpeedCount; }
      set { m_SpeedCount = value; }
    }

    public virtual long TempCount
    {
      get { return m_TempCount; }
      set { m_TempCount = value; }
    }

    public virtual long USBLRangeCount
    {
      get { return m_USBLRangeCount; }
      set { m_USBLRangeCount = value; }
    }

    public virtual long WaterCurrentCount
    {
      get { return m_WaterCurrentCount; }
      set { m_WaterCurrentCount = value; }
    }

    public virtual long VelocityCount
    {
      get { return m_VelocityCount; }
      set { m_VelocityCount = value; }
    }

    public virtual long USBLVectorObsCount
    {
      get { return m_USBLVectorObsCount; }
      set { m_USBLVectorObsCount = value; }
    }

    public virtual long USBLRangeObsExternalAttitudeCount
    {
      get { return m_USBLRangeObsExternalAttitudeCount; }
      set { m_USBLRangeObsExternalAttitudeCount = value; }
    }

    #endregion

    #region IRepositoryStats Members

    /// <summary>
    /// Reads each counter from a named attribute of e in the fixed order below. If any attribute
    /// fails to parse, the exception stops the sequence: counters already read keep their new
    /// values, the rest keep what they held before, and the caller gets no signal beyond the
    /// event-log entry. For example, a non-numeric "Depth" value leaves Events through Acceler
    /// updated and Depth onward unchanged.
    /// </summary>
    public virtual void Load(XmlElement e)
    {
      try
      {
        // Every call passes the same false flag and a fallback text of "0", except JobSaves; the
        // attribute names here must match those written by Save.
        EventsCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Events", "0", false));
        AlarmsCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Alarms", "0", false));
        AcousticObsCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Acoustic", "0", false));
        NonAcousticObsCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "NonAcoustic", "0", false));
        PositionEstimatesCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "PositionEstimates", "0", false));
        JobSavesCount = Convert.ToInt32(XMLHelper.LoadAttribute(e, "JobSaves", "1", false));
        // From here on the per-type counts are parsed as 64-bit integers, matching the long
        // properties. A value outside the long range therefore throws and ends the load
        // like any other parse failure.
        RangeCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Range", "0", false));
        BatteryCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Battery", "0", false));
        LatLongCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "LatLong", "0", false));
        AccelCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Acceler", "0", false));
        DepthCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Depth", "0", false));
        DisplacementCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Displace", "0", false));
        DXMatrixCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "DXMatrix", "0", false));
        GPSLatLongCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "GPSLatLong", "0", false));
        GridPosCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "GridPos", "0", false));
        HeadingCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Heading", "0", false));
        LBLRangeCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "LBLRange", "0", false));
        MUSBLCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "MUSBL", "0", false));
        NavQualityCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "NavQuality", "0", false));
        PitchRollCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "PitchRoll", "0", false));
        PitchRollHeadCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "PitchRollHead", "0", false));
        PressureCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Pressure", "0", false));
        SalinityCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Salinity", "0", false));
        SoundSpeedCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "SoundSpeed", "0", false));
        SpeedCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Speed", "0", false));
        TempCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Temp", "0", false));
        USBLRangeCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "USBLRange", "0", false));
        WaterCurrentCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "WaterCurrent", "0", false));
        VelocityCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Velocity", "0", false));
        // Load reads ExternalAttitude before USBLVector, while Save writes them the other way
        // round. Attributes are matched by name, so the order only decides which of the two is
        // already updated if parsing stops partway.
        USBLRangeObsExternalAttitudeCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "ExternalAttitude", "0", false));
        USBLVectorObsCount = Convert.ToInt64(XMLHelper.LoadAttribute(e, "USBLVector", "0", false));
      }
      catch (Exception ex)
      {
        // Uses the same event code as RepositoryVersion.Load, so both load failures share one log
        // identifier.
        WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when loading statistics from xml.", 0xC87E);

      }
    }

    /// <summary>
    /// Writes every counter as an attribute on e using the number's default ToString; doc and e are
    /// passed by reference as XMLHelper.SaveAttribute takes them. If one write throws, attributes
    /// already written stay on e and the remaining ones are not added.
    /// </summary>
    public virtual void Save(ref XmlDocument doc, ref XmlElement e)
    {
      try
      {
        // Each name written here must be the one Load reads, including the shortened "Acceler" and
        // "Displace", or that count is not read back.
        XMLHelper.SaveAttribute(ref doc, ref e, "Events", EventsCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Alarms", AlarmsCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Acoustic", AcousticObsCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "NonAcoustic", NonAcousticObsCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "PositionEstimates", PositionEstimatesCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "JobSaves", JobSavesCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Range", RangeCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Battery", BatteryCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "LatLong", LatLongCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Acceler", AccelCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Depth", DepthCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Displace", DisplacementCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "DXMatrix", DXMatrixCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "GPSLatLong", GPSLatLongCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "GridPos", GridPosCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Heading", HeadingCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "LBLRange", LBLRangeCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "MUSBL", MUSBLCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "NavQuality", NavQualityCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "PitchRoll", PitchRollCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "PitchRollHead", PitchRollHeadCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Pressure", PressureCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Salinity", SalinityCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "SoundSpeed", SoundSpeedCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Speed", SpeedCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Temp", TempCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "USBLRange", USBLRangeCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "WaterCurrent", WaterCurrentCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "Velocity", VelocityCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "USBLVector", USBLVectorObsCount.ToString());
        XMLHelper.SaveAttribute(ref doc, ref e, "ExternalAttitude", USBLRangeObsExternalAttitudeCount.ToString());
      }
      catch (Exception ex)
      {
        // Shares its event code with RepositoryVersion.Save; the exception is logged and not
        // rethrown.
        WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when saving statistics to xml.", 0xC9E0);
      }
    }

    #endregion
  }
}

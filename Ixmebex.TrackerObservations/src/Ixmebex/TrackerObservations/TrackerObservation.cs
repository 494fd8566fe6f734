/*
 * Holds one tracker observation: the underlying data item, the attitude measured with it, the
 * source of that attitude, an attitude SD and a lat/long fix. The pitch/roll and heading
 * properties read and write through whichever PitchRollAndHeading `Attitude` currently holds.
 */
using System;
using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.TrackerObservations
{
  [Serializable]
  public class TrackerObservation : ITrackerObservation
  {
    private IDataItem _Observation;
    /// <summary>
    /// Starts as an empty PitchRollAndHeading so the forwarding properties work before any attitude
    /// is assigned.
    /// </summary>
    private PitchRollAndHeading _Attitude = new PitchRollAndHeading();
    private DeviceUID _PitchRollSourceUID;
    /// <summary>
    /// Stays NaN until a value is assigned.
    /// </summary>
    private double _dAttitudeSD = double.NaN;
    private ILatLongObs m_latLong;

    public IPitchRollObs PitchRollObs
    {
      get { return _Attitude.PitchRollObs; }
      set { _Attitude.PitchRollObs = value; }
    }

    public double AttitudeSD
    {
      get {return _dAttitudeSD;}
      set { _dAttitudeSD = value; }
    }

    public DeviceUID PitchRollSourceUID
    {
      get { return _PitchRollSourceUID; }
      set { _PitchRollSourceUID = value; }
    }

    public IHeadingObs HeadingObs
    {
      get { return _Attitude.HeadingObs; }
      set { _Attitude.HeadingObs = value; }
    }

    /// <summary>
    /// Replacing this object also changes what PitchRollObs and HeadingObs read and write, because
    /// both forward into it.
    /// </summary>
    public PitchRollAndHeading Attitude
    {
      get { return _Attitude; }
      set { _Attitude = value; }
    }

    public IDataItem Observation
    {
      get { return _Observation; }
      set { _Observation = value; }
    }

    public ILatLongObs LatLong
    {
      get { return m_latLong; }
      set { m_latLong = value; }
    }

    /// <summary>
    /// Throws NullReferenceException if Observation has not been set.
    /// </summary>
    public override string ToString()
    {
      return Observation.GetType().ToString() + " " + Observation.FixNumber.ToString() + " " +
        Observation.TimeStamp.ToString();
    }
  }
}

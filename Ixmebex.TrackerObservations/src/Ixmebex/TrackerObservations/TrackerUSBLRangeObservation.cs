/*
 * Extends a range observation with direction data: an LMN vector, the USBL attitude that goes with
 * it, and a flag for rejecting the direction separately from the range.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;


namespace Ixmebex.TrackerObservations
{
  [Serializable]
  public class TrackerUSBLRangeObservation : TrackerRangeObservation
  {
    /// <summary>
    /// Independent of the inherited RejectRange flag, so a range can be kept while its direction is
    /// dropped.
    /// </summary>
    private bool m_bRejectDirection = false;
    /// <summary>
    /// Created with 3 as its size, one per L, M and N component.
    /// </summary>
    ValidDoubleVector m_LMN = new ValidDoubleVector(3);
    PitchRollAndHeading m_USBLAttitude = new PitchRollAndHeading();

    public ValidDoubleVector LMN
    {
      get { return m_LMN; }
      set { m_LMN = value; }
    }

    public PitchRollAndHeading USBLAttitude
    {
      get { return m_USBLAttitude; }
      set { m_USBLAttitude = value; }
    }

    public bool RejectDirection
    {
      get { return m_bRejectDirection; }
      set { m_bRejectDirection = value; }
    }

    /// <summary>
    /// Throws if the inherited Observation is null.
    /// </summary>
    public override string ToString()
    {
      return Observation.GetType().ToString() + " " + Observation.FixNumber.ToString() + " " +
        Observation.TimeStamp.ToString();
    }

  }
}

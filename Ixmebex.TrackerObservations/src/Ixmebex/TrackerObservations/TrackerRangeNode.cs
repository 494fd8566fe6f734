/*
 * Describes one node along a range path: its turnaround time, an SV value, and separate receive
 * and transmit attitudes. Each Rx/Tx pitch/roll and heading property forwards into the matching
 * PitchRollAndHeading, so those properties follow whatever object `RxAttitude` or `TxAttitude`
 * holds.
 */
using System;
using Ixmebex.Observations;
using Ixmebex.Helpers;

namespace Ixmebex.TrackerObservations
{
  public class TrackerRangeNode
  {
    /// <summary>
    /// Zero by default, so a node adds no turnaround time unless one is set.
    /// </summary>
    private TimeSpan _TurnAroundTime = TimeSpan.Zero;
    private PitchRollAndHeading _RxAttitude = new PitchRollAndHeading();
    private PitchRollAndHeading _TxAttitude = new PitchRollAndHeading();
    /// <summary>
    /// Stays NaN until SV is assigned.
    /// </summary>
    private double m_dSV = double.NaN;

    public TimeSpan TurnAroundTime
    {
      get { return _TurnAroundTime; }
      set { _TurnAroundTime = value; }
    }

    public IPitchRollObs RxPitchRollObs
    {
      get { return _RxAttitude.PitchRollObs; }
      set { _RxAttitude.PitchRollObs = value; }
    }

    public IHeadingObs RxHeadingObs
    {
      get { return _RxAttitude.HeadingObs; }
      set { _RxAttitude.HeadingObs = value; }
    }

    public IPitchRollObs TxPitchRollObs
    {
      get { return _TxAttitude.PitchRollObs; }
      set { _TxAttitude.PitchRollObs = value; }
    }

    public IHeadingObs TxHeadingObs
    {
      get { return _TxAttitude.HeadingObs; }
      set { _TxAttitude.HeadingObs = value; }
    }

    public double SV
    {
      get { return m_dSV; }
      set { m_dSV = value; }
    }

    /// <summary>
    /// Assigning a new object here redirects RxPitchRollObs and RxHeadingObs to it.
    /// </summary>
    public PitchRollAndHeading RxAttitude
    {
      get { return _RxAttitude; }
      set { _RxAttitude = value; }
    }

    public PitchRollAndHeading TxAttitude
    {
      get { return _TxAttitude; }
      set { _TxAttitude = value; }
    }

  }
}

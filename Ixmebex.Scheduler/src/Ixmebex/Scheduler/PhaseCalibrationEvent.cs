/*
 * Reserves a span of the acoustic timeline for phase calibration, adding only its own type to the
 * base event.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.Scheduler
{
  [Serializable]
  public class PhaseCalibrationEvent : AcousticEvent
  {
    public PhaseCalibrationEvent(PCInstrumentTime pStartTime, TimeSpan pDuration)
      : base(pStartTime, pDuration)
    {
    }
  }//PhaseCalibrationEvent
}//Ixmebex.Scheduler

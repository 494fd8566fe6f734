/*
 * Abstract base for timed acoustic events in a command exchange; CommandReply derives from it and
 * passes its start time and duration straight through.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.Scheduler
{
  [Serializable]
  public abstract class CompattCommand : AcousticEvent
  {
    /// <summary>
    /// Constructor
    /// </summary>
    protected CompattCommand(PCInstrumentTime pStartTime, TimeSpan pDuration)
      : base(pStartTime, pDuration)
    {
    }
  }
}

/*
 * Marks the listening window for a device's reply after an interrogation, from a start time and
 * for a given duration.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.Scheduler
{
  [Serializable]
  public class CommandReply : CompattCommand
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public CommandReply(PCInstrumentTime pStartTime, TimeSpan pDuration) : base(pStartTime, pDuration)
    {
    }
  }
}

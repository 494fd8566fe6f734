/*
 * Declares an interrogation command as a CompattCommand built from a start time and duration.
 */
using Ixmebex.Helpers;
using System;

namespace Ixmebex.Scheduler
{
    [Serializable()]
    public class CommandInterrogation : CompattCommand
    {
        public CommandInterrogation(PCInstrumentTime pStartTime, TimeSpan pDuration) : base(pStartTime, pDuration) { }
    }
}

/*
 * A component's request that the job be saved: when it was asked for (PC clock), and whether
 * the save should be logged.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    [Serializable]
    public class FireJobSaveEventArgs : EventArgs
    {
        public FireJobSaveEventArgs(PCInstrumentTime time, bool bLogSavedJob = true)
        {
            Time = time;
            LogSavedJob = bLogSavedJob;
        }

        public PCInstrumentTime Time { get; }

        public bool LogSavedJob { get; }
    }
}

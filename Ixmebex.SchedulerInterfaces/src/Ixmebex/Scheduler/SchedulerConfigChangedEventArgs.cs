/*
 * A scheduler settings change notice: the settings as they now stand and which of them changed.
 */
using System;

namespace Ixmebex.Scheduler
{
    [Serializable]
    public class SchedulerConfigChangedEventArgs : EventArgs
    {
        public SchedulerConfigData Data { get; private set; }

        public SchedulerConfigPropertyField ModifiedField { get; private set; }

        public SchedulerConfigChangedEventArgs(SchedulerConfigData data, SchedulerConfigPropertyField modifiedField)
        {
            Data = data;
            ModifiedField = modifiedField;
        }
    }
}

/*
 * Carries the newly chosen sound-speed method to its subscribers.
 */
using System;

namespace Ixmebex.Environmental
{
    [Serializable]
    public class SoundSpeedMethodChangedEventArgs : EventArgs
    {
        public SoundSpeedMethodChangedEventArgs(SoundSpeedMethod soundSpeedMethod)
        {
            SoundSpeedMethodValue = soundSpeedMethod;
        }

        public SoundSpeedMethod SoundSpeedMethodValue { get; private set; }
    }
}

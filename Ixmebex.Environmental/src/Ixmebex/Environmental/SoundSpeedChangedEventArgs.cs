/*
 * Carries the new mean or surface sound speed (m/s) to the subscribers of either change.
 */
using System;

namespace Ixmebex.Environmental
{
    [Serializable]
    public class SoundSpeedChangedEventArgs : EventArgs
    {
        public SoundSpeedChangedEventArgs(double dSoundSpeed)
        {
            SoundSpeed = dSoundSpeed;
        }

        public double SoundSpeed { get; private set; }
    }
}

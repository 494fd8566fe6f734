/*
 * Where the sound speed used for ranging comes from: the fixed (manually entered) mean and
 * surface speeds, the loaded sound-speed profile, or the latest sound velocity sensor reading.
 * The screens and the remote-control interface name the same three choices by other names.
 */
using System;

namespace Ixmebex.Environmental
{
    [Serializable]
    public enum SoundSpeedMethod
    {
        eManuallyEntered = 0,
        eSoundSensor = 1,
        eSarasproSoundSensorConicalMode = 2,

        FixedMethod = eManuallyEntered,
        UseSurfaceSpeed = eManuallyEntered,
        SoundSpeedProfileMethod = eSoundSensor,
        SoundSpeedProfile = eSoundSensor,
        SoundSpeedSensors = eSarasproSoundSensorConicalMode
    }
}

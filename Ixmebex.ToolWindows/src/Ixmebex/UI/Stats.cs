/*
 * Carries one device's pitch, roll and heading statistics as settable properties; the constructor
 * fills every value except the three validity flags.
 */
namespace Ixmebex.UI
{
    public class Stats
    {
        public Stats(UID.ReferenceFrameUID uid, double dMPitch, double dSdPitch, double dMRoll, double dSdRoll, double dMHeading, double dSdHeading)
        {
            NonRefDeviceUID = uid;
            MeanPitch = dMPitch;
            SDPitch = dSdPitch;
            MeanRoll = dMRoll;
            SDRoll = dSdRoll;
            MeanHeading = dMHeading;
            SDHeading = dSdHeading;
        }

        public UID.ReferenceFrameUID NonRefDeviceUID { get; set; }
        public double MeanPitch { get; set; }
        public double SDPitch { get; set; }
        public double MeanRoll { get; set; }
        public double SDRoll { get; set; }

        public double MeanHeading { get; set; }
        public double SDHeading { get; set; }

        /// <summary>
        /// The constructor never sets these flags, so all three start false until a caller marks
        /// each value valid.
        /// </summary>
        public bool PitchValid { get; set; }
        public bool RollValid { get; set; }
        public bool HeadingValid { get; set; }
    }
}

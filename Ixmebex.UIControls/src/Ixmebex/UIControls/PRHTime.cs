/*
 * One attitude sample kept by PRHHistory: pitch, roll and heading in degrees and the instrument
 * time the observation was taken at.
 */
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    public class PRHTime
    {
        public PRHTime(double dPitch, double dRoll, double dHeading, InstrumentTime timeStamp)
        {
            Pitch = dPitch;
            Roll = dRoll;
            Heading = dHeading;
            TimeStamp = timeStamp;
        }

        public double Pitch { get; private set; }
        public double Roll { get; private set; }
        public double Heading { get; private set; }
        public InstrumentTime TimeStamp { get; private set; }
    }
}

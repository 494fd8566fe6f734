/*
 * Says which selection flag a tree item's tick mirrors: Selected on an instrument (the default,
 * used for beacons, transceivers and GNSS receivers), or PitchRollSelected or HeadingSelected on
 * an attitude sensor that is listed under both headers.
 */
namespace CASIUS6
{
    public enum InstrumentType
    {
        Instrument,
        PitchRoll,
        Heading
    }
}

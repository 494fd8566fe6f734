/*
 * Which product map the native security-key library is asked for; the calibration tool reads the
 * simple map.
 */
public enum eProductMapType
{
    eSimple
}

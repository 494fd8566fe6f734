/*
 * Kind of product held in a security key's simple product map; a calibration-only key is of type
 * eOther.
 */
public enum eProductType
{
    eOther
}

/*
 * The state a navigation controller reports for one of its power supplies: its own rails (48 V,
 * 24 V, 5 V, 3.3 V and temperature) read PSU_Enable_OK, On or Failure; a transceiver supply also
 * says whether it is off, on at 24 V or 48 V, or powered only when used.
 */
namespace Ixmebex.Communication
{
    public enum PSUStatus
    {
        Unknown,
        Off,
        On,
        On24V,
        On48V,
        DynamicallyPowered,
        PSU_Enable_OK,
        Failure
    }
}

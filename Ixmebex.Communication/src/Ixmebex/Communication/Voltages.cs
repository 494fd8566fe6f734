/*
 * Supply voltages a hub port can put on its power pins, named by what they feed. The hub's
 * "power N" command takes the value in volts; negative values select the negative rail.
 */
namespace Ixmebex.Communication
{
    public enum Voltages
    {
        Zero = 0,
        Off = 0,
        eVoltageOff = 0,
        RS485 = 5,
        RS232 = 12,
        HPT = 24,
        eMiniLinkGDTVoltage = 24,
        FortyVoltPower = 40,
        MinusMaxVolts = -40
    }
}

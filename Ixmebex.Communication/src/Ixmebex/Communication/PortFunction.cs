/*
 * What a hub port is used for; the hub's control channel configures the port to match.
 */
namespace Ixmebex.Communication
{
    public enum PortFunction
    {
        NONE = 0,
        Idle,
        Trigger,
        NonVariableTriggerIO,
        NonSerialDevice,
        TODIN,
        TODOUT,
        OutputTelegram,
        Error_Application
    }
}

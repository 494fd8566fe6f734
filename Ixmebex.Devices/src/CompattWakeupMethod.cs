/*
 * How a Compatt command wakes a sleeping beacon before it is sent: Unknown when the command does
 * no wake-up of its own, CPW when a CPW wake-up command must succeed first.
 */
public enum CompattWakeupMethod
{
    Unknown,
    CPW
}

/*
 * Lists the time sources a setting can take, each with display text in its Description attribute.
 */
namespace Ixmebex.UIControls
{
    using System.ComponentModel;

    /// <summary>
    /// Define the time source list
    /// </summary>
    public enum TimeSource
    {
        [Description("Unknown")]
        Unknown = -1,
        [Description("Local Time")]
        LocalTime = 0,
        [Description("UTC")]
        UTC = 1
    }
}

/*
 * A single speed value with a settable validity flag.
 */
namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface for handling speed observations
    /// </summary>
    public interface ISpeedObs : IDataItem
    {
        double Speed { get; set; }

        bool Valid { get; set; }
    }
}

/*
 * A heading in degrees and its sigma value, both of which callers can read and set.
 */
namespace Ixmebex.DeviceManager.HeadingInterface
{
    public interface IHeading
    {
        /// <summary>
        /// Gets the current heading in degrees.
        /// </summary>
        double Heading
        {
            get; set;
        }

        /// <summary>
        /// Gets heading sigma value.
        /// </summary>
        double HeadingSD
        {
            get; set;
        }
    }
}

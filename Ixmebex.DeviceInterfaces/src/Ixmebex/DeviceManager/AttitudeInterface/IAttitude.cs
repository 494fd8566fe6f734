/*
 * Attitude settings an instrument exposes: roll and pitch uncertainty, heading sigma in degrees,
 * and flags that control whether heading and the message time are used. A further flag says
 * whether that time is a full UTC time or only day of year. HasHeading is read-only; every other
 * member can be set.
 */
namespace Ixmebex.DeviceManager.AttitudeInterface
{
    public interface IAttitude
    {
        /// <summary>
        /// Gets the roll and pitch uncertainty. This is constant for an individual instrument
        /// but is required as part of the IAttitude interface.
        /// </summary>
        double AttitudeSD { get; set; }

        /// <summary>
        /// Gets the heading (HDT) sigma value. Units degrees.
        /// </summary>
        double HeadingSD { get; set; }

        /// <summary>
        /// Gets whether the device has heading enabled or not.  
        /// </summary>
        bool HasHeading { get; }

        /// <summary>
        /// Gets whether the instrument is using heading, both externally and internally.
        /// </summary>
        bool UseHeading { get; set; }

        /// <summary>
        /// Determines whether to use the heading provided or not with the attitude data
        /// </summary>
        bool UseHeadingFlag { get; set; }

        /// <summary>
        /// Gets whether the instrument should process the message time in the attitude message
        /// </summary>
        bool UseMessageTime { get; set; }

        /// <summary>
        /// Determines whether the UTC time in the attitude message is a full UTC time (up to year) or
        /// just day of year.
        /// </summary>
        bool MessageContainsUtcTime { get; set; }
    }
}

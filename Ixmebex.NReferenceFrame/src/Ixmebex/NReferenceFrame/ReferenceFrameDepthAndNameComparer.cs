/*
 * Orders reference frames by depth and then by name, for sorted lists. Depths are compared only
 * when both frames are device frames. Each side uses its manual riser profiling depth if that is
 * enabled, and otherwise its last sensor depth. A non-device frame, a NaN depth on either side or
 * equal depths all lead to a case-insensitive name comparison.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// This class is responsible for sorting ReferenceFrames by depth and then by name. The depth is attempted to be found
    /// using the last sensor reading depth or, if the riser profiling manual depth is enabled, that value.
    /// Anything which is not <see cref="IDeviceReferenceFrame"/> will be sorted by the name. If the depth is invalid
    /// then the calculate will fall back to sorting by name. 
    /// </summary>
    public class ReferenceFrameDepthAndNameComparer : IComparer<IReferenceFrame>
    {
        #region Public Methods
        /// <summary>
        /// Compare the x and y entities and return a value indicating order.
        /// </summary>
        /// <param name="x">Type of <see cref="IReferenceFrame"/>. Non Null</param>
        /// <param name="y">Type of <see cref="IReferenceFrame"/>. Non Null</param>
        public int Compare(IReferenceFrame x, IReferenceFrame y)
        {
            // Both frames must be non-null; either null throws before any name or depth is read.
            if (x == null || y == null)
            {
                throw new ArgumentException();
            }

            IDeviceReferenceFrame xDevice = x as IDeviceReferenceFrame;
            IDeviceReferenceFrame yDevice = y as IDeviceReferenceFrame;

            if (xDevice == null || yDevice == null)
            {
                return (string.Compare(x.GetName(), y.GetName(), true));
            }
            
            double xDepth = xDevice.GetBeaconLastSensorReadingDepth();
            double yDepth = yDevice.GetBeaconLastSensorReadingDepth();
            // The manual depth replaces the sensor reading for each frame on its own, so one frame
            // may use a manual value and the other a sensor value.
            if (xDevice.GetRiserProfilingManuaDepthEnabled())
            {
                xDepth = xDevice.GetRiserProfilingManuaDepth();
            }
            if (yDevice.GetRiserProfilingManuaDepthEnabled())
            {
                yDepth = yDevice.GetRiserProfilingManuaDepth();
            }
            if (double.IsNaN(xDepth) || double.IsNaN(yDepth))
            {
                return (string.Compare(x.GetName(), y.GetName(), true));
            }

            // Example: depths 12.5 and 30.0 give -1, so the frame with the smaller depth value
            // sorts first; 30.0 against 30.0 falls through to the names.
            if (xDepth < yDepth)
            {
                return -1;
            }
            if (xDepth > yDepth)
            {
                return 1;
            }
            
            return (string.Compare(x.GetName(), y.GetName(), true));
        }
        #endregion
    }
}

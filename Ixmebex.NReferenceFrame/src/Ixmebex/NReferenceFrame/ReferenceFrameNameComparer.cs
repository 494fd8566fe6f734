/*
 * Orders reference frames by the names their GetName methods return, ignoring case and using the
 * current culture's rules, for use with List.Sort or sorted collections.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// This class is responsible for sorting ReferenceFrames by name.
    /// </summary>
    public class ReferenceFrameNameComparer : IComparer<IReferenceFrame> 
    {  
        #region Public Methods

        /// <summary>
        /// Compare the x and y entities and return a value indicating order.
        /// </summary>
        /// <param name="iX">Type of <see cref="IReferenceFrame"/></param>
        /// <param name="iY">Type of <see cref="IReferenceFrame"/></param>
        public int Compare(IReferenceFrame iX, IReferenceFrame iY)  
        {  
            // Both arguments must be non-null, since GetName is called on each.
            return string.Compare(iX.GetName(), iY.GetName(), true);
        }

        #endregion
    }
}

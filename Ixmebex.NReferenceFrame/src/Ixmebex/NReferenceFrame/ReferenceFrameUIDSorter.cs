/*
 * Orders reference frame UIDs first by where each UID's runtime type appears in
 * TypeInformation.ReferenceFrameOrder.List. When the positions are equal, it orders them by the
 * names of the frames the manager returns. Nulls sort first, types missing from the list sort
 * after all listed ones, and UIDs whose frames cannot be found sort before those that can. Names
 * are compared ordinally, so case matters here, unlike in the name comparers that take
 * IReferenceFrame.
 */
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// ReferenceFrameUIDSorter class. 
    /// Utility class to sort IReferenceFrames Using the ReferenceFrameOrder list from the type information class.
    /// </summary>
    public class ReferenceFrameUIDSorter : IComparer<ReferenceFrameUID>
    {
        #region Private Data
        /// <summary> 
        /// the ReferenceFrameManager to lookup the IReferenceFrame objects from the UIDs.
        /// </summary>
        private readonly IReferenceFrameManager m_referenceFrameManager;
        
        #region Constructor

        /// <summary>
        /// The default constructor for the ReferenceFrameUIDSorter class.
        /// </summary>
        /// <param name="referenceFrameManager"> type<see cref="IReferenceFrameManager"/> </param> 
        public ReferenceFrameUIDSorter(IReferenceFrameManager referenceFrameManager)
        {
            // The manager is used only for the name lookup when type positions are equal, so a
            // null manager goes unnoticed until such a tie occurs.
            m_referenceFrameManager = referenceFrameManager;
        }
        #endregion
        #endregion

        #region Public methods

        /// <summary>
        /// The compare method first sorts by the type using the ReferenceFrameOrder list to determine ordering.
        /// For identical types it then sorts by name.
        /// </summary>
        /// <param name="nx">first ReferenceFrameUID</param>
        /// <param name="ny">second ReferenceFrameUID</param>
        /// <returns>the relative ordering of two reference Frames</returns>
        public int Compare(ReferenceFrameUID nx, ReferenceFrameUID ny)
        {
            // Quick checks for null operands.
            if (nx == null && ny == null)
            {
                return 0; // Two nulls are equal.
            }
            if (nx == null)
            {
                return -1; // Null less than anything.
            }
            if (ny == null)
            {
                return 1; // Anything greater than null.
            }

            // Default Comparison result.
            int compareResult = 0;

            // Compare items.
            // If the object types are different, compare order.
            int xIndex = Ixmebex.TypeInformation.ReferenceFrameOrder.List.IndexOf(nx.GetType());
            // IndexOf matches the exact runtime type, so a subclass that is not itself in the list
            // is treated as unlisted.
            int yIndex = Ixmebex.TypeInformation.ReferenceFrameOrder.List.IndexOf(ny.GetType());

            if (xIndex == -1)
            {
                // Unlisted types get int.MaxValue so they sort after every listed type; two
                // unlisted UIDs tie here even when their types differ, and go on to the name
                // comparison.
                xIndex = int.MaxValue;
            }
            if (yIndex == -1)
            {
                yIndex = int.MaxValue;
            }
            if (xIndex < yIndex)
            {
                // Example: a type at index 2 against an unlisted type compares 2 with int.MaxValue
                // and gives -1.
                compareResult = -1;
            }
            else if (xIndex > yIndex)
            {
                compareResult = 1;
            }
            else
            {
                // If the objects are of the same type, compare by name.
                IReferenceFrame x = m_referenceFrameManager.GetReferenceFrame(nx);
                IReferenceFrame y = m_referenceFrameManager.GetReferenceFrame(ny);
                
                if (x != null)
                {
                    if (y != null)
                    {
                        // CompareOrdinal compares character codes, so "Zeta" sorts before "alpha",
                        // because upper-case letters have lower codes.
                        compareResult = System.String.CompareOrdinal(x.GetName(), y.GetName());
                    }
                    else
                    {
                        // If x is not null and y is null, then x is greater.
                        compareResult = 1;
                    }
                }
                else if (y != null)
                {
                    // If x is null and y is not null then y is greater.
                    compareResult = -1;
                }
                else
                {
                    // Neither reference frame was found, hence "equal".
                    compareResult = 0;
                }
            }
            // Return the result.
            return compareResult;
        }
        #endregion
    }
}

using CASIUS;
using Ixmebex.UID;
using Ixmebex.Casius;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Represents the row number and UID of the CASIUS beacon in a ‘CASIUS beacons to use’ page,
    /// as well as an image box within that row
    /// </summary>
    public class CASIUSBeaconRowInfo
    {
        #region Member Variables

        /// <summary>
        /// Row number of CASIUS beacon
        /// </summary>
        public int RowNumber = -1;

        /// <summary>
        /// UID of the CASIUS beacon
        /// </summary>
        public ReferenceFrameUID UID = null;

        /// <summary>
        /// The GUI object containing the text name, and images, for each beacon
        /// </summary>
        public StandardTextBoxWithImages BeaconNameAndImagesBox;

        /// <summary>
        /// The GUI object containing the number of collected observations per site per beacon
        /// </summary>
        public NumericBox CollectedObservationsNumericBox;

        #endregion //Member Variables
    }
}

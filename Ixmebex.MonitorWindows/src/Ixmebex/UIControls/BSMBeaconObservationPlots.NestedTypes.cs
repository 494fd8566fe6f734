/*
 * Nested types only: an enumeration of the graph kinds and three delegate signatures, one of which
 * adds a bool load flag to the usual sender and event arguments.
 */
using System;

using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public partial class BSMBeaconObservationPlots : BaseUserControl
    {
        /// <summary>
        /// Plots to be displayed on the UI
        /// </summary>
        public enum GraphType
        {
            /// <summary>
            /// Members take implicit values 0 to 4 in declaration order, so reordering shifts their
            /// numbers.
            /// </summary>
            Depth,
            PitchRollHeading,
            Temperature,
            TiltHeading,
            SoundSpeed
        }
        public delegate void AlarmsThresholdToggleHandler(object sender, EventArgs e);
        public delegate void DataLoadedHandler(object sender, EventArgs e, bool bLoaded);
        private delegate void UpdateUICallback();
    }
}

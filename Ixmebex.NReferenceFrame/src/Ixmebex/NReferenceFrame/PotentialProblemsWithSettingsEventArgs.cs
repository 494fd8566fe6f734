/*
 * Carries four flags describing how the GNSS offset, transceiver offset, transceiver orientation
 * and transceiver deployment are set up, so a handler can report which of these settings may be a
 * problem.
 */
using System;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event arguments used to communicate potential problems with the offset or orientation setup.
    /// </summary>
    [Serializable()]
    public class PotentialProblemsWithSettingsEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// All four parameters are bool, so passing them in the wrong order still compiles; keep
        /// the order GNSS offset, transceiver offset, transceiver orientation, not deployed.
        /// </summary>
        public PotentialProblemsWithSettingsEventArgs(
            bool bGNSSOffsetSet,
            bool bTransceiverOffsetSet,
            bool bTransceiverOrientationSet,
            bool bTransceiverNotDeployed)
        {
            this.GNSSOffsetSet = bGNSSOffsetSet;
            this.TransceiverOffsetSet = bTransceiverOffsetSet;
            this.TransceiverOrientationSet = bTransceiverOrientationSet;
            // The properties have public setters, so one handler can change the flags that later
            // handlers will see.
            this.TransceiverNotDeployed = bTransceiverNotDeployed;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates if the GNSS offset was set
        /// </summary>
        public bool GNSSOffsetSet { get; set; }

        /// <summary>
        /// Indicates if the transceiver offset was set
        /// </summary>        
        public bool TransceiverOffsetSet { get; set; }

        /// <summary>
        /// Indicates if the transceiver orientation was set
        /// </summary>
        public bool TransceiverOrientationSet { get; set; }

        /// <summary>
        /// Indicates if the transceiver group membership is configured to not include transceiver
        /// </summary>
        public bool TransceiverNotDeployed { get; set; }

        #endregion
    }
}

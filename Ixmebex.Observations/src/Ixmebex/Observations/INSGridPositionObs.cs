/*
 * Extends the grid position observation with three inertial references that are private to this
 * class, so outside code sees only the GridPositionObs members.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    [Serializable()]
    public class INSGridPositionObs : GridPositionObs
    {

        #region Constructor

        /// <summary>
        /// Class INSGridPositionObs constructor
        /// </summary>
        public INSGridPositionObs()
        {
            // The parameterless base constructor has already created the GridPositionObsUID and
            // the position holder; these lines only set the three references to null.
            PitchRollHeading = null;
            NavigationQuality = null;
            Velocity = null;
        }

        /// <summary>
        /// Class INSGridPositionObs constructor
        /// </summary>
        public INSGridPositionObs(GridPositionObsUID ObsUID,
                                  BaseUID SrcUID,
                                  ReferenceFrameUID ParentUID,
                                  AssociationUID AssocUID,
                                  InstrumentTime timestamp,
                                  double dXPosition,
                                  bool xPositionValid,
                                  double dYPosition,
                                  bool yPositionValid,
                                  double dZPosition,
                                  bool zPositionValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp, dXPosition, xPositionValid, dYPosition, yPositionValid, dZPosition, zPositionValid)
        {
        }

        #endregion Constructor

        // Declare (currently unused) INS attributes
        #pragma warning disable
        private IPitchRollHeadingObs PitchRollHeading { get; set; }
        /// <summary>
        /// Being private, these properties can be reached only from this class, and the constructor
        /// above is the only code that assigns them.
        /// </summary>
        private INavigationQualityObs NavigationQuality { get; set; }
        private IVelocityObs Velocity { get; set; }
        #pragma warning restore
    }
}

/*
 * Extends the geographic position observation with inertial extras: references to
 * pitch/roll/heading, navigation quality and velocity observations, plus an initialised flag, an
 * age and an integrity value. The leading comment explains why these are held as optional
 * references. Clone reuses the base copy for the position and then copies the extra members
 * across.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

// This is a compromise between boxing / deboxing from a
// LatLong and an INSLatLong, and would require the consumer to
// cast through on its own.  This is necessary if expressing derived
// data items such as the global pitch and roll, where we're deriving a
// global pitch, from pitch roll and heading, but we don't need to box it
// For these scenario's, leave the relevant property null.

namespace Ixmebex.Observations
{
    [Serializable()]
    public class INSLatLongObs : LatLongObs, IINSLatLongObs
    {
        #region Constructor

        /// <summary>
        /// Class INSLatLongObs constructor
        /// </summary>
        public INSLatLongObs()
        {
            PitchRollHeading = null;
            NavigationQuality = null;
            Velocity = null;
            Initialised = false;
            // Age starts at double.MaxValue rather than zero and Integrity starts at 2, while
            // Initialised stays false until a producer sets it. Clone carries all three across
            // unchanged.
            Age = double.MaxValue;
            Integrity = 2;
        }

        /// <summary>
        /// Class INSLatLongObs constructor
        /// </summary>
        public INSLatLongObs(LatLongObsUID ObsUID,
                             BaseUID SrcUID,
                             ReferenceFrameUID ParentUID,
                             AssociationUID AssocUID,
                             InstrumentTime timestamp,
                             double dLatitude,
                             bool latitudeValid,
                             double dLongitude,
                             bool longitudeValid,
                             double dAltitude,
                             bool altitudeValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp, dLatitude, latitudeValid, dLongitude, longitudeValid, dAltitude, altitudeValid)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Implements IDataItem
        /// This deep copies data within an INSLatLongObs object and returns an IDataItem instance of the clone
        /// </summary>
        /// <returns>INSLatLongObs the cloned object</returns>
        public override IDataItem Clone()
        {
            IINSLatLongObs c = new INSLatLongObs();
            // Clone(c) resolves to the LatLongObs overload. It copies the DataItem part, position,
            // flags, SDs and depth aiding state before the INS members below are copied.
            Clone(c);

            // These are reference assignments, so the clone points at the same pitch/roll/heading,
            // quality and velocity objects as the original, and a null here stays null.
            c.PitchRollHeading = PitchRollHeading;
            c.NavigationQuality = NavigationQuality;
            c.Velocity = Velocity;
            c.Initialised = Initialised;
            c.Age = Age;
            c.Integrity = Integrity;
            return c;
        }


        // Declare additional INS attributes.
        public IPitchRollHeadingObs PitchRollHeading { get; set; }
        public INavigationQualityObs NavigationQuality { get; set; }
        public IVelocityObs Velocity { get; set; }

        public bool Initialised { get; set; }
        public double Age { get; set; }
        public int Integrity { get; set; }

    }
}

/*
 * Full attitude in one object. Valid comes from both base interfaces, so reading it through this
 * interface needs a cast to one base.
 */
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Observations
{
    public interface IPitchRollHeadingObs : IPitchRollObs, IHeadingObs
    {
        /// <summary>
        ///   Vector for true attitude
        /// </summary>
        PitchRollHeading Vector { get; set; }
    }
}

/*
 * Gives each instance its own two SuperDelegate objects, one for raw pitch/roll and one for raw
 * heading data. The get-only properties mean these objects cannot be replaced.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.TrackerObservations
{
  public class RawPitchRollHeadingDelegates
  {
    private SuperDelegate m_RawPitchRollDelegate = new SuperDelegate("Raw PitchRoll Delegate");
    public SuperDelegate RawPitchRollDelegate
    { get { return m_RawPitchRollDelegate; } }

    private SuperDelegate m_RawHeadingDelegate = new SuperDelegate("Raw Heading Delegate");
    public SuperDelegate RawHeadingDelegate
    { get { return m_RawHeadingDelegate; } }
  }
}

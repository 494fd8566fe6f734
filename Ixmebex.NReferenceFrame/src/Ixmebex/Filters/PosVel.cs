/*
 * Pairs one grid position observation with one velocity observation. Both are fixed at
 * construction and exposed read-only. IFilters.GetPrimaryVelocitiesAndPositions returns these
 * objects keyed by reference frame.
 */
using Ixmebex.UID;

using Ixmebex.Observations;

namespace Ixmebex.Filters
{
    public class PosVel
    {
        readonly IGridPositionObs m_iGridPositionObs;
        readonly IVelocityObs m_iVelocityObs;

        /// <summary>
        /// Neither argument is checked, so either property can return null.
        /// </summary>
        public PosVel(IGridPositionObs pos, IVelocityObs vel)
        {
            m_iGridPositionObs = pos;
            m_iVelocityObs = vel;
        }

        public IVelocityObs VelocityObservation
        {
            get
            {
                return m_iVelocityObs;
            }
        }

        public IGridPositionObs GridPositionObservation
        {
            get
            {
                return m_iGridPositionObs;
            }
        }
    }
}

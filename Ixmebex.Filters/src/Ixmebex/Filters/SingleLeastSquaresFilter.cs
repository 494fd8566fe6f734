/*
 * Least-squares estimator over the states of the reference frames one filter holds. Each
 * ProcessData call solves the current batch of observation equations by Gauss-Newton: the
 * residuals, Jacobian and noise from ComputeHZR give weighted normal equations, the states move by
 * their solution until the step is negligible, the inverse normal matrix becomes the state
 * covariance and HᵀH of the last Jacobian the state-square matrix that gates publishing. No state
 * is carried between epochs beyond the starting point of the iteration, so a batch that cannot
 * determine every state (fewer equations than states, or a singular normal matrix) is reported as
 * a failed update.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    internal class SingleLeastSquaresFilter : SingleFilterBase
    {
        private const int MaxIterations = 20;
        private const double ConvergedStep = 1e-6;
        private const double MinimumVariance = 1e-12;

        internal SingleLeastSquaresFilter(IReferenceFrameManager irfm, ITracker itracker, IFilters parentFilter, string sName,
            ObservationEquationTemplates observationEquationTemplates, Generic.DataTypes.Primitives.BaseSuperDelegate del,
            bool bCanUpdateCalibration, LevelledReaderWriterLockSlim filterChangeLock)
            : base(irfm, itracker, parentFilter, sName, observationEquationTemplates, del, bCanUpdateCalibration, filterChangeLock)
        {
        }

        protected override string FilterType
        {
            get { return "LeastSquares"; }
        }

        internal override void ProcessData(ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> referenceFrameStates)
        {
            bool bOK = false;
            m_bLastUpdateOK = false;
            using (m_FilterChangeLock.EnterWrite())
            {
                if (m_ObservationEquations.Length == 0 || m_x.Length == 0 || HeadingOrDepthObsOnlyInNonHeadingOrDepthOnlyFilter())
                {
                    return;
                }
                Dictionary<ReferenceFrameUID, PosVel> posVels = m_ParentFilter.GetPrimaryVelocitiesAndPositions();
                DoubleVector start = m_x.Clone();
                DoubleMatrix normalInverse = null;
                DoubleMatrix jacobian = null;
                for (int iteration = 0; iteration < MaxIterations; iteration++)
                {
                    ComputeHZR(out DoubleMatrix H, out DoubleVector Z, out DoubleMatrix R, ref posVels, iteration == 0);
                    if (H.Rows < H.Cols)
                    {
                        break;
                    }
                    // R is diagonal, so the weighted products only scale the rows of H and Z. A
                    // variance of zero (an observation that reports no SD) is floored at 1e-12, the
                    // floor the direction equations use, so it weighs heavily but stays finite.
                    DoubleMatrix weightedH = new DoubleMatrix(H.Rows, H.Cols);
                    DoubleVector weightedZ = new DoubleVector(Z.Length);
                    for (int row = 0; row < H.Rows; row++)
                    {
                        double weight = 1.0 / Math.Max(R[row, row], MinimumVariance);
                        weightedZ[row] = Z[row] * weight;
                        for (int col = 0; col < H.Cols; col++)
                        {
                            weightedH[row, col] = H[row, col] * weight;
                        }
                    }
                    jacobian = H;
                    DoubleMatrix Ht = H.Transpose();
                    normalInverse = NMathFunctions.Inverse(NMathFunctions.Product(Ht, weightedH));
                    DoubleVector step = NMathFunctions.Product(normalInverse, NMathFunctions.Product(Ht, weightedZ));
                    if (!IsFinite(step))
                    {
                        normalInverse = null;
                        break;
                    }
                    m_x = m_x + step;
                    for (int i = 0; i < m_StateInfo.Count; i++)
                    {
                        if (m_StateInfo[i].Type == StateTypes.HEADING && m_StateInfo[i].TimeDependency == StateTimeDependency.SCALAR)
                        {
                            m_x[i] = FilterBase.HeadingMod2PI(m_x[i]);
                        }
                    }
                    if (step.TwoNorm() < ConvergedStep)
                    {
                        bOK = true;
                        break;
                    }
                }
                if (bOK)
                {
                    m_P = normalInverse;
                    m_StateSquare = NMathFunctions.Product(jacobian.Transpose(), jacobian);
                }
                else
                {
                    m_x = start;
                }
                m_bLastUpdateOK = bOK;
            }
            FireFilterStateChangeEvent((int)FilterStateChangeModifier.StateDataUpdate, bOK);
            UpdateCalibration();
            UpdateReferenceFrameLatestStates(ref referenceFrameStates, bOK, false);
        }

        private static bool IsFinite(DoubleVector v)
        {
            for (int i = 0; i < v.Length; i++)
            {
                if (double.IsNaN(v[i]) || double.IsInfinity(v[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The solution does not depend on a prior, so new states only get a wide variance to
        /// report until their first solved epoch.
        /// </summary>
        private static double InitialVariance(StateInfo state)
        {
            if (state.Type == StateTypes.HEADING)
            {
                return Math.PI * Math.PI;
            }
            return 500.0 * 500.0;
        }

        protected override void AddStateFilterSpecific(StateInfo state)
        {
            m_P[m_P.Rows - 1, m_P.Cols - 1] = InitialVariance(state);
        }

        protected override void ResetReferenceFrameFilterSpecific(ReferenceFrameUID RefFrameUID, StateInfo state, int index)
        {
            m_P[index, index] = InitialVariance(state);
        }

        protected override void AddReferenceFrameFilterSpecific(ReferenceFrameUID RefFrameUID, StateInfo state, int index)
        {
            m_P[index, index] = InitialVariance(state);
        }

        /// <summary>
        /// The least-squares filter keeps no per-state bookkeeping of its own, so removing or
        /// moving states needs nothing beyond what the base class does.
        /// </summary>
        protected override void RemoveStateFilterSpecific(StateInfo stateInfo)
        {
        }

        protected override void RemoveReferenceFrameFilterSpecific(int index)
        {
        }

        protected override void MoveReferenceFrameToThisFilter_FilterSpecific(List<StateInfo> states)
        {
        }
    }
}

/*
 * Bundles one observation with the equation that models it, the state variables that equation
 * reads, its standard deviation and its bookkeeping tags. The constructor takes every value at
 * once. Afterwards the value, deviation, equation object, state dictionary and association UID can
 * be replaced through setters. The description, observation type, top nodes and rejectable flag
 * stay as constructed, and ObsIsHeading and ObsIsDepth are shortcuts over the stored ObsType.
 */
using System.Collections.Generic;

using CenterSpace.NMath.Core;

using Ixmebex.UID;
using Ixmebex.Observations;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Associates together
    ///   1) An observation
    ///   2) Its observation equation
    ///   3) A list of state variables
    /// </summary>
    public class ObservationEquation
    {
        private Dictionary<SymbolIndex, StateInfo> m_stateDictionary;
        private double m_dObservationValue;
        private double m_dStandardDeviation;
        /// <summary>
        /// Held by reference and replaceable through ObservationEquationObj, so a caller can swap
        /// the equation without rebuilding the rest of the association.
        /// </summary>
        private ObservationEquation2 m_ObservationEquation2;
        private AssociationUID m_AssociationUID;
        private readonly string m_sDescription;
        private readonly IDataItem m_Observation;
        private readonly ObsType m_ObsType;
        /// <summary>
        /// The array reference is stored and returned as is, so a caller that changes its elements
        /// changes what TopNodes reports.
        /// </summary>
        private readonly ReferenceFrameUID[] m_TopNodes;
        private readonly bool m_bRejectable = true;

        public ObservationEquation(Dictionary<SymbolIndex, StateInfo> stateDictionary,
            double dObservationValue, double dStandardDeviation, ObservationEquation2 obsEq2,
            AssociationUID aUID, string sDescription, IDataItem Obs, ObsType eObsType, 
            ReferenceFrameUID[] TopNodes, bool bRejectable)
        {
            // The previous values of the state variables used to compute the Jacobian A
            m_stateDictionary = stateDictionary;

            // The observation value itself
            m_dObservationValue = dObservationValue;

            // The Kalman Filter theory standard deviation for this observation
            m_dStandardDeviation = dStandardDeviation;
            m_ObservationEquation2 = obsEq2;
            m_AssociationUID = aUID;
            m_sDescription = sDescription;
            m_Observation = Obs;
            m_ObsType = eObsType;
            m_TopNodes = TopNodes;
            m_bRejectable = bRejectable;
        }

        public ObservationEquation2 ObservationEquationObj { get { return m_ObservationEquation2; } set { m_ObservationEquation2 = value; } }

        /// <summary>
        /// Replacing the dictionary swaps the whole set of state values the equation is evaluated
        /// against; the dictionary is shared by reference with whoever passed it in.
        /// </summary>
        public Dictionary<SymbolIndex, StateInfo> StateDictionary { get { return m_stateDictionary; } set { m_stateDictionary = value; } }

        /// <summary>
        /// The observation value itself
        /// </summary>
        public double ObservationValue { get { return m_dObservationValue; } set { m_dObservationValue = value; } }

        /// <summary>
        /// The Kalman Filter theory standard deviation for this observation
        /// </summary>
        public double StandardDeviation { get { return m_dStandardDeviation; } set { m_dStandardDeviation = value; } }

        /// <summary>
        /// Sometimes useful to find the UID that this obs. eq. lives in (for the purpose of Rho Rejects)
        /// </summary>
        public AssociationUID AssociationUID { get { return m_AssociationUID; } set { m_AssociationUID = value; } }

        public string Description { get { return m_sDescription; } }

        // Convenience properties for testing the ObsType

        public bool ObsIsHeading { get { return (m_ObsType == ObsType.Heading); } }
        public bool ObsIsDepth { get { return (m_ObsType == ObsType.Depth); } }

        public ObsType ObsType { get { return m_ObsType; } }

        public bool Rejectable { get { return m_bRejectable; } }

        public ReferenceFrameUID[] TopNodes { get { return m_TopNodes; } }

        /// <summary>
        /// Returns the description, so lists and debug views show it; a null description gives a
        /// null string.
        /// </summary>
        public override string ToString()
        {
            return m_sDescription;
        }
    }
}

using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// This interface contains generic USBL phase data information and structures that can be embedded in other Obs (e.g. IRawUSBLObs)
    /// </summary>
    public interface IUSBLPhaseDataObs
    {
        /// <summary>
        /// Create phase data structures with default sizes.
        /// </summary>
        bool CreatePhaseData();

        /// <summary>
        /// Create phase data structures with specific sizes.
        /// </summary>
        /// <param name="TcvrElements">number of elements</param>
        /// <param name="Samples">number of samples</param>
        bool CreatePhaseData(int TcvrElements, int Samples);

        /// <summary>
        /// Sets the phase value to the phase structure for a specific quadrature, element and sample.
        /// </summary>
        /// <param name="quadtype">Quadrature type 0 - Sum, 1 - A, 2 - B, 3 - C, 4 - D</param>
        /// <param name="TcvrElement">The trasducer elements</param>
        /// <param name="Sample">The sample numnber</param>
        /// <param name="PhaseValue">The value to be stored</param>
        void SetPhaseData(QuadType quadtype, int TcvrElement, int Sample, int PhaseValue);

        /// <summary>
        /// Gets the phase value from the phase structure for a specific quadrature, element and sample.
        /// </summary>
        /// <param name="quadtype">Quadrature type 0 - Sum, 1 - A, 2 - B, 3 - C, 4 - D</param>
        /// <param name="TcvrElement">The trasducer elements</param>
        /// <param name="Sample">The sample numnber</param>
        /// <returns>The value retrieved</returns>
        int GetPhaseData(QuadType quadtype, int TcvrElement, int Sample);

        /// <summary>
        /// Sets the QBSum value to the QBSum structure for a specific sample.
        /// </summary>
        /// <param name="Sample">The sample numnber</param>
        /// <param name="QBSumValue">The value to be stored</param>
        void SetQBSumData(int Sample, double QBSumValue);

        /// <summary>
        /// Gets the QBSum value from the QBSum structure for a specific sample.
        /// </summary>
        /// <param name="Sample">The sample numnber</param>
        /// <returns>The value retrieved</returns>
        double GetQBSumData(int Sample);

        /// <summary>
        /// The total number of elements of the transducer 
        /// </summary>
        int PhaseDataElementsNum { get; set; }

        /// <summary>
        /// The total number of samples 
        /// </summary>
        int PhaseDataSamplesNum { get; set; }

        /// <summary>
        /// An array containing the USBL phase data for all quadratures (Sum, A, B, C and D)
        /// </summary>
        int[, ,] PhaseData { get; set; }

        /// <summary>
        /// An array containg the frequency corrected Kx values in the range [-1, 1]
        /// </summary>
        double[] KxMultiFixData { get; set; }

        /// <summary>
        /// An array containg the frequency corrected Ky values in the range [-1, 1]
        /// </summary>
        double[] KyMultiFixData { get; set; }

        /// <summary>
        /// An array containing the Normalised QBSum values without attenuation
        /// </summary>
        double[] QBSumMultiFixData { get; set; }
        
        /// <summary>
        /// The USBL phase data validity - TRUE = VALID - FALSE = INVALID
        /// </summary>
        bool USBLPhaseDataValid { get; set; }

        /// <summary>
        /// The USBL phase data existence boolean
        /// </summary>
        bool USBLPhaseDataExists { get; }

        /// <summary>
        /// The USBL QBSum Multi Fix phase data existence boolean
        /// </summary>
        bool USBLQBSumMultiFixDataExists { get; }

        /// <summary>
        /// The USBL Kx Multi Fix phase data existence boolean
        /// </summary>
        bool USBLKxMultiFixDataExists { get; }

        /// <summary>
        /// The USBL Ky Multi Fix phase data existence boolean
        /// </summary>
        bool USBLKyMultiFixDataExists { get; }
    }

}

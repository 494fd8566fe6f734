/*
 * Holds the raw readings behind one direction fix, one for each receiving element and sample, plus
 * a quality sum and Kx and Ky figures for each sample. Phase values sit in an int array indexed
 * [quad, element, sample], whose first dimension is fixed at 2. The three double arrays are sized
 * by the sample count. The element and sample counts are plain fields that take effect only when
 * an array is allocated, so CreatePhaseData(int, int) is the way to change shape. Each data set
 * has an existence flag that its setter raises. SetPhaseData and SetQBSumData allocate lazily
 * through CreatePhaseData when their array is null.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using System.Text;
using System.Collections.Generic;

namespace Ixmebex.Observations
{
    /// <summary>
    /// A USBL phase data observation contains:
    /// - The instrument time of the observation
    /// - Number of elements
    /// - Number of samples
    /// - Validity
    /// - USBL phase data as an array of phase values
    /// - QB sum array
    /// - USBL multi-fix data
    /// </summary>
    [System.Serializable]
    public class USBLPhaseDataObs : DataItem, IUSBLPhaseDataObs
    {
        /// <summary>
        /// Dimension 0 has two slots, which ToString prints as the real and imaginary parts of each
        /// reading; dimensions 1 and 2 are element and sample.
        /// </summary>
        private int[,,] m_PhaseDataArray;
        private double[] m_KxMultiFixData;
        private double[] m_KyMultiFixData;
        private double[] m_QBSumArray;
        /// <summary>
        /// Counts used to size the arrays; changing them alone does not resize arrays already
        /// allocated.
        /// </summary>
        private int m_Elements;
        private int m_Samples;
        private bool m_Valid;
        /// <summary>
        /// Existence flags say whether each data set has been supplied, and they are independent of
        /// m_Valid.
        /// </summary>
        private bool m_PhaseDataExists;
        private bool m_QBSumMultiFixDataExists;
        private bool m_KxMultiFixDataExists;
        private bool m_KyMultiFixDataExists;

        /// <summary>
        /// Default constructor which initialises all the arrays and sets the default number of elements and samples to 5 and 8 respectively
        /// </summary>
        public USBLPhaseDataObs()
            : base(new USBLVectorObsUID())
        {
            // The defaults give a 2 x 5 x 8 phase array, which is 80 ints, and per-sample arrays
            // of 8 entries.
            this.PhaseDataElementsNum = 5;
            this.PhaseDataSamplesNum = 8;
            m_PhaseDataArray = new int[2, this.PhaseDataElementsNum, this.PhaseDataSamplesNum];
            m_QBSumArray = new double[this.PhaseDataSamplesNum];
            m_KxMultiFixData = new double[this.PhaseDataSamplesNum];
            m_KyMultiFixData = new double[this.PhaseDataSamplesNum];
            // Here phase data and quality sums start marked absent while Kx and Ky start marked
            // present, and the outer range observation relies on the absent phase flag to choose
            // its short text form.
            m_Valid = false;
            m_PhaseDataExists = false;
            m_QBSumMultiFixDataExists = false;
            m_KxMultiFixDataExists = true;
            m_KyMultiFixDataExists = true;
        }

        /// <summary>
        /// Constructor that takes a USBLVectorObsUID (serial no, channel and instrument time) along with the instrument time of the observation plus the number of elements and samples
        /// </summary>
        /// <param name="ObsUID">USBLVectorObsUID for this observation</param>
        /// <param name="SrcUID">BaseUID(SerialNo+Channel) that originated this observation</param>
        /// <param name="ParentUID">The Unique Identifier for the Reference Frame from which this observation
        ///                         was derived</param>
        /// <param name="AssocUID">The Unique Identifier for the Association to which this observation belongs</param>
        /// <param name="timestamp">The instrument internal time to the nearest 10us</param>
        /// <param name="NumberOfElements">Number of elements in the transceiver</param>
        /// <param name="NumberOfSamples">Number of samples for each transponder reply</param>
        /// <param name="bValid">if true the observation is valid</param>

        public USBLPhaseDataObs(USBLVectorObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, 
                                InstrumentTime timestamp, int NumberOfElements, int NumberOfSamples, bool bValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Arrays follow the given counts: 4 elements and 16 samples give a 2 x 4 x 16 phase
            // array and per-sample arrays of 16 entries. A negative count throws OverflowException
            // from the allocation.
            this.PhaseDataElementsNum = NumberOfElements;
            this.PhaseDataSamplesNum = NumberOfSamples;
            m_PhaseDataArray = new int[2, NumberOfElements, NumberOfSamples];
            m_QBSumArray = new double[NumberOfSamples];
            m_KxMultiFixData = new double[NumberOfSamples];
            m_KyMultiFixData = new double[NumberOfSamples];
            // The object starts with the given validity, which can be changed afterwards through
            // USBLPhaseDataValid.
            m_Valid = bValid;
            // All existence flags start raised here, unlike in the default constructor.
            m_PhaseDataExists = true;
            m_QBSumMultiFixDataExists = true;
            m_KxMultiFixDataExists = true;
            m_KyMultiFixDataExists = true;
        }

        /// <summary>
        /// The Number of transceiver elements
        /// </summary>
        public virtual int PhaseDataElementsNum
        {
            get
            {
                return this.m_Elements;
            }
            set
            {
                this.m_Elements = value;
            }
        }

        /// <summary>
        /// The number of samples per element
        /// </summary>
        public virtual int PhaseDataSamplesNum
        {
            get
            {
                return this.m_Samples;
            }
            set
            {
                this.m_Samples = value;
            }
        }

        /// <summary>
        /// The phase data array
        /// </summary>
        public virtual int[, ,] PhaseData
        {
            get
            {
                // Returns the live array, so writes through it change this observation directly.
                return m_PhaseDataArray;
            }
            set
            {
                if (value != null)
                {
                    // A non-null array is cloned, so the caller can reuse its own array
                    // afterwards. Its shape is taken as given, and the element and sample counts
                    // are not updated from it, though ToString loops by those counts.
                    m_PhaseDataArray = (int[, ,])value.Clone();
                    m_PhaseDataExists = true;
                }
                else
                {
                    // Assigning null drops the array and marks phase data absent, and the next
                    // SetPhaseData rebuilds it from the counts.
                    m_PhaseDataArray = value;
                    m_PhaseDataExists = false;
                }
            }
        }

        /// <summary>
        /// Quartz lock sum array total (not included in the phase data propogated to the host)
        /// </summary>
        public virtual double[] QBSumMultiFixData
        {
            get
            {
                return m_QBSumArray;
            }
            set
            {
                // Copies into the existing array rather than replacing it: a longer source throws,
                // a shorter one leaves the tail entries unchanged, and a null source throws. The
                // Kx and Ky setters below follow the same rule.
                value.CopyTo(m_QBSumArray, 0);
                m_QBSumMultiFixDataExists = true;
            }
        }

        /// <summary>
        /// Multi fix KX component of each sample
        /// </summary>
        public virtual double[] KxMultiFixData
        {
            get
            {
                return m_KxMultiFixData;
            }
            set
            {
                value.CopyTo(m_KxMultiFixData, 0);
                m_KxMultiFixDataExists = true;
            }
        }

        /// <summary>
        /// Multi fix KY component of each sample
        /// </summary>
        public virtual double[] KyMultiFixData
        {
            get
            {
                return m_KyMultiFixData;
            }
            set
            {
                value.CopyTo(m_KyMultiFixData, 0);
                m_KyMultiFixDataExists = true;
            }
        }


        /// <summary>
        /// Indicates if there is any phase data in this object
        /// </summary>
        public virtual bool USBLPhaseDataExists
        {
            get
            {
                return m_PhaseDataExists;
            }
        }

        /// <summary>
        /// Indicates if there is any quartz lock sum data in the object
        /// </summary>
        public virtual bool USBLQBSumMultiFixDataExists
        {
            get
            {
                return m_QBSumMultiFixDataExists;
            }
        }

        /// <summary>
        /// Indicates if there is any multi-fix KX data in the phase data object
        /// </summary>
        public virtual bool USBLKxMultiFixDataExists
        {
            get
            {
                return m_KxMultiFixDataExists;
            }
        }

        /// <summary>
        /// Indicates if there is any multi-fix KY data in the phase data object
        /// </summary>
        public virtual bool USBLKyMultiFixDataExists
        {
            get
            {
                return m_KyMultiFixDataExists;
            }
        }

        /// <summary>
        /// Flag to indicated whether or not the phase data is valid
        /// </summary>
        public virtual bool USBLPhaseDataValid
        {
            get
            {
                return m_Valid;
            }
            set
            {
                m_Valid = value;
            }
        }

        /// <summary>
        /// Create phase data using the default number of rows (transceiver elements) and columns
        /// </summary>
        /// <returns>true if the phase data was created</returns>
        public virtual bool CreatePhaseData()
        {
            // Reports failure through the return value rather than by throwing.
            bool bReturn = false;

            try
            {
                // Rebuilds the phase, quality-sum, Kx and Ky arrays from the current counts,
                // discarding their contents. No existence flag changes.
                m_PhaseDataArray = new int[2, this.PhaseDataElementsNum, this.PhaseDataSamplesNum];
                m_QBSumArray = new double[this.PhaseDataSamplesNum];
                m_KxMultiFixData = new double[this.PhaseDataSamplesNum];
                m_KyMultiFixData = new double[this.PhaseDataSamplesNum];
                bReturn = true;
            }
            catch (Exception ex)
            {
                // An exception, such as OverflowException from a negative count, is logged instead
                // of rethrown, and the method returns false.
                WindowsEvent.Log(ex);
            }
            return bReturn;
        }

        /// <summary>
        /// Create phase data using a specified number of rows (transceiver elements) and columns
        /// </summary>
        /// <param name="TcvrElements">Tranceiver elements</param>
        /// <param name="Samples">Number of samples</param>
        public virtual bool CreatePhaseData(int TcvrElements, int Samples)
        {
            // The counts are stored before allocation, so they keep the new values even if the
            // allocation then fails.
            this.PhaseDataElementsNum = TcvrElements;
            this.PhaseDataSamplesNum = Samples;
            return CreatePhaseData();
        }

        /// <summary>
        /// Sets a particular phase data value
        /// </summary>
        /// <param name="quadtype">The type of data - Quad1 or Quad2</param>
        /// <param name="TcvrElement">One of the transceiver elements</param>
        /// <param name="Sample">Sample number between 0 and 7</param>
        /// <param name="PhaseValue">Phase data value</param>
        public virtual void SetPhaseData(QuadType quadtype, int TcvrElement, int Sample, int PhaseValue)
        {
            // Lazy allocation covers a null array, for example after PhaseData was set to null.
            if (m_PhaseDataArray == null)
                {
                    CreatePhaseData();
                }
            // The quad type is cast to int for the first index, so it must map to 0 or 1; indexes
            // outside the shape throw IndexOutOfRangeException. On a default 2 x 5 x 8 array,
            // element 4 and sample 7 is the last cell.
            m_PhaseDataArray[(int)quadtype, TcvrElement, Sample] = PhaseValue;
        }

        /// <summary>
        /// Get a particular phase data value
        /// </summary>
        /// <param name="quadtype">The type of data - Quad1 or Quad2</param>
        /// <param name="TcvrElement">One of the transceiver elements</param>
        /// <param name="Sample">Sample number between 0 and 7</param>
        ///  <returns>The phase data value</returns>
        public virtual int GetPhaseData(QuadType quadtype, int TcvrElement, int Sample)
        {
            // There is no lazy allocation here, so reading from a null phase array throws.
            return m_PhaseDataArray[(int)quadtype, TcvrElement, Sample];
        }

        /// <summary>
        /// Sets the Quartz Lock sum data
        /// </summary>
        /// <param name="Sample">Sample number between 0 and 7</param>
        /// <param name="QBSumValue">Quartz lock sum double value</param>
        public virtual void SetQBSumData(int Sample, double QBSumValue)
        {
            if (m_QBSumArray == null)
                {
                    // Allocating here also rebuilds the phase array from the counts, which
                    // discards any phase values already set.
                    CreatePhaseData();
                }
            m_QBSumArray[Sample] = QBSumValue;
        }

        /// <summary>
        /// Get the Quartz Lock sum for a particular sample
        /// </summary>
        /// <param name="Sample">The sample number</param>
        /// <returns>QBSum value</returns>
        public virtual double GetQBSumData(int Sample)
        {
            return m_QBSumArray[Sample];
        }


        /// <summary>
        /// Convert to a string containing the internal time as hex/dec time and seconds
        /// </summary>
        /// <param name="commonTime">Instrument time and Common time</param>
        /// <returns> The instrument time and the Common time</returns>
        public override string ToString(CommonTime commonTime)
        {
            StringBuilder strbuffer = new StringBuilder();
            StringBuilder arrayString = new StringBuilder();

            // With a null phase array only the base text is printed, followed by an empty phase
            // section.
            if (m_PhaseDataArray != null)
            {
                string strHeader = "Element\t";
                // Counter for the element header labels, advanced once for each element.
                byte byElement = 0x41;

                for (int i = 0; i < this.PhaseDataElementsNum; i++)
                {
                    strHeader += Convert.ToString((char)byElement) + "(Real,Imag)\t";
                    byElement += 0x1;
                }
                arrayString.AppendFormat("{0}\n", strHeader);

                // Rows are samples and columns are elements, so a default object prints a header
                // plus 8 rows, each with 5 tab-separated "quad0,quad1" cells. The loop bounds come
                // from the counts, so the counts must not exceed the array shape.
                for (int i = 0; i < this.PhaseDataSamplesNum; i++)
                {
                    string strDataPrint = "";
                    for (int j = 0; j < this.PhaseDataElementsNum; j++)
                    {
                        strDataPrint += (m_PhaseDataArray[0, j, i].ToString() + "," + m_PhaseDataArray[1, j, i].ToString() + "\t");
                        byElement += 0x1;
                    }
                    arrayString.AppendFormat("{0}\n", strDataPrint);
                }
            }
            strbuffer.AppendFormat("USBLPhaseDataObs (DataItem = ({0})\nPhase Data\n{1})", base.ToString(commonTime), arrayString.ToString());

            return (strbuffer.ToString());
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string strString = "";

            // Any type other than "csvheader" or "csv" falls back to the readable form; the two
            // CSV branches return fixed text that carries no field values.
            if ("csvheader" == type)
            {
                strString = string.Format("USBLPhaseDataObs ToString(\"csvheader\") TBD");
            }
            else if ("csv" == type)
            {
                strString = string.Format("USBLPhaseDataObs ToString(\"csv\") TBD"); 
            }
            else
            {
                strString = ToString(commonTime);
            }

            return strString;
        }
    }
}

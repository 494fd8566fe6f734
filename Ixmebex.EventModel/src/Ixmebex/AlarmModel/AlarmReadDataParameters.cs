/*
 * Carries the settings a client gives when asking for queued alarm data: the thread UID, the
 * retrieval method, a buffer size and the delegate that receives the data. The constructor sets
 * all four through their properties. Each property only reads or writes its backing field, with no
 * checks, so a null handler or a zero or negative size is stored unchanged.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;
using System;

namespace Ixmebex.AlarmModel
{
    /// <summary>
    /// This data transfer object class is used to specify the retrieval parameters for requesting queued alarm data
    /// </summary>
    [Serializable]
    public class AlarmReadDataParameters
    {
        #region Public Methods and Constructors

        /// <summary>
        /// Constructor for the data transfer object class
        /// </summary>
        public AlarmReadDataParameters(DataObjectUID threadUID, eDataRetrievalMethod retrievalMethod, int bufferSize, BaseSuperDelegate del)
        {
            // Assigning through the properties means any logic later added to a setter also runs
            // at construction.
            ThreadUID = threadUID;
            RetrievalMethod = retrievalMethod;
            BufferSize = bufferSize;
            DataHandler = del;
        }
        #endregion

        private DataObjectUID m_ThreadUID;
        private eDataRetrievalMethod m_RetrievalMethod;
        /// <summary>
        /// The initializer runs before the constructor body, which then replaces 50 with the
        /// bufferSize argument.
        /// </summary>
        private int m_BufferSize=50;
        private BaseSuperDelegate m_DataHandler;

        #region Public Properties
        //Class properties with default value declarations

        public DataObjectUID ThreadUID
        {
            get { return m_ThreadUID; }
            set { m_ThreadUID = value; }
        }
        public eDataRetrievalMethod RetrievalMethod
        {
            get { return m_RetrievalMethod; }
            set { m_RetrievalMethod = value; }
        }
        public int BufferSize
        {
            get { return m_BufferSize; }
            set { m_BufferSize = value; }
        }
        public BaseSuperDelegate DataHandler
        {
            get { return m_DataHandler; }
            set { m_DataHandler = value; }
        }
        #endregion
    }
}

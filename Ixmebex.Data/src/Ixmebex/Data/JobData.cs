/*
 * Holds one job's XML setup text as a loggable record and prints it in three ways. The
 * constructors pass the identifier and time to DataItem and store the XML. The ToString overload
 * that takes a shortcode is the logging entry point: "csvheader" and "csv" give a header and a row
 * whose columns line up, and any other code falls back to the readable form.
 */
using System;
using Ixmebex.NLogger.Repository;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.Data
{
    /// <summary>
    /// Job 
    /// This is a JobData implementation of the ILoggableData interface.
    /// </summary>
    [Serializable()]
    public class JobData : DataItem, IJobData
    {
        #region Property Members
        /// <summary>
        /// Backing field for JobXML; the string is kept exactly as passed, with no parsing or
        /// checks.
        /// </summary>
        private string m_JobXML;
        #endregion Property Members

        /// <summary>
        /// Job Contructor
        /// </summary>
        /// <param name="ObsUID"></param>
        /// <param name="timestamp"></param>
        /// <param name="jobstr"></param>
        public JobData(DataObjectUID ObsUID, InstrumentTime timestamp, string jobstr) : base(ObsUID, null, null, null, timestamp)
        {
            // Only the observation identifier and time reach the base; source, parent and
            // association go to it as null.
            JobXML = jobstr;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public JobData() : base()
        {
            // Starts as an empty string rather than null.
            JobXML = string.Empty;
        }

        /// <summary>
        /// ToString() method used to print out this JobData object.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            string r = "";
            try
            {
                r = string.Format("JobData (xmlstr={0}) DataItem=({1})", JobXML, base.ToString(commonTime));
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the method returns the empty string
                // set before the try.
                WindowsEvent.Log(e, "[LgData]:[Job] Unexpected exception thrown in Job Data ToString override (1).", 57013);

            }
            return r;
        }

        /// <summary>
        /// Dump the data in a string format using the needed shortcode.  
        /// csv is a single line; valscsv is valid, val, sd, nme; valsxml is xml chars; header means printing the header for that shortcode
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override string ToString(string type, CommonTime commonTime)
        {
            string r = "";
            try
            {
                if (type == "csvheader") 
                {
                    // Column order is the record label, the base header columns, then JobXML,
                    // which matches the row built for "csv".
                    r = string.Format("JobData,{0},JobXML", base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // The XML goes into the row as one quoted field, with inner quotes doubled.
                    r = string.Format("JobData,{0},\"{1}\"", base.ToString("csv", commonTime),
                        (JobXML ?? string.Empty).Replace("\"", "\"\""));
                }
                else
                {
                    // Every other code, including "valscsv" and "valsxml", ends up here and gets
                    // the readable form.
                    r = ToString(commonTime);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[Job] Unexpected exception thrown in Job Data ToString override (2).", 57014);
            }
            return r;
        }

        #region Property Methods
        /// <summary>
        /// xml string representing this job
        /// </summary>
        public virtual string JobXML
        {
            get { return m_JobXML; }
            set { m_JobXML = value; }
        }
        #endregion Property Methods

    }
}

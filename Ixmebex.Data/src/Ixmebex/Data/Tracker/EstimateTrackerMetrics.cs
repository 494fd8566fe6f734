/*
 * Records, for one estimate from a tracking filter, the estimate's type and identifier, the
 * filter's identifier, and four numbers: weight, predicted value, MDE and WTest. Each constructor
 * gives the base item a source, parent frame, association and time and stores the metrics. When
 * MDE and WTest are not supplied they are set to NaN, so the log shows them as missing rather than
 * as zero. The parameterless constructor sets only a new observation identifier and leaves every
 * metric at its type default, 0.0 or null. The shortcode ToString gives a CSV header or row, with
 * identifiers as Base64 text, or the readable form.
 */
using System;

using Ixmebex.NLogger.Repository;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.Data.Tracker
{
    /// <summary>
    /// EstimateTrackerMetrics
    /// This an EstimateTrackerMetrics implementation of the ILoggableData interface.
    /// </summary>
    [Serializable()]
    public class EstimateTrackerMetrics : DataItem, IEstimateTrackerMetrics
    {
        #region Property Members
        /// <summary>
        /// Kind of estimate the metrics belong to, printed as the enum member name.
        /// </summary>
        private DataItemType m_EstimateType;
        /// <summary>
        /// Identifier of the estimate itself, separate from the observation identifier that the
        /// base item receives.
        /// </summary>
        private DataObjectUID m_EstimateUID;
        private double m_Weight;
        private double m_Predicted;
        /// <summary>
        /// MDE and WTest hold NaN when the record was built without them.
        /// </summary>
        private double m_MDE;
        private double m_WTest;
        #endregion Property Members

        /// <summary>
        /// Another constructor
        /// </summary>
        public EstimateTrackerMetrics() : base(new ObservationUID())
        {
        }

        /// <summary>
        /// EstimateTrackerMetrics constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="estimateUID"></param>
        /// <param name="weight"></param>
        /// <param name="predicted"></param>
        /// <param name="mde"></param>
        /// <param name="wtest"></param>
        public EstimateTrackerMetrics(BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            DataItemType datatype, DataObjectUID estimateUID, DataObjectUID filterUID, double weight, double predicted, double mde, double wtest)
            : base(new ObservationUID(), SrcUID, ParentUID, AssocUID, timestamp)
        {
            // FilterUID is not declared in this class; it is inherited through DataItem and set
            // here like the other fields.
            EstimateType = datatype;
            EstimateUID = estimateUID;
            FilterUID = filterUID;
            Weight = weight;
            Predicted = predicted;
            MDE = mde;
            WTest = wtest;
        }

        /// <summary>
        /// EstimateTrackerMetrics constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="estimateUID"></param>
        /// <param name="weight"></param>
        /// <param name="predicted"></param>
        public EstimateTrackerMetrics(BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            DataItemType datatype, DataObjectUID estimateUID, DataObjectUID filterUID, double weight, double predicted)
            : base(new ObservationUID(), SrcUID, ParentUID, AssocUID, timestamp)
        {
            EstimateType = datatype;
            EstimateUID = estimateUID;
            FilterUID = filterUID;
            Weight = weight;
            Predicted = predicted;
            // NaN marks these two as not supplied, so both printed forms show the NaN symbol in
            // their place.
            MDE = double.NaN;
            WTest = double.NaN;
        }

        /// <summary>
        /// EstimateTrackerMetrics constructor
        /// </summary>
        /// <param name="ObsUID"></param>
        /// <param name="SrcUID"></param>
        /// <param name="ParentUID"></param>
        /// <param name="AssocUID"></param>
        /// <param name="timestamp"></param>
        /// <param name="estimateUID"></param>
        /// <param name="weight"></param>
        /// <param name="predicted"></param>
        /// <param name="mde"></param>
        /// <param name="wtest"></param>
        public EstimateTrackerMetrics(ObservationUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, 
            InstrumentTime timestamp, DataItemType datatype, DataObjectUID estimateUID, DataObjectUID filterUID, 
            double weight, double predicted, double mde, double wtest)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Same as the full form above, but the caller supplies the observation identifier
            // instead of a new one being made.
            EstimateType = datatype;
            EstimateUID = estimateUID;
            FilterUID = filterUID;
            Weight = weight;
            Predicted = predicted;
            MDE = mde;
            WTest = wtest;
        }

        /// <summary>
        /// ToString() method used to print out this EstimateTrackerMetrics object.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            string r = "";
            try
            {
                // In the readable form the UIDs print through their own ToString, unlike the csv
                // row, which uses Base64 values.
                r = String.Format("EstimateTrackerMetrics (EstType={0},EstUID={1},FilterUID={2},Weight={3},Predicted={4}," +
                    "MDE={5},WTest={6}) DataItem=({7})",
                    EstimateType, EstimateUID, FilterUID, Weight, Predicted, MDE, WTest, base.ToString(commonTime));
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[EstTkr] Unexpected exception thrown in Estimate Tracker Metrics ToString override (1).", 57010);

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
                    // Seven metric columns follow the base ones, in the order the csv row writes
                    // them.
                    r = String.Format("EstimateTrackerMetrics,{0},EstimateType,EstimateUID,FilterUID,Weight,Predicted,MDE,WTest",
                        base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // EstimateUID and FilterUID are written as Base64 strings, and the numbers use
                    // the current culture's format.
                    r = String.Format("EstimateTrackerMetrics,{0},{1},{2},{3},{4},{5},{6},{7}",
                        base.ToString("csv", commonTime), EstimateType, EstimateUID.ValueAsBase64String(), FilterUID.ValueAsBase64String(),
                        Weight, Predicted, MDE, WTest);
                }
                else
                {
                    // Any other code gives the readable text.
                    r = ToString(commonTime);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[EstTkr] Unexpected exception thrown in Estimate Tracker Metrics ToString override (2).", 57011);

            }
            return r;
        }

        #region Property Methods
        public virtual DataItemType EstimateType
        {
            get { return m_EstimateType; }
            set { m_EstimateType = value; }
        }

        public virtual DataObjectUID EstimateUID
        {
            get { return m_EstimateUID; }
            set { m_EstimateUID = value; }
        }

        public virtual double Weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }

        public virtual double Predicted
        {
            get { return m_Predicted; }
            set { m_Predicted = value; }
        }

        /// <summary>
        /// NaN after the nine-argument constructor, 0.0 after the parameterless one.
        /// </summary>
        public virtual double MDE
        {
            get { return m_MDE; }
            set { m_MDE = value; }
        }

        public virtual double WTest
        {
            get { return m_WTest; }
            set { m_WTest = value; }
        }
        #endregion Property Methods
    }
}

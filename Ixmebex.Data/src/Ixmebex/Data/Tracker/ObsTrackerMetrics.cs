/*
 * Records how one observation fared in a tracking filter: its type, its identifier, the filter's
 * identifier, the measurement error, the residual and the innovation. Three constructors pass
 * source, parent, association and time to DataItem, with either a new observation identifier for
 * the record or one the caller gives. The shortest of them sets Innovation to NaN. The default
 * constructor sets the type to Trakker, both identifiers to null and all three numbers to 0.0.
 * Printing follows the shortcode scheme of the other records, and CSV rows write identifiers as
 * Base64.
 */
using System;

using Ixmebex.NLogger.Repository;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.Data.Tracker
{
    /// <summary>
    /// ObsTrackerMetrics
    /// This an ObsTrackerMetrics implementation of the ILoggableData interface.
    /// </summary>
    [Serializable()]
    public class ObsTrackerMetrics : DataItem, IObsTrackerMetrics
    {
        #region Property Methods
        public virtual DataItemType ObservationType
        {
            get { return m_ObservationType; }
            set { m_ObservationType = value; }
        }

        /// <summary>
        /// Identifier of the observation being measured, which differs from the record's own
        /// observation identifier given to the base.
        /// </summary>
        public virtual DataObjectUID ObservationUID
        {
            get { return m_ObservationUID; }
            set { m_ObservationUID = value; }
        }

        public virtual double MeasurementError
        {
            get { return m_MeasurementError; }
            set { m_MeasurementError = value; }
        }

        public virtual double Residual
        {
            get { return m_Residual; }
            set { m_Residual = value; }
        }

        /// <summary>
        /// NaN when the record came from the constructor that takes no innovation argument.
        /// </summary>
        public virtual double Innovation
        {
            get { return m_Innovation; }
            set { m_Innovation = value; }
        }
        #endregion Property Methods

        #region Property Members
        /// <summary>
        /// Backing fields; every constructor except the inherited-default path sets all of them
        /// explicitly.
        /// </summary>
        private DataItemType m_ObservationType;
        private DataObjectUID m_ObservationUID;
        private double m_MeasurementError;
        private double m_Residual;
        private double m_Innovation;
        #endregion Property Members

        /// <summary>
        /// ObsTrackerMetrics constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="obsUID"></param>
        /// <param name="measurementerror"></param>
        /// <param name="residual"></param>
        public ObsTrackerMetrics(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            DataItemType datatype, DataObjectUID obsUID, DataObjectUID filterUID, double measurementerror, double residual)
            : base(new ObservationUID(), SrcUID, ParentUID, AssocUID, timestamp)
        {
            // datatype goes to ObservationType and obsUID to ObservationUID; FilterUID is the
            // member inherited through DataItem.
            ObservationType = datatype;
            ObservationUID = obsUID;
            FilterUID = filterUID; 
            MeasurementError = measurementerror;
            Residual = residual;
            // No innovation was given, so NaN marks it as missing in the printed output.
            Innovation = double.NaN;
        }

        /// <summary>
        /// ObsTrackerMetrics constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="obsUID"></param>
        /// <param name="measurementerror"></param>
        /// <param name="residual"></param>
        public ObsTrackerMetrics(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, 
            DataItemType datatype, DataObjectUID obsUID, DataObjectUID filterUID, double measurementerror, double residual, double innovation)
            : base(new ObservationUID(), SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Same as above, except the innovation is stored instead of NaN.
            ObservationType = datatype;
            ObservationUID = obsUID;
            FilterUID = filterUID; 
            MeasurementError = measurementerror;
            Residual = residual;
            Innovation = innovation;
        }

        /// <summary>
        /// ObsTrackerMetrics constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="obsUID"></param>
        /// <param name="measurementerror"></param>
        /// <param name="residual"></param>
        /// <param name="innovation"></param>
        public ObsTrackerMetrics(ObservationUID ObsUID, PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, 
            InstrumentTime timestamp, DataItemType datatype, DataObjectUID obsUID, DataObjectUID filterUID, 
            double measurementerror, double residual, double innovation)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Full form: the caller's ObsUID names this record in the base, while obsUID names the
            // observation it describes.
            ObservationType = datatype;
            ObservationUID = obsUID;
            FilterUID = filterUID; 
            MeasurementError = measurementerror;
            Residual = residual;
            Innovation = innovation;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ObsTrackerMetrics()
            : base()
        {
            // Placeholder values: Trakker type, null identifiers and 0.0 numbers, with Innovation
            // 0.0 rather than NaN.
            ObservationType = DataItemType.UnknownDataItemType;
            ObservationUID = null;
            FilterUID = null;
            MeasurementError = 0.0;
            Residual = 0.0;
            Innovation = 0.0;
        }

        /// <summary>
        /// ToString() method used to print out this ObsTrackerMetrics object.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            string r = "";
            try
            {
                // Readable form. Identifiers use their own ToString, and a null argument prints as
                // empty text under string.Format.
                r = String.Format("ObsTrackerMetrics (ObsType={0},ObsUID={1},FilterUID={2},MeasurementError={3}," +
                    "Residual={4},Innovation={5}) DataItem=({6})",
                    ObservationType, ObservationUID, FilterUID, MeasurementError,
                    Residual, Innovation, base.ToString(commonTime));
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[OTM] Unexpected exception thrown in Obs Tracker Metrics ToString override (1).", 57019);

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
                    // The header columns match the csv row order below: type, the two identifiers,
                    // then the three numbers.
                    r = String.Format("ObsTrackerMetrics,{0},ObsType,ObsUID,FilterUID,MeasurementError,Residual,Innovation",
                        base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // Both identifiers are written through ValueAsBase64String. Any exception
                    // raised while building the row is logged, and the method returns "".
                    r = String.Format("ObsTrackerMetrics,{0},{1},{2},{3},{4},{5},{6}",
                        base.ToString("csv", commonTime), ObservationType, ObservationUID.ValueAsBase64String(),
                        FilterUID.ValueAsBase64String(),
                        MeasurementError, Residual, Innovation);
                }
                else
                {
                    // Any other shortcode gives the readable form.
                    r = ToString(commonTime);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[OTM] Unexpected exception thrown in Obs Tracker Metrics ToString override (2).", 57020);

            }
            return r;
        }

    }
}

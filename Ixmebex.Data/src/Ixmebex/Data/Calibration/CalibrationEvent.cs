/*
 * CalibrationEvent is a serializable DataItem that records a calibration type plus an optional
 * free-text Info. A caller can construct it empty for configuration-driven creation, with a fresh
 * ObservationUID, or with a given DataObjectUID. The typed ToString recognises csvheader, csv and
 * log. Only the log form carries Info and ends in a newline, and every other type gives the
 * readable text. Formatting errors are logged to the Windows event log and produce an empty
 * string.
 */
using System;
using System.Linq;

using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Data.Calibration
{
    /// <summary>
    /// DataItem class that holds Calibration events for bathcheck and other processes that need to log a calibration event.
    /// </summary>
    [Serializable]
    public class CalibrationEvent : DataItem, ICalibrationEvent
    {
        #region Constructors

        /// <summary>
        /// Zero argument constructor - allows for some basic instantiation via configuration file.
        /// </summary>
        public CalibrationEvent()
            : base(null, null, null, null, InstrumentTime.MinValue)
        {
            // All base UIDs are null and the timestamp is InstrumentTime.MinValue. Info is never
            // assigned here, so it stays null until set.
            CalibrationType = eCalibrationType.CalibrationUnknown;
        }

        /// <summary>
        /// Constructor with all arguments as would happen with a new UID for the Data Item
        /// </summary>
        /// <param name="aSourceUID">UID of the Data item source</param>
        /// <param name="aAssocUID">UID of the Reference frame that the DataItem is usable within</param>
        /// <param name="TimeStamp">Timestamp of the Data item event</param>
        /// <param name="aCalibrationType">Calibration type</param>
        public CalibrationEvent(BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID,
                                        InstrumentTime TimeStamp, eCalibrationType aCalibrationType, string sInfo="")
            : base(new ObservationUID(), aSourceUID, aOriginatorUID, aAssocUID, TimeStamp)
        {
            // sInfo defaults to an empty string, which the log output treats the same as having no
            // info.
            CalibrationType = aCalibrationType;
            Info = sInfo;
        }

        /// <summary>
        /// Constructor with all arguments as would happen if we cloned from an existing Data Item
        /// </summary>
        /// <param name="CalibrationEventUID">UID of the Data item</param>
        /// <param name="aSourceUID">UID of the Data item source</param>
        /// <param name="aAssocUID">UID of the Reference frame that the DataItem is usable within</param>
        /// <param name="TimeStamp">Timestamp of the Data item event</param>
        /// <param name="aCalibrationType">Calibration type</param>
        public CalibrationEvent(DataObjectUID CalibrationEventUID, BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID,
                                     InstrumentTime TimeStamp, eCalibrationType aCalibrationType, string sInfo = "")
            : base(CalibrationEventUID, aSourceUID, aOriginatorUID, aAssocUID, TimeStamp)
        {
            // The given DataObjectUID goes straight to the base instead of a new ObservationUID
            // being created.
            CalibrationType = aCalibrationType;
            Info = sInfo;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// ToString() override.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Stays empty if formatting throws, so a failure returns an empty string after
            // logging.
            string Event = string.Empty;

            try
            {
                // This builds the DataItem part itself from ObsUID, AssocUID, SourceUID and
                // TimeStamp rather than calling base.ToString(commonTime). It leaves out Info, and
                // the enum prints as its member name.
                Event = string.Format("CalibrationEvent (Type={0}) DataItem(UID={1}, AssocUID={2}, SrcUID={3}, Time={4})", CalibrationType, ObsUID, AssocUID, SourceUID, TimeStamp);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LgData]:[CE] Unexpected exception thrown in Calibration Events ToString override.",
                    WindowsEvent.KaliHardware.DataLog.ExceptionThrowInCalibrationEventToString);
            }

            return Event;
        }

        /// <summary>
        /// ToString() override
        /// </summary>
        public override string ToString(string type, CommonTime commonTime)
        {
            string Data = "";

            try
            {
                // Case-sensitive keys; any unrecognised or null type falls through to the readable
                // form.
                if (type == "csvheader")
                {
                    Data = string.Format("CalibrationEvent,{0},Type", base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // One column follows the base columns, matching the header's Type column; Info
                    // is not written in this format.
                    Data = string.Format("CalibrationEvent,{0},{1}", base.ToString("csv", commonTime), CalibrationType);
                }
                else if (type == "log")
                {
                    // Base log text comes first, then the type, then Info only if it is non-empty.
                    // For example, base "X", type CalibrationUnknown and Info null give
                    // "X,CalibrationUnknown\n", while Info "ok" gives "X,CalibrationUnknown,ok\n".
                    Data = string.Format("{0},{1}", base.ToString("log", commonTime), CalibrationType);
                    if (!string.IsNullOrEmpty(Info))
                    {
                        Data += "," + Info;
                    }
                    // Only the log form ends with a newline; the csv and header strings do not.
                    Data += "\n";
                }
                else
                    Data = ToString(commonTime);
            }
            catch (Exception ex)
            {
                // The "(2)" in the message and the separate event ID tell this failure apart from
                // one in the readable-form overload.
                WindowsEvent.Log(ex, "[LgData]:[CE] Unexpected exception thrown in Calibration Events ToString override (2).",
                    WindowsEvent.KaliHardware.DataLog.ExceptionThrowInCalibrationEventToStringType);
            }

            return Data;
        }

        #endregion

        #region Accessors

        public eCalibrationType CalibrationType
        {
            get
            {
                return m_Type;
            }
            
            set
            {
                m_Type = value;
            }
        }

        /// <summary>
        /// Info has no validation; the log output treats null and empty alike as absent.
        /// </summary>
        public string Info
        {
            get
            {
                return m_sInfo;
            }
            set
            {
                m_sInfo = value;
            }
        }

        #endregion
        
        #region Private member variables

        /// <summary>
        /// These are the backing fields for CalibrationType and Info.
        /// </summary>
        private eCalibrationType m_Type;
        private string m_sInfo;

        #endregion
    }
}

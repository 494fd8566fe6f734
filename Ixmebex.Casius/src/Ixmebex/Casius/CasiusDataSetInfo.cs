/*
 * Keeps the catalogue attributes of one data set (type, vessel, units, series name, start and end
 * time, file name) as settable properties over private fields, marked Serializable. The
 * parameterless constructor fills in default type, vessel and units and leaves the rest at their
 * field initialisers, while the full constructor sets every property from its arguments.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.Casius
{
    /// <summary>
    /// Xml Serialisable class to store attributes of Casius data sets which can be stored in the Casius archive's Catalogue XML file
    /// </summary>
    [Serializable]
    class CasiusDataSetInfo
    {
        // CASIUS type attributes
        private string m_DataSetType;
        private string m_VesselName;
        private string m_Units;

        /// <summary>
        /// Has no initialiser or default, so it stays null until set, as does m_Filename.
        /// </summary>
        private string m_SeriesName;

        /// <summary>
        /// Both times start at CommonTime.MinValue, so an instance from the parameterless
        /// constructor reports that minimum as its start and end until they are assigned.
        /// </summary>
        private CommonTime m_StartTime = CommonTime.MinValue;
        private CommonTime m_EndTime = CommonTime.MinValue;

        private string m_Filename;

        /// <summary>
        /// Creates a dataset info with default attributes
        /// </summary>
        public CasiusDataSetInfo()
        {
            // Only these three attributes get defaults here; series name and file name remain
            // null.
            DataSetType = "V6";
            VesselName = "Vessel";
            Units = "units:Metres";
        }

        /// <summary>
        /// Creates a dataset info with given attributes
        /// </summary>
        public CasiusDataSetInfo(string type, string vessel, string units, string seriesname, CommonTime starttime, CommonTime endtime, string filename)
        {
            // Each argument is stored as given, with no null or order check, so null strings or an
            // end time earlier than the start time are kept unchanged.
            DataSetType = type;
            VesselName = vessel;
            Units = units;
            SeriesName = seriesname;
            StartTime = starttime;
            EndTime = endtime;
            FileName = filename;
        }

        /// <summary>
        /// Type attribute of the casius dataset
        /// </summary>
        public string DataSetType
        {
            // All the properties read and write their backing field directly, and no setter
            // validates or transforms its value.
            get { return m_DataSetType; }
            set { m_DataSetType = value; }
        }

        /// <summary>
        /// Vessel name attribute of the casius dataset
        /// </summary>
        public string VesselName
        {
            get { return m_VesselName; }
            set { m_VesselName = value; }
        }

        /// <summary>
        /// Units attribute of the casius dataset
        /// </summary>
        public string Units
        {
            get { return m_Units; }
            set { m_Units = value; }
        }

        /// <summary>
        /// Name of the series in the casius dataset
        /// </summary>
        public string SeriesName
        {
            get { return m_SeriesName; }
            set { m_SeriesName = value; }
        }

        /// <summary>
        /// Start time of the casius dataset
        /// </summary>
        public CommonTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        /// <summary>
        /// End time of the casius dataset
        /// </summary>
        public CommonTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }

        /// <summary>
        /// Filename that the casius dataset resides in
        /// </summary>
        public string FileName
        {
           // The property is spelled FileName while its backing field is m_Filename.
           get { return m_Filename; }
           set { m_Filename = value; } 
        }
    }
}

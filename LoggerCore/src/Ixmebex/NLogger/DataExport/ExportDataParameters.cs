/*
 * Holds the settings for one export run as a mutable, serializable set of fields with pass-through
 * properties, and no property checks or copies what it is given. The four-argument constructor
 * fills the thread UID, export type, file name and retrieval limits, and every other setting is
 * assigned afterwards through its property. Until assigned, the booleans are false, the reference
 * fields are null and the two strings are empty.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.NLogger.DataExport;

///<Summary>
///  Parameters for exporting the Data. This class is optional and helps with the readability of the code
///</Summary>
[Serializable]
public class ExportDataParameters
{
    private Ixmebex.UID.DataObjectUID    m_ThreadUID;
    /// <summary>
    /// Defaults to PlotCSV, so an instance from the parameterless constructor targets the plot
    /// format unless ExportType is set.
    /// </summary>
    private DataExportType                 m_ExportType     = DataExportType.PlotCSV;
    /// <summary>
    /// Starts as an empty string rather than null, so reading it before assignment never yields
    /// null.
    /// </summary>
    private string                         m_ExportFileName = string.Empty;
    private bool                           m_TimeOrdered;
    private bool                           m_IncludeHeader;
    /// <summary>
    /// Stores the caller's list reference itself, so later edits to that list are seen here, and it
    /// stays null until assigned.
    /// </summary>
    private List<DataItemType>             m_DataItemTypes;
    private IReadDataLimits                m_DataRetrievalLimits;
    /// <summary>
    /// Starts empty like the file name, and it holds the text for the vessel column that
    /// IPlotCSVDataExport describes.
    /// </summary>
    private string                         m_VesselName = string.Empty;
    private BaseSuperDelegate              m_StatusHandler;
    private BaseSuperDelegate              m_CompletionHandler;
    private IThreadStop                    m_ThreadStopObj;
    private IReferenceFrameManager         m_RFM;
    private IDeviceProvider                m_DP;
    private ITimeProvider                  m_TimeProvider;

    public ExportDataParameters() { }

    /// <summary>
    /// Assigns through the public setters, so the result matches setting the same four properties
    /// one by one; TimeOrdered and IncludeHeader remain false.
    /// </summary>
    public ExportDataParameters(UID.DataObjectUID threadUID, DataExportType exporttype, string exportfilename,
                                IReadDataLimits   FromToDataLimits)
    {
        ThreadUID           = threadUID;
        ExportType          = exporttype;
        ExportFileName      = exportfilename;
        DataRetrievalLimits = FromToDataLimits;
    }

    public Ixmebex.UID.DataObjectUID ThreadUID
    {
        set
        {
            m_ThreadUID = value;
        }
        get
        {
            return m_ThreadUID;
        }
    }

    public DataExportType ExportType
    {
        set
        {
            m_ExportType = value;
        }
        get
        {
            return m_ExportType;
        }
    }

    public string ExportFileName
    {
        set
        {
            m_ExportFileName = value;
        }
        get
        {
            return m_ExportFileName;
        }
    }

    /// <summary>
    /// Per IDataExport, the time-ordering flag only matters for file formats that support
    /// time-ordered data.
    /// </summary>
    public bool TimeOrdered
    {
        set
        {
            m_TimeOrdered = value;
        }
        get
        {
            return m_TimeOrdered;
        }
    }

    public bool IncludeHeader
    {
        set
        {
            m_IncludeHeader = value;
        }
        get
        {
            return m_IncludeHeader;
        }
    }

    public List<DataItemType> DataItemTypes
    {
        set
        {
            m_DataItemTypes = value;
        }
        get
        {
            return m_DataItemTypes;
        }
    }

    /// <summary>
    /// The from/to limits of the export span, held by reference and null after the parameterless
    /// constructor.
    /// </summary>
    public IReadDataLimits DataRetrievalLimits
    {
        set
        {
            m_DataRetrievalLimits = value;
        }
        get
        {
            return m_DataRetrievalLimits;
        }
    }

    public BaseSuperDelegate StatusHandler
    {
        set
        {
            m_StatusHandler = value;
        }
        get
        {
            return m_StatusHandler;
        }
    }

    public BaseSuperDelegate CompletionHandler
    {
        set
        {
            m_CompletionHandler = value;
        }
        get
        {
            return m_CompletionHandler;
        }
    }

    /// <summary>
    /// The stop object passed on to the export so a running export can be cancelled.
    /// </summary>
    public IThreadStop ThreadStopObj
    {
        set
        {
            m_ThreadStopObj = value;
        }
        get
        {
            return m_ThreadStopObj;
        }
    }

    public IReferenceFrameManager RFM
    {
        set
        {
            m_RFM = value;
        }
        get
        {
            return m_RFM;
        }
    }

    public IDeviceProvider DP
    {
        set
        {
            m_DP = value;
        }
        get
        {
            return m_DP;
        }
    }

    public string VesselName
    {
        set
        {
            m_VesselName = value;
        }
        get
        {
            return m_VesselName;
        }
    }

    public ITimeProvider TimeProvider
    {
        set
        {
            m_TimeProvider = value;
        }
        get
        {
            return m_TimeProvider;
        }
    }
}

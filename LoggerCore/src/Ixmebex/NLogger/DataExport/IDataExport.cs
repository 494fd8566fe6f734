using System.Threading;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;

namespace Ixmebex.NLogger.DataExport;

///<Summary>
///  This interface is for exporting Data
///</Summary>
public interface IDataExport
{
    ///<summary>
    ///  Start time that we wish to export the Data from
    ///</summary>
    CommonTime From { get; set; }

    ///<summary>
    ///  Stop time that we wish to export the Data
    ///</summary>
    CommonTime To { get; set; }

    ///<summary>
    ///  Full path of the file to export the Data to
    ///</summary>
    string FileName { get; set; }

    ///<summary>
    ///  This parameter is valid for file formats that support time ordered Data.
    ///
    ///  This must be set prior to calling IDataExport.ExportData()
    ///</summary>
    bool TimeOrderedData { get; set; }

    ///<summary>
    ///  This parameter is valid for file formats that support headers.
    ///
    ///  This must be set prior to calling IDataExport.ExportData()
    ///</summary>
    bool IncludeHeader { get; set; }

    ///<summary>
    ///  If you populated an event handle, then the event will signal when the Data Export thread has finished
    ///</summary>
    ManualResetEvent CompletionEvent { get; set; }

    ///<Summary>
    ///  The file format of the exported file
    ///</Summary>
    DataExportType ExportType { get; }

    ///<Summary>
    ///  Exports the data between the times set in CommonTime FromTime, CommonTime ToTime
    ///</Summary>
    bool ExportData(CommonTime FromTime, CommonTime ToTime, string sExportFileName,
                    BaseSuperDelegate StatusHandler, BaseSuperDelegate CompletionHandler,
                    IThreadStop       threadstop);

    ///<Summary>
    ///  Exports all the data contained within repository, based on From and To times or the repositories min max times.
    ///</Summary>
    bool ExportData(string sExportFileName, BaseSuperDelegate StatusHandler, BaseSuperDelegate CompletionHandler,
                    IThreadStop threadstop);

    ///<summary>
    ///  Time Provider
    ///</summary>
    Ixmebex.Time.ITimeProvider TimeProvider { get; set; }

    ///<summary>
    ///  Reference Frame Manager
    ///</summary>
    IReferenceFrameManager RFM { get; set; }
}

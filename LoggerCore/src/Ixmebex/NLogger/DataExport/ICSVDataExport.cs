using System.Collections.Generic;

namespace Ixmebex.NLogger.DataExport;

///<Summary>
///  This interface is for exporting Data into a CSV file
///</Summary>
public interface ICSVDataExport : IDataExport
{
    ///<summary>
    ///  List of Data items that we wish to export
    ///</summary>
    List<NLogger.Repository.DataItemType> DataItems { get; set; }
}

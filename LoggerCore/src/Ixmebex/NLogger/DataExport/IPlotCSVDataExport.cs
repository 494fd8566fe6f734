namespace Ixmebex.NLogger.DataExport;

///<summary>
///  This interface is for exporting Data into Plot CSV file
///</summary>
public interface IPlotCSVDataExport : IDataExport
{
    ///<summary>
    ///  This parameter sets the vessel name that will appear in the vessel column within the exported plot CSV file
    ///</summary>
    string VesselName { get; set; }

    ///<summary>
    ///  This parameter sets the ID value written to the ID column of the exported plot file
    ///</summary>
    int ID { get; set; }
}

/*
 * Names the two export file formats, with display text for each.
 */
using System.ComponentModel;

namespace Ixmebex.NLogger.DataExport;

///<Summary>
///  Type of exported file
///</Summary>
public enum DataExportType
{
    [Description("CSV")] CSV,
    [Description("Plot CSV")] PlotCSV
}

/*
 * An asynchronous export of logged data: ExportData starts one from its parameters and returns
 * its UID (null when it could not start), CancelExport stops it by that UID.
 */
using Ixmebex.UID;

namespace Ixmebex.NLogger
{
    public interface IExport
    {
        DataObjectUID ExportData(object exportparams);

        void CancelExport(DataObjectUID exportUID);
    }
}

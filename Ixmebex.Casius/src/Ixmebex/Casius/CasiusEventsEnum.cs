/*
 * Defines the numeric event code for an export timeout.
 */
using Ixmebex.Helpers;

namespace Ixmebex.Casius
{
    public enum CasiusEventsEnum
    {
        eCasiusExportTimeout = 50034
    }

}

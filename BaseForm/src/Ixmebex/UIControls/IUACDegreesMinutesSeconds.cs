/*
 * What the tables need from a latitude or longitude box, whichever of the decimal degrees,
 * degrees and minutes, or degrees, minutes and seconds forms it is shown in.
 */
using System.Windows;

namespace Ixmebex.UIControls
{
    public interface IUACDegreesMinutesSeconds
    {
        event RoutedEventHandler LostInnerFocus;

        bool UserModified { get; set; }

        bool HighlightOnUserModify { get; set; }

        double DecimalDegrees { get; set; }

        bool Validate();
    }
}

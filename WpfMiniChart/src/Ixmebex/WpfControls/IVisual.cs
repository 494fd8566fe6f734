/*
 * Members shared by chart item visuals: redraw, pixel and metre location, hover state, extent in
 * metres and UID.
 */
using System.Windows;


using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    public interface IVisual
    {
        void Update();

        Point LocationPixels { get; set; }
        Point LocationRelToGlobalOffsetMetres { get; set; }

        /// <summary>
        /// Lets a visual opt in to the hover drawing.
        /// </summary>
        bool IsMoveable { get; }
        bool Hover { get; set; }
        Rect ExtentMetres { get; }
        long UID { get; }
    }
}

/*
 * Stand-in for the plotting library's axis bounds event (Iocomp.Delegates): raised by an axis when
 * its pixel rectangle inside the plot changes, e.g. when the plot is resized.
 */
using System;
using System.Drawing;

namespace Iocomp.Delegates
{
    public class BoundsEventArgs : EventArgs
    {
        public BoundsEventArgs(Rectangle bounds)
        {
            Bounds = bounds;
        }

        public Rectangle Bounds { get; }
    }

    public delegate void BoundsChangeEventHandler(object sender, BoundsEventArgs e);
}

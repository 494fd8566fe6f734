/*
 * Declares the slider's response-curve choices, its change-notification delegate, and the internal
 * hit-location values for the track and thumb.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex.WpfControls
{
    public enum SliderResponse
    {
        Linear = 0,
        Log = 1,
        PowerX2 = 2,
        PowerX3 = 3,
    }
    public delegate void SliderChangeDelegate(Object sender, double value);

    //Flags indicating hit track location
    enum Hit
    {
        None = 0,
        TrackUpper = 1,
        TrackLower = 2,
        Thumb = 3
    }
}

/*
 * One acoustic record of a CASIUS calibration: the direction cosines measured (Jx, Jy, Jz)
 * and derived (L, M), frequency, quality sum, travel time, attitude and the three nodes.
 */
using System;
using Ixmebex.Observations;

namespace Ixmebex.Data.Casius
{
    public interface ICasiusAcousticData : IDataItem
    {
        double Jx { get; set; }
        double Jy { get; set; }
        double Jz { get; set; }
        double L { get; set; }
        double M { get; set; }
        double Frequency { get; set; }
        double QBSum { get; set; }
        double TravelTimeMS { get; set; }
        double PitchDegrees { get; set; }
        double RollDegrees { get; set; }
        double HeadingDegrees { get; set; }
        Int64 Node1 { get; set; }
        Int64 Node2 { get; set; }
        Int64 Node3 { get; set; }
    }
}

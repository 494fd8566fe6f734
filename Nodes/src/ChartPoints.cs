/*
 * Carries one histogram snapshot (its UID, name and value-to-count map) in the shape that is
 * serialized to JSON.
 */
using System;
using System.Collections.Generic;
using System.Timers;

public class ChartPoints
{
    public long UID { get; set; }
    public string Name { get; set; }
    public SortedDictionary<double, double> Data { get; set; }

    public ChartPoints(long nUID, String sName, SortedDictionary<double, double> data)
    {
        this.UID = nUID;
        this.Name = sName;
        this.Data = data;
    }
}

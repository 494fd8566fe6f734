/*
 * Holds one range observation: the data item, the nodes along the path, the range and total
 * turnaround time in seconds, and a reject flag. Both time values start as NaN until they are set.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.TrackerObservations
{
  [Serializable]
  public class TrackerRangeObservation : ITrackerObservation
  {
    private IDataItem m_Observation;
    private bool m_bRejectRange = false;
    private double m_Range_s = double.NaN;
    private double m_TotalTaT_s = double.NaN;
    /// <summary>
    /// Starts as an empty list, so callers can add nodes without creating one first.
    /// </summary>
    private List<TrackerRangeNode> m_Nodes = new List<TrackerRangeNode>();

    public List<TrackerRangeNode> Nodes
    {
      get { return m_Nodes; }
      set { m_Nodes = value; }
    }

    public IDataItem Observation
    {
      get { return m_Observation; }
      set { m_Observation = value; }
    }

    public double Range_s
    {
      get { return m_Range_s; }
      set { m_Range_s = value; }
    }

    public double TotalTat_s
    {
      get { return m_TotalTaT_s; }
      set { m_TotalTaT_s = value; }
    }

    public bool RejectRange
    {
      get { return m_bRejectRange; }
      set {m_bRejectRange = value; }
    }
  }
}

/*
 * Groups an event number, a time stamp and pitch, roll and heading into one object, with every
 * field set by its only constructor.
 */
using Ixmebex.Helpers;

namespace Ixmebex
{
  public class ComparisonData
  {
    /// <summary>
    /// These MinValue defaults never survive construction, because the constructor always assigns
    /// every field.
    /// </summary>
    public int m_nEvent = int.MinValue;
    public double m_dPitch = double.MinValue;
    public double m_dRoll = double.MinValue;
    public double m_dHeading = double.MinValue;
    public CommonTime m_TimeStamp = CommonTime.MinValue;
    public ComparisonData(CommonTime time, int nEvent, double dPitch, double dRoll, double dHeading)
    {
      m_TimeStamp = time;
      m_nEvent = nEvent;
      m_dPitch = dPitch;
      m_dRoll = dRoll;
      m_dHeading = dHeading;
    }
  }
}

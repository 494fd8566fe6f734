using System;

namespace Ixmebex.SSProfile
{
  /// <summary>
  /// The class which represents a uCam Sound speed profile sample.
  /// </summary>
  [Serializable()]
  public class SoundSpeedProfileSample : ISSProfileSample
  {
    // Private members
    private double m_Depth;
    private double m_SoundSpeed;
    private double m_Salinity;
    private double m_Temperature;

    /// <summary>
    /// Default constructor for SSProfileSample class
    /// </summary>
    public  SoundSpeedProfileSample()
    {
      m_Depth            = 0.0;
      m_SoundSpeed       = 0.0;
      m_Salinity         = 0.0;
      m_Temperature      = 0.0;
    }

      /// <summary>
    /// Parameterised constructor for SSProfileSample class
    /// </summary>
    /// <param name="dDepth">Depth of sample</param>
    /// <param name="dSoundSpeed">Sound speed</param>

    public  SoundSpeedProfileSample(double dDepth, double dSoundSpeed)
    {
      m_Depth            = dDepth;
      m_SoundSpeed       = dSoundSpeed;
      m_Salinity         = 0;
      m_Temperature      = 0;
    }

    /// <summary>
    /// Parameterised constructor for SSProfileSample class
    /// </summary>
    /// <param name="dDepth">Depth of sample</param>
    /// <param name="dSoundSpeed">Sound speed</param>
    /// <param name="dSalinity">Salinity</param>
    public  SoundSpeedProfileSample(double dDepth, double dSoundSpeed, double dSalinity)
    {
      m_Depth            = dDepth;
      m_SoundSpeed       = dSoundSpeed;
      m_Salinity         = dSalinity;
      m_Temperature      = 0;
    }

    /// <summary>
    /// Parameterised constructor for SSProfileSample class
    /// </summary>
    /// <param name="dDepth">Depth of sample</param>
    /// <param name="dSoundSpeed">Sound speed</param>
    /// <param name="dSalinity">Salinity</param>
    /// <param name="dTemp">Temperature</param>
    public SoundSpeedProfileSample(double dDepth, double dSoundSpeed, double dSalinity, double dTemp)
    {
      m_Depth       = dDepth;
      m_SoundSpeed  = dSoundSpeed;
      m_Salinity    = dSalinity;
      m_Temperature = dTemp;
    }

    /// <summary>
    /// Gets and sets the depth associated with the sample
    /// </summary>
    public double Depth
    {
      get { return m_Depth; }
      set { m_Depth = value; }
    }

    /// <summary>
    /// Gets and sets the speed of sound
    /// </summary>
    public double SoundSpeed
    {
      get { return m_SoundSpeed; }
      set { m_SoundSpeed = value; }
    }

    /// <summary>
    /// Gets and sets salinity
    /// </summary>
    public double Salinity
    {
      get { return m_Salinity; }
      set { m_Salinity = value; }
    }

    /// <summary>
    /// Gets and sets the temperature
    /// </summary>
    public double Temperature
    {
      get { return m_Temperature; }
      set { m_Temperature = value; }
    }
  }
}

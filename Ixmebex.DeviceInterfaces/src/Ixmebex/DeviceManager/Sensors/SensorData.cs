/*
 * Describes one sensor: its type, a minimum and maximum value, and two accuracy terms. It can be
 * loaded from and saved to XML attributes with the same names, so Save followed by the XmlElement
 * constructor round-trips the five values. The sensor type alone decides both which observation
 * interfaces the sensor supports (Observables) and the compact text form produced by ToString.
 */
using Ixmebex.Helpers;
using Ixmebex.Observations;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixmebex.DeviceManager.Sensors
{
  /// <summary> 
  /// Describes the type, range and accuracy of a sensor.
  /// </summary> 
  [Serializable()]
  public class SensorData
  {
    /// <summary>
    /// Unset numeric fields default to double.MinValue, the same default the XML constructor uses
    /// for a missing attribute. The type-only constructor uses 0 instead.
    /// </summary>
    private SensorType m_eSensorType = SensorType.Unknown;
    private double m_dMinimumValue = double.MinValue;
    private double m_dMaximumValue = double.MinValue;
    private double m_dAccuracy1 = double.MinValue;
    private double m_dAccuracy2 = double.MinValue;

    /// <summary>
    /// Initialises a new instance of the <see cref="SensorData"/> class.
    /// </summary>
    public SensorData()
    {
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="SensorData"/> 
    /// class from an xml element.
    /// </summary>
    /// <param name="e">XmlElement</param>
    public SensorData(XmlElement e)
    {
      m_eSensorType = XMLHelper.LoadEnumAttribute<SensorType>(e, "SensorType", SensorType.Unknown);
      // Attribute names must match those written by Save. A renamed attribute would fall back to
      // double.MinValue on load.
      m_dMaximumValue = XMLHelper.LoadAttribute(e, "MaxValue", double.MinValue);
      m_dMinimumValue = XMLHelper.LoadAttribute(e, "MinValue", double.MinValue);
      m_dAccuracy1 = XMLHelper.LoadAttribute(e, "Accuracy1", double.MinValue);
      m_dAccuracy2 = XMLHelper.LoadAttribute(e, "Accuracy2", double.MinValue);
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="SensorData"/>
    /// class with a specified type.
    /// </summary>
    /// <param name="eSensorType">The sensor type.</param>
    public SensorData(SensorType eSensorType)
    {
      m_eSensorType = eSensorType;
      // Unlike the parameterless constructor, this one zeroes the range and accuracies.
      m_dMinimumValue = 0;
      m_dMaximumValue = 0;
      m_dAccuracy1 = 0;
      m_dAccuracy2 = 0;
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="SensorData"/>.
    /// </summary>
    /// <param name="eSensorType">The sensor type.</param>
    /// <param name="dMinimumValue">Minimum value.</param>
    /// <param name="dMaximumValue">Maximum value.</param>
    /// <param name="dAccuracy">Accuracy factor.</param>
    public SensorData(SensorType eSensorType, double dMinimumValue, double dMaximumValue, double dAccuracy)
    {
      m_eSensorType = eSensorType;
      m_dMinimumValue = dMinimumValue;
      m_dMaximumValue = dMaximumValue;
      m_dAccuracy1 = dAccuracy;
      // Accuracy2 is set to 0 here, so this overload describes a single accuracy term.
      m_dAccuracy2 = 0;
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="SensorData"/>.
    /// </summary>
    /// <param name="eSensorType">The sensor type.</param>
    /// <param name="dMinimumValue">Minimum value.</param>
    /// <param name="dMaximumValue">Maximum value.</param>
    /// <param name="dAccuracy1">Accuracy order 1.</param>
    /// <param name="dAccuracy2">Accuracy order 2.</param>
    public SensorData(SensorType eSensorType, double dMinimumValue, double dMaximumValue, double dAccuracy1, double dAccuracy2)
    {
      m_eSensorType = eSensorType;
      m_dMinimumValue = dMinimumValue;
      m_dMaximumValue = dMaximumValue;
      m_dAccuracy1 = dAccuracy1;
      m_dAccuracy2 = dAccuracy2;
    }

    /// <summary> 
    /// Create a clone of this data.
    /// </summary> 
    public SensorData Clone()
    {
      // Copies all five values through the setters into a new instance. Nothing here is a
      // reference type, so the copy is fully independent.
      return new SensorData()
      {
        Sensor = this.Sensor,
        Maximum = this.Maximum,
        Minimum = this.Minimum,
        Accuracy1 = this.Accuracy1,
        Accuracy2 = this.Accuracy2
      };
    }

    /// <summary> 
    /// Save the data to the xml document.
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="e"></param>
    public void Save(ref XmlDocument doc, ref XmlElement e)
    {
      // Writes exactly the five attributes that the XmlElement constructor reads back.
      XMLHelper.SaveEnumAttribute<SensorType>(ref doc, ref e, "SensorType", m_eSensorType);
      XMLHelper.SaveAttribute(ref doc, ref e, "MaxValue", Maximum);
      XMLHelper.SaveAttribute(ref doc, ref e, "MinValue", Minimum);
      XMLHelper.SaveAttribute(ref doc, ref e, "Accuracy1", Accuracy1);
      XMLHelper.SaveAttribute(ref doc, ref e, "Accuracy2", Accuracy2);
    }

    /// <summary> 
    /// Gets or sets the sensor type.
    /// </summary> 
    public SensorType Sensor
    {
      get => m_eSensorType;
      set => m_eSensorType = value;
    }

    /// <summary> 
    /// Gets or sets the maximum value.
    /// </summary> 
    public double Maximum
    {
      get => m_dMaximumValue;
      set => m_dMaximumValue = value;
    }

    /// <summary> 
    /// Gets or sets the minimum value.
    /// </summary> 
    public double Minimum
    {
      get => m_dMinimumValue;
      set => m_dMinimumValue = value;
    }

    /// <summary> 
    /// Gets or sets the first order accuracy.
    /// </summary> 
    public double Accuracy1
    {
      get => m_dAccuracy1;
      set => m_dAccuracy1 = value;
    }

    /// <summary> 
    /// Gets or sets the second order accuracy.
    /// </summary> 
    public double Accuracy2
    {
      get => m_dAccuracy2;
      set => m_dAccuracy2 = value;
    }

    /// <summary>
    /// The supported types of observation from this sensor.
    /// </summary>
    public HashSet<Type> Observables
    {
      get
      {
        // Builds a new set on each call, so callers can change it freely. Each listed type adds
        // one interface. Any other type, such as Humidity or Unknown, gives an empty set.
        var types = new HashSet<Type>();
        switch (m_eSensorType)
        {
          case SensorType.CurrentMeter:
            types.Add(typeof(IWaterCurrentObs));
            break;

          case SensorType.RollPitch:
            types.Add(typeof(IPitchRollObs));
            break;

          case SensorType.SoundVelocity:
            types.Add(typeof(ISoundSpeedObs));
            break;

          case SensorType.Temperature:
            types.Add(typeof(ITemperatureObs));
            break;

          case SensorType.Depth:
            types.Add(typeof(IDepthObs));
            break;

          case SensorType.HeadingRollPitch: 
            types.Add(typeof(IPitchRollHeadingObs));
            break;
        }
        return types;
      }
    }

    /// <summary>
    /// Gives a short code for the type, then min;max, then AC followed by Accuracy1. Example: a
    /// Temperature sensor with range -5 to 35 and accuracy 0.1 gives "T-5;35;AC0.100". Humidity
    /// prints the accuracy with two decimals. Types not listed give an empty string. Accuracy2 is
    /// never printed. string.Format uses the current culture, so the decimal separator can differ
    /// between machines.
    /// </summary>
    public override string ToString()
    {
      string output = string.Empty;
      switch (m_eSensorType)
      {
        case SensorType.Temperature:
          {
            output += string.Format("T{0:F0};{1:F0};AC{2:F3}", m_dMinimumValue, m_dMaximumValue, m_dAccuracy1);
            break;
          }
        case SensorType.SoundVelocity:
          {
            output += string.Format("SV{0:F0};{1:F0};AC{2:F3}", m_dMinimumValue, m_dMaximumValue, m_dAccuracy1);
            break;
          }
        case SensorType.HeadingRollPitch:
          {
            output += string.Format("HRP{0:F0};{1:F0};AC{2:F3}", m_dMinimumValue, m_dMaximumValue, m_dAccuracy1);
            break;
          }
        case SensorType.Humidity:
          {
            output += string.Format("HUM{0:F0};{1:F0};AC{2:F2}", m_dMinimumValue, m_dMaximumValue, m_dAccuracy1);
            break;
          }
        case SensorType.RollPitch:
          {
            output += string.Format("INC{0:F0};{1:F0};AC{2:F3}", m_dMinimumValue, m_dMaximumValue, m_dAccuracy1);
            break;
          }
      }

      return output;
    }

  }
}

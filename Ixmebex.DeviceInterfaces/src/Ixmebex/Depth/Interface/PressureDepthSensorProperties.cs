/*
 * Defines the change keys and the settings for a pressure depth sensor. These cover a manual error
 * override and its value, the pressure unit, whether atmospheric pressure is applied, and the list
 * of units offered. Each setter stores its value and then records its
 * PressureDepthSensorPropertyModified key through the base class's SetModifiedProperties.
 * LastUpdateTime is the exception and records nothing. Clone goes through the copy constructor,
 * which copies the values across and gives the copy its own units list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.DeviceManager.Interface;
using static Ixmebex.Environmental.Converters;
using Ixmebex.Helpers;

namespace Ixmebex.Depth.Interface
{
  /// <summary>
  /// Functions derived from <see cref="DevicePropertyModified"/>.
  /// </summary>
  [Serializable]
  public class PressureDepthSensorPropertyModified : DevicePropertyModified
  {
    /// <summary>
    /// Changed manual error property.
    /// </summary>
    public static readonly PressureDepthSensorPropertyModified ManualError = new PressureDepthSensorPropertyModified("ManualError");

    /// <summary>
    /// Changed manual error value property.
    /// </summary>
    public static readonly PressureDepthSensorPropertyModified ManualErrorValue = new PressureDepthSensorPropertyModified("ManualErrorValue");

    /// <summary>
    /// Changed pressure unit property.
    /// </summary>
    public static readonly PressureDepthSensorPropertyModified PressureUnit = new PressureDepthSensorPropertyModified("PressureUnit");

    /// <summary>
    /// Changed use atmospheric pressure property.
    /// </summary>
    public static readonly PressureDepthSensorPropertyModified ApplyAtmosphericPressure = new PressureDepthSensorPropertyModified("ApplyAtmosphericPressure");

    /// <summary>
    /// Changed available pressure units.
    /// </summary>
    public static readonly PressureDepthSensorPropertyModified AvailableUnits = new PressureDepthSensorPropertyModified("AvailableUnits");


    /// <summary>
    /// Creates a new <see cref="PressureDepthSensorPropertyModified"/> class object.
    /// </summary>
    /// <param name="propertyUid">The UID of the modified property.</param>
    protected PressureDepthSensorPropertyModified(string propertyUid)
      : base(propertyUid)
    {
    }
  }

  /// <summary>
  /// Represents the properties for a pressure depth sensor.
  /// </summary>
  [Serializable()]
  public class PressureDepthSensorProperties : DeviceProperties
  {
    /// <summary>
    /// Defaults: manual error off, unit dbar, manual error value 0.1, last update
    /// CommonTime.MinValue, and an empty units list.
    /// </summary>
    private bool m_bApplyAtmosphericPressure;
    private bool m_bManualErrorOverride;
    private PressureUnit _mPressureDepthUnit = PressureUnit.DBar;
    private double m_dManualErrorValue = 0.1;
    private CommonTime m_LastUpdateTime = CommonTime.MinValue;
    private List<PressureUnit> m_availableUnits = new List<PressureUnit>();

    /// <inheritdoc />
    public override DeviceProperties Clone()
    {
      // The copy has its own modified-state only as far as the base copy constructor provides it.
      // The AvailableUnits list is copied, not shared with this instance.
      return new PressureDepthSensorProperties(this);
    }

    /// <summary>
    /// Initialises a new <see cref="PressureDepthSensorProperties"/>.
    /// </summary>
    public PressureDepthSensorProperties() : base()
    {
    }

    /// <summary>
    /// Initialise a new <see cref="PressureDepthSensorProperties"/> class.
    /// </summary>
    /// <param name="pressureDepthSensorProperties"></param>
    public PressureDepthSensorProperties(PressureDepthSensorProperties pressureDepthSensorProperties) : base(pressureDepthSensorProperties)
    {
      // The source is dereferenced without a check, so it must not be null.
      m_bManualErrorOverride = pressureDepthSensorProperties.UsingManualError;
      m_dManualErrorValue = pressureDepthSensorProperties.ManualErrorValue;
      m_LastUpdateTime = pressureDepthSensorProperties.LastUpdateTime;
      _mPressureDepthUnit = pressureDepthSensorProperties.PressureDepthUnit;
      m_bApplyAtmosphericPressure = pressureDepthSensorProperties.ApplyAtmosphericPressure;
      // Copies the contents into a new list, so adding or removing units through one instance
      // does not change the other.
      m_availableUnits = pressureDepthSensorProperties.AvailableUnits?.ToList();
    }

    /// <summary>
    /// Gets or sets the manual error override.
    /// </summary>
    public bool UsingManualError
    {
      get => m_bManualErrorOverride;
      set
      {
        // The flag is recorded on every set, including when the value does not change.
        m_bManualErrorOverride = value;
        SetModifiedProperties(PressureDepthSensorPropertyModified.ManualError);
      }
    }

    /// <summary>
    /// Gets or sets the error value used when <see cref=" UsingManualError"/> is true.
    /// </summary>
    public double ManualErrorValue
    {
      get => m_dManualErrorValue;
      set
      {
        // Stored whether or not UsingManualError is true. The override flag and the value are
        // separate keys, so they can change on their own.
        m_dManualErrorValue = value;
        SetModifiedProperties(PressureDepthSensorPropertyModified.ManualErrorValue);
      }
    }

    /// <summary>
    /// Gets or sets the last update time for this sensor.
    /// </summary>
    public CommonTime LastUpdateTime
    {
      get => m_LastUpdateTime;
      // Unlike the other setters, this records no modified key, so time updates do not show up as
      // setting changes.
      set => m_LastUpdateTime = value;
    }

    /// <summary>
    /// Gets or sets the depth units.
    /// </summary>
    public PressureUnit PressureDepthUnit
    {
      get => _mPressureDepthUnit;
      set
      {
        _mPressureDepthUnit = value;
        SetModifiedProperties(PressureDepthSensorPropertyModified.PressureUnit);
      }
    }


    /// <summary>
    /// Gets or sets a value indicating whether the atmospheric pressure should be applied.
    /// </summary>
    public bool ApplyAtmosphericPressure
    {
      get => m_bApplyAtmosphericPressure;
      set
      {
        m_bApplyAtmosphericPressure = value;
        SetModifiedProperties(PressureDepthSensorPropertyModified.ApplyAtmosphericPressure);
      }
    }


    /// <summary>
    /// Gets or sets the available units for the pressure unit
    /// </summary>
    public List<PressureUnit> AvailableUnits
    {
      get => m_availableUnits;
      set
      {
        // Only replacing the whole list records AvailableUnits. Adding to or removing from the
        // list returned by the getter changes the units silently.
        m_availableUnits = value;
        SetModifiedProperties(PressureDepthSensorPropertyModified.AvailableUnits);
      }
    }
  }
}

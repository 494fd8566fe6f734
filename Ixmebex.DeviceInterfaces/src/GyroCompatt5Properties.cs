/*
 * Describes a DPT-derived beacon that carries depth, sound velocity and heading-roll-pitch
 * sensors. The default constructor adds the three sensors. The copy constructor used by Clone
 * builds a fresh sensor list, so a clone does not share its list with its source.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Sensors;


[Serializable()]
public class GyroCompatt5Properties : DPTProperties
{
    #region Construction

    //---------------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    public GyroCompatt5Properties()
    {
        Sensors.Add(new SensorData(SensorType.Depth));
        Sensors.Add(new SensorData(SensorType.SoundVelocity));
        Sensors.Add(new SensorData(SensorType.HeadingRollPitch));
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="properties"></param>
    private GyroCompatt5Properties(GyroCompatt5Properties properties) : base(properties)
    {
        // Replaces whatever list the base copy set up; only Clone calls this private constructor,
        // passing this, so properties is never null here.
        Sensors = new List<SensorData>();
        for (int nIndex = 0; nIndex < properties.Sensors.Count;++nIndex)
        {
            Sensors.Add(properties.Sensors[nIndex].Clone());
        }
    }

    #endregion Construction

    #region DeviceProperties

    public override DeviceProperties Clone()
    {
        return new GyroCompatt5Properties(this);
    }
    #endregion

}

/*
 * Wraps a BeaconModes value and turns it into display text taken from the Description attribute on
 * the matching enum member.
 */
using System;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// BeaconMode - textual expression of <see cref="BeaconModes"/> enumeration.
    /// </summary>
    [Serializable]
    public class BeaconMode
    {
        private readonly BeaconModes m_BeaconMode;

        public BeaconMode(BeaconModes beaconmode)
        {
            m_BeaconMode = beaconmode;
        }

        public BeaconModes Mode
        {
            get { return m_BeaconMode; }
        }
        
        public override string ToString()
        {
            // Throws if the value is not a single named member or that member has no Description
            // attribute, because GetField then returns null or the [0] index fails.
            return
                ((System.ComponentModel.DescriptionAttribute[])m_BeaconMode
                .GetType().GetField(m_BeaconMode.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false))[0]
                .Description.ToString();
        }
    }
}

/*
 * Two small event-argument types that take their values once in the constructor and expose them
 * through read-only properties. One pairs a device type with its LED flags, and the other pairs a
 * status tile with a DeviceDictionary. Neither checks its arguments, so a null passed in comes
 * back out unchanged.
 */
using System;


namespace Ixmebex.UIControls
{
    using LedState = ImageProvider.LedState;

    /// <summary>
    /// The flags are copied as passed, so later changes to a tile's DeviceState do not show up
    /// here.
    /// </summary>
    public class NavDeviceStatusPanelEventArgs : EventArgs
    {
        private Type m_DeviceType;
        private LedState m_DeviceState;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Device type</param>
        /// <param name="state">LED state</param>
        public NavDeviceStatusPanelEventArgs(Type type, LedState state)
        {
            m_DeviceType = type;
            m_DeviceState = state;
        }

        /// <summary>
        /// Get the device type
        /// </summary>
        public Type DeviceType
        {
            get { return m_DeviceType; }
        }

        /// <summary>
        /// Get the device state
        /// </summary>
        public LedState DeviceState
        {
            get { return m_DeviceState; }
        }
    }

    /// <summary>
    /// Holds a reference to the tile itself, so a handler sees the tile's current state and can
    /// change it.
    /// </summary>
    public class NavDeviceStatusPanelInternalEventArgs : EventArgs
    {
        private NavDeviceStatusPanelElement m_Element;
        private DeviceDictionary m_Dictionary;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">Device status element</param>
        /// <param name="dictionary">Device dictionary</param>
        public NavDeviceStatusPanelInternalEventArgs(NavDeviceStatusPanelElement element, DeviceDictionary dictionary)
        {
            m_Element = element;
            m_Dictionary = dictionary;
        }

        /// <summary>
        /// Gets the device status element
        /// </summary>
        public NavDeviceStatusPanelElement Element
        {
            get { return m_Element; }
        }

        /// <summary>
        /// Get the Device dictionary
        /// </summary>
        public DeviceDictionary Dictionary
        {
            get { return m_Dictionary; }
        }
    }
}

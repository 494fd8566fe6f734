/*
 * Reports a change to the device lists held by the reference frame manager by carrying the full
 * sorted set of IDeviceList objects, fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event arguments to report that a device list has changed.
    /// </summary>
    [Serializable()]
    public class DeviceListChangedEventArgs: EventArgs
    {
        #region Private members

        private readonly SortedSet<IDeviceList> m_DeviceList;
        #endregion

        #region Constructors
        
        /// <summary>
        /// Constructs a new instance of <see cref="DeviceListChangedEventArgs"/>.
        /// </summary>
        /// <param name="DeviceList">Type of List<IDeviceList/>. List of all device lists added to reference frame manager.</param>
        public DeviceListChangedEventArgs(SortedSet<IDeviceList> DeviceList)
        {
            // The set is kept as passed rather than copied, so handlers see later additions or
            // removals made through the same set; its order comes from whatever comparer the set
            // was built with.
            m_DeviceList = DeviceList;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the List of <see cref="IDeviceList"/>.
        /// </summary>
        public SortedSet<IDeviceList> DeviceList
        {
            get { return m_DeviceList; }
        }
        #endregion
    }
}

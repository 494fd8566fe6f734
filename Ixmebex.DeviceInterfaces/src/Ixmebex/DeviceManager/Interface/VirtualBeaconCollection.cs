/*
 * Keeps exactly one VirtualBeaconProperties per connection number from 1 to 4, stored in a
 * dictionary keyed by that number. The constructor creates all four entries, so the getter can
 * look up any in-range number without a missing-key check. Out-of-range numbers return null.
 * Update and Reset walk the same 1 to 4 range and never add or remove keys, so Count always stays
 * at 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class VirtualBeaconCollection : IEnumerable<VirtualBeaconProperties>
    {
        /// <summary>
        /// Together with BaseIndex this fixes the key range at 1 to 4 inclusive, and every loop in
        /// the class runs over exactly that range.
        /// </summary>
        private const int MaxConnections = 4;
        private const int BaseIndex = 1;

        private readonly Dictionary<int, VirtualBeaconProperties> m_virtualBeaconProperties = new Dictionary<int, VirtualBeaconProperties>();

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualBeaconCollection"/> class.
        /// </summary>
        public VirtualBeaconCollection()
        {
            for (int i = BaseIndex; i <= MaxConnections; i++)
            {
                // Each new entry starts with the defaults its constructor applies, and its
                // ConnectionNumber matches its key.
                this[i] = new VirtualBeaconProperties
                {
                    ConnectionNumber = i,
                };
            }
        }

        /// <summary>
        /// Gets the count of items in the collection
        /// </summary>
        public int Count => m_virtualBeaconProperties.Count;

        /// <summary>
        /// Updates the collection with the specified <see cref="VirtualBeaconCollection"/>
        /// </summary>
        /// <param name="vbc"></param>
        public void Update(VirtualBeaconCollection vbc)
        {
            for (int i = BaseIndex; i <= MaxConnections; i++)
            {
                // VirtualBeaconProperties is a class, so this copies references. After Update both
                // collections share the same property objects, and a later change through either
                // one shows in both. A null vbc throws when its indexer is read.
                this[i] = vbc[i];
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="VirtualBeaconProperties"/> matching the connection number.  Connections are between 1-4 and can occupied at any given time.
        /// </summary>
        /// <param name="nConnection"></param>
        /// <returns></returns>
        public VirtualBeaconProperties this[int nConnection]
        {
            get
            {
                VirtualBeaconProperties properties = null;
                // Numbers such as 0 or 5 return null instead of throwing.
                if (nConnection >= BaseIndex && nConnection <= MaxConnections)
                {
                    properties = m_virtualBeaconProperties[nConnection];
                }

                return properties;
            }
            // Only this class assigns entries, and only for keys 1 to 4, which is why the getter's
            // lookup always finds its key.
            private set
            {
                m_virtualBeaconProperties[nConnection] = value;
            }
        }

        #region IEnumerable

        /// <summary>
        /// Gets the <see cref="IEnumerator{TIEnumeratableItem}"/>
        /// </summary>
        /// <returns></returns>
        public IEnumerator<VirtualBeaconProperties> GetEnumerator()
        {
            return m_virtualBeaconProperties.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator uses the generic one, so a loop over the non-generic
            // IEnumerable also yields the property objects.
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Resets the entire collection's properties to their default settings
        /// </summary>
        public void Reset()
        {
            for (int i = BaseIndex; i <= MaxConnections; i++)
            {
                // Resets each entry in place, so references handed out earlier see the defaults;
                // ConnectionNumber and Tel are not touched.
                m_virtualBeaconProperties[i].Reset();
            }
        }
    }
}

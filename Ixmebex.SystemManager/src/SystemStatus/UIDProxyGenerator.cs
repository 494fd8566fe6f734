/*
 * Hands out small short proxy numbers for DataObjectUID values and keeps the association in one
 * dictionary keyed by the number. GenerateShortIDFromDataObjectUID first scans the values for an
 * existing entry. Only on a miss does it ask GetNextUnusedShortId for a free number, which
 * searches forward from the last number issued and wraps past the maximum. GetObsUIDFromShortID
 * resolves numbers back by key lookup, and Remove frees a number for later reuse. Lookups by UID
 * take time in proportion to the number of entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.UID;

namespace SystemStatus
{
    public class UIDProxyGenerator
    {
        /// <summary>
        /// Starts just below the minimum, so the first number issued is the minimum. After that it
        /// holds the last number handed out, and each search resumes just past it.
        /// </summary>
        private short m_nLastUsedID;
        private Dictionary<short, DataObjectUID> m_ProxyIdToDataObjectUIDAssociation =
            new Dictionary<short, DataObjectUID>();

        private readonly short m_nMinID = 1;
        private readonly short m_nMaxID = 999;

        /// <summary>
        /// nMax replaces the default of 999 and sets the wrap point; with nMin it sets how many
        /// candidates a search tries.
        /// </summary>
        public UIDProxyGenerator(short nMin, short nMax)
        {
            m_nMinID = nMin;
            m_nMaxID = nMax;
            m_nLastUsedID = (short)(nMin - 1);
        }

        /// <summary>
        /// Gets all the UIDs that are still being used as associations for a proxy ID
        /// </summary>
        /// <returns>null if there are no active UIDs, or a list of active DataObjectUIDs</returns>
        public List<DataObjectUID> GetUIDs()
        {
            var dictionary = m_ProxyIdToDataObjectUIDAssociation;
            if (dictionary == null)
            {
                return null;
            }
            return dictionary.Values.ToList();
        }

        /// <summary>
        /// Return a proxy short (unique id) for a given UID, generating it if it does not exist already.
        /// FYI: Functionality will behave badly if used on large volumes of data.
        /// </summary>
        /// <param name="uid">UID to resolve a proxy id for</param>
        /// <returns>A short to be used as a proxy in place of the UID as the shorter id conserves network bandwidth</returns>
        public short GenerateShortIDFromDataObjectUID(DataObjectUID uid)
        {
            // A result of -1 from the lookup means the UID has no number yet.
            short shortId = GetShortIDFromObsUID(uid);
            try
            {
                // Check whether the proxy exists already
                if (shortId == -1)
                {
                    shortId = GetNextUnusedShortId();
                    // if not then create a new mapping.
                    if (shortId != -1)
                        m_ProxyIdToDataObjectUIDAssociation.Add(shortId, uid);
                }
            }
            catch (Exception)
            {
            }
            return shortId;
        }

        /// <summary>
        /// Resolve a proxy id back to its UID, or null if you try for something that doesn't exist.
        /// </summary>
        /// <param name="id">proxy id to resolve back to a UID</param>
        /// <returns>DataObjectUID, or null if the UID doesn't exist.</returns>
        public DataObjectUID GetObsUIDFromShortID(short id)
        {
            DataObjectUID uid = null;
            // TryGetValue leaves uid null on a miss, which is the null that callers get for an
            // unknown number.
            m_ProxyIdToDataObjectUIDAssociation.TryGetValue(id, out uid);
            return uid;
        }

        /// <summary>
        /// Removes the association for the given UID.
        /// </summary>
        /// <param name="uid">UID to remove from the list</param>
        public void Remove(DataObjectUID uid)
        {
            // Removing the key makes its number free again. Searches continue upward from
            // m_nLastUsedID, so the freed number is reused only once a search reaches it, possibly
            // after wrapping round.
            try
            {
                // If the UID is already in the list
                if (m_ProxyIdToDataObjectUIDAssociation.ContainsValue(uid))
                {
                    // Get the key associated with the UID
                    KeyValuePair<short, DataObjectUID> pair = m_ProxyIdToDataObjectUIDAssociation.First(kvp => 
                        kvp.Value == uid);

                    // Remove it from the dictionary
                    m_ProxyIdToDataObjectUIDAssociation.Remove(pair.Key);
                }
            }
            catch (Exception)
            {
            }
        }

        private short GetNextUnusedShortId()
        {
            short nNextId = -1;
            try
            {
                // Tries every number from m_nMinID to m_nMaxID once, starting one past the last number issued.
                // Example with min 1, max 999 and last 998: i=1 gives 999, which is not above the max and
                // is tried as is; i=2 gives 1000, which wraps to the minimum, 1.
                for (int i = 1; i <= m_nMaxID - m_nMinID + 1; i++)
                {
                    // The index of the new ID we're going to try
                    int nCandidate = i + m_nLastUsedID;
                    if (nCandidate > m_nMaxID)
                        nCandidate -= m_nMaxID - m_nMinID + 1;
                    short NewId = (short)nCandidate;

                    // If the new ID isn't already being used
                    if (!m_ProxyIdToDataObjectUIDAssociation.ContainsKey(NewId))
                    {
                        // use this one
                        nNextId = NewId;
                        // Recording the issued number moves the start of the next search past it.
                        m_nLastUsedID = NewId;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Stays -1 when every candidate tried is already in the dictionary.
            return nNextId;
        }

        private short GetShortIDFromObsUID(DataObjectUID uid)
        {
            short nId = -1;
            try
            {
                // ContainsValue and First each scan the values, so one lookup can take two linear
                // passes.
                if (m_ProxyIdToDataObjectUIDAssociation.ContainsValue(uid))
                {
                    nId = m_ProxyIdToDataObjectUIDAssociation
                        .First(kvp => kvp.Value == uid).Key;
                }
            }
            catch (Exception)
            {
            }
            return nId;
        }
    }
}

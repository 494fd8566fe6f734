/*
 * Wraps one repository's details for event handlers; the value is fixed at construction and only
 * read afterwards.
 */
using System;
using Ixmebex.NLogger.Repository;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Event Argument Class
    /// </summary>
    [System.Serializable]
    public class RepositoryDetailsEventArgs : System.EventArgs
    {
        /// <summary>
        /// Stored as passed, null included. Serialising these arguments needs the object behind the
        /// reference to be serialisable too.
        /// </summary>
        private IRepositoryDetails m_Repository;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RepositoryDetailsEventArgs(IRepositoryDetails repository)
        {
            m_Repository = repository;
        }

        /// <summary>
        /// Get Repository property
        /// </summary>
        public IRepositoryDetails Repository
        {
            get { return m_Repository; }
        }
    }
}

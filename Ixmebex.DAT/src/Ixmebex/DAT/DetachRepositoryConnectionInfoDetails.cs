/*
 * Bundles the three detach values into one serializable object that the constructor fills and
 * public setters can change afterwards.
 */
using System;

namespace Ixmebex.DAT
{
    [Serializable]
    public class DetachRepositoryConnectionInfoDetails
    {
        /// <summary>
        /// Omitting the third argument leaves Delete false, and no argument is checked for null or
        /// empty.
        /// </summary>
        public DetachRepositoryConnectionInfoDetails
        (
            string sServerConnectionString,
            string sDatabaseName,
            bool bDelete = false
        )
        {
            ServerConnectionString  = sServerConnectionString;
            DatabaseName            = sDatabaseName;
            Delete                  = bDelete;
        }
        public string ServerConnectionString { get; set; }
        public string DatabaseName { get; set; }
        public bool Delete { get; set; }
    }
}

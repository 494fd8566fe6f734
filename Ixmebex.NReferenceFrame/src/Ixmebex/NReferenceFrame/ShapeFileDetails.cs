/*
 * Holds a chart shape file's name, last-modified time and description as a serializable
 * IFileDetails record.
 */
using System;

using Ixmebex.SystemManager;

namespace Ixmebex.NReferenceFrame
{
    [Serializable]
    public class ShapeFileDetails : IFileDetails
    {
        /// <summary>
        /// Name becomes empty and LastModified DateTime.MinValue; Description stays null.
        /// </summary>
        public ShapeFileDetails()
        {
            Name = string.Empty;
            LastModified = DateTime.MinValue;
        }

        public ShapeFileDetails(string name, DateTime modified)
        {
            Name = name;
            LastModified = modified;
        }

        public string Name { get; set; }
        public DateTime LastModified { get; set; }

        public string Description { get; set; }
    }
}

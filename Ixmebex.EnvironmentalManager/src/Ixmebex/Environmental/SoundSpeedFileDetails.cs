/*
 * One sound-speed profile file offered for loading: its name without extension, the category
 * (sub-folder) it was found in, a description and its last write time.
 */
using System;
using Ixmebex.SystemManager;

namespace Ixmebex.Environmental
{
    [Serializable]
    public class SoundSpeedFileDetails : IFileDetails
    {
        public SoundSpeedFileDetails(string sName, string sCategory, string sDescription, DateTime lastModified)
        {
            Name = sName;
            Category = sCategory;
            Description = sDescription;
            LastModified = lastModified;
        }

        public string Name { get; private set; }

        public string Category { get; private set; }

        public string Description { get; private set; }

        public DateTime LastModified { get; private set; }
    }
}

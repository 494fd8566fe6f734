/*
 * One stored file as the open and save dialogs list it: its name (without extension), when it was
 * last modified and its description.
 */
using System;

namespace Ixmebex.UIControls
{
    public class FileOpenSaveDetails
    {
        public FileOpenSaveDetails(string sName, DateTime lastModified, string sDescription)
        {
            Name = sName;
            LastModified = lastModified;
            Description = sDescription;
        }

        public string Name { get; private set; }

        public DateTime LastModified { get; private set; }

        public string Description { get; private set; }
    }
}

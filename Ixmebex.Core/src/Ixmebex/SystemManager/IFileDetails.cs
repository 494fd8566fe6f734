/*
 * Name, description and last-modified time of a file offered for selection, such as a job, an
 * archive, a sound speed profile, a backdrop or a shape file.
 */
using System;

namespace Ixmebex.SystemManager
{
    public interface IFileDetails
    {
        string Name { get; }
        string Description { get; }
        DateTime LastModified { get; }
    }
}

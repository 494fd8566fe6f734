/*
 * File details of a job: besides name, description and modification time, the job's UID and
 * whether the job was created from the template.
 */
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    public interface IJobFileDetails : IFileDetails
    {
        new string Name { get; set; }

        new string Description { get; set; }

        DataObjectUID JobUID { get; set; }

        bool CreatedFromTemplate { get; set; }
    }
}

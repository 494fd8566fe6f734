/*
 * A logged copy of the job, as its XML text.
 */
using Ixmebex.Observations;

namespace Ixmebex.Data
{
    public interface IJobData : IDataItem
    {
        string JobXML { get; set; }
    }
}

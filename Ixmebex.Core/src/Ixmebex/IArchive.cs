/*
 * Part of a job: a component that saves its state into the job file as an XML element named
 * ArchiveName and restores it from there, and that is told when jobs are loaded, created or saved.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex
{
    public interface IArchive
    {
        string ArchiveName { get; }

        string SaveToXML();

        void LoadFromXML(string sXml);

        /// <summary>
        /// Applies a changed copy of the component's element to the running state.
        /// </summary>
        void UpdateFromXML(string sXml);

        void New();

        void Close();

        bool ContainsTemplateData();

        void SetAsTemplate(bool bTemplate);

        void JobStartLoading(string sJobName);

        void JobFinishLoading(string sJobName);

        void NewJobStartLoading(string sJobName);

        void NewJobFinishLoading(string sJobName);

        void JobSaveAsStart(string sJobName);

        void JobSaveAsFinish(string sJobName);

        void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate);

        void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate);
    }
}

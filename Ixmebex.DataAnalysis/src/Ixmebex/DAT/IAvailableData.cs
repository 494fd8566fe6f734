/*
 * Declares an assembly-internal contract (it has no access modifier) for listing job and archive
 * files with their details, export file names, supported data and job history.
 */
using System;
using System.Collections.Generic;
using Ixmebex.SystemManager;

namespace Ixmebex.DAT
{
    interface IAvailableData
    {
        String JobFolder { get; }

        String ArchiveFolder { get; }

        List<IFileDetails> GetAvailableJobs();

        List<IFileDetails> GetAvailableArchives();

        List<String> GetAvailableConfigurationExportFiles();

        List<String> GetAvailbleJobExportFiles();

        List<String> GetSupportedData();

        List<JobHistory> GetJobHistory(Boolean bIncludeLoggedDataRange);
    }
}

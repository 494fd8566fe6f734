/*
 * Bundles a repository type with an SQL Server connection and a SQLite connection for repository
 * calls.
 */
using Microsoft.SqlServer.Management.Common;
using System.Data.SQLite;

namespace Ixmebex.NLogger.Repository
{
    public interface IConnectionDetails
    {
        eRepositoryType RepositoryType { get; set; }
        ServerConnection SvrCon { get; set; }
        SQLiteConnection SQLiteCon { get; set; }
    }
}

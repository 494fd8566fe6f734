/*
 * Merges the repository config, write, write-config, read and read-config contracts into one
 * logger interface, then adds access to the current archive.
 */
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;

namespace Ixmebex.NLogger.Repository
{
   public interface ILoggerRepository : IRepositoryConfig,
                                        IWriteData,
                                        IWriteDataConfig,
                                        IReadData,
                                        IReadDataConfig
   {
      /// <summary>
      /// Get the current archive
      /// </summary>
      IArchive GetArchive();
   }
}

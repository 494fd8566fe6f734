/*
 * Base contract for every observation that passes through the filters. It ties each item to its
 * creator, parent reference frame and association by UID, and stamps it with an instrument time.
 * It also requires deep cloning, CommonTime-aware string forms and interpolation between two
 * neighbouring items. The parameterless ToString is marked obsolete as an error, so calling it
 * through an IDataItem reference fails to compile and callers must pass a CommonTime.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface for all data which pass through data storgae nodes (Filters)
    /// </summary>
    public interface IDataItem
    {
        /// <summary>
        /// The UID of the original creator of this data public
        /// </summary>
        DataObjectUID ObsUID { get; set; }

        /// <summary>
        /// Generic BaseUID used to refrence the creator of this data
        /// </summary>
        BaseUID SourceUID { get; set; }

        /// <summary>
        /// The name of the referenced creator
        /// </summary>
        string SourceName { get; set; }

        /// <summary>
        /// UID of Parent Reference Frame that would that own thus object on a given host
        /// </summary>
        ReferenceFrameUID ParentUID { get; set; }

        /// <summary>
        /// The name of the referenced parrent if exists
        /// </summary>
        string ParentName { get; set; }

        /// <summary>
        /// Association this data pertains to
        /// </summary>
        AssociationUID AssocUID { get; set; }

        /// <summary>
        /// Time at which the observation was taken
        /// </summary>
        InstrumentTime TimeStamp { get; set; }

        BaseUID FilterUID { get; set; }


        /// <summary>
        /// Unsigned, so it cannot hold a negative value.
        /// </summary>
        uint FixNumber { get; set; }


        /// <summary>
        /// Standard cloning function
        /// </summary>
        /// <returns>A duplicate (deep) copy of this Data Item</returns>
        IDataItem Clone();


        /// <summary>
        /// Provides string respresentation of this object in form it was originally created
        /// </summary>
        /// <returns>Stirng representation</returns>
        [Obsolete("use IDataItem ToString(CommonTime commonTime)", true)]
        string ToString();

        /// <summary>
        /// Provides type-limited string respresentation of this object in form it was originally created
        /// </summary>
        /// <returns>Stirng representation</returns>
        string ToString(string type, CommonTime commonTime);

        /// <summary>
        /// Provides string respresentation of this object in form it was originally created
        /// </summary>
        /// <param name="commonTime">Common time to use in string conversion</param>
        /// <returns>Stirng representation</returns>
        string ToString(CommonTime commonTime);

        /// <summary>
        /// Takes the wanted time and the items before and after it, and returns an item for that
        /// time. The result is typed IDataItem, so callers cast it back to the concrete observation
        /// type.
        /// </summary>
        IDataItem LinearInterpolate(InstrumentTime wantedTime, IDataItem prevObs, IDataItem nextObs);
    }
}

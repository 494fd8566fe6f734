/*
 * Ties a readable name to a data item's identifiers, so logs can show which name an identifier
 * belongs to. Each constructor passes the identifiers and time to DataItem and stores the name.
 * ToString with a shortcode returns a CSV header, a CSV row, or, for any other code, the readable
 * text from the single-argument overload.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.Data
{
    /// <summary>
    /// Name UID
    /// This a NameUIDMap implementation of the ILoggableData interface.
    /// </summary>
    [Serializable()]
    public class NameUIDMap : DataItem, INameUIDMap
    {
        #region Property Members
        /// <summary>
        /// Backing field for Name; the two non-default constructors store the given value
        /// unchanged, null included.
        /// </summary>
        private string m_Name;
        #endregion Property Members

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ObsUID"></param>
        /// <param name="timestamp"></param>
        /// <param name="name"></param>
        public NameUIDMap(DataObjectUID ObsUID, InstrumentTime timestamp, string name) : base( ObsUID, null, null, null, timestamp )
        {
            // Short form: the source, parent and association identifiers go to the base as null.
            Name = name;
        }

        /// <summary>
        /// Full form: all four identifiers reach the base unchanged, for a name that belongs to a
        /// source, a parent frame or an association.
        /// </summary>
        public NameUIDMap(DataObjectUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, string name)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            Name = name;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public NameUIDMap()
            : base()
        {
            // The default leaves the name empty instead of null.
            Name = string.Empty;
        }

        /// <summary>
        /// ToString() method used to print out this NameUIDMap object.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            string r = "";
            try
            {
                // The base item's own text is nested inside DataItem=(...), after the name.
                r = string.Format("NameUIDMap (Name={0}) DataItem=({1})", this.Name, base.ToString(commonTime));
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so the caller then gets "".
                WindowsEvent.Log(e, "[LgData]:[NUM] Unexpected exception thrown in Name UID Map ToString override (1).", 57016);

            }
            return r;
        }

        /// <summary>
        /// Dump the data in a string format using the needed shortcode.  
        /// csv is a single line; valscsv is valid, val, sd, nme; valsxml is xml chars; header means printing the header for that shortcode
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override string ToString(string type, CommonTime commonTime)
        {
            string r = "";
            try
            {
                if (type == "csvheader")
                {
                    // Header is the record label, the base header columns, then a single Name
                    // column.
                    r = string.Format("NameUIDMap,{0},Name", base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // Row is the base csv columns followed by the name, written without quoting.
                    r = string.Format("NameUIDMap,{0},{1}", base.ToString("csv", commonTime),
                        Name);
                }
                else
                {
                    // Unknown shortcodes fall back to the readable text.
                    r = ToString(commonTime);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[NUM] Unexpected exception thrown in Name UID Map ToString override (2).", 57017);

            }
            return r;
        }

        #region Property Methods
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        #endregion Property Methods

    }

}

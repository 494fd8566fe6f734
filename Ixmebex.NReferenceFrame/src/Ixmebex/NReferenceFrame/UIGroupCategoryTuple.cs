/*
 * Row type that pairs a custom group category's numeric ID with its name and shared range gate
 * flag, as UIGroupCategoryData does but with the ID added; ToString returns the name for display.
 */
namespace Ixmebex.NReferenceFrame
{
	/// <summary>
	/// Is used to create a database persisted convenience table off the Custom Group category names
	/// </summary>
	public class UIGroupCategoryTuple
	{
		/// <param name="nID">Unique integer ID of this category</param>
		/// <param name="sName">Name of this category</param>
        /// <param name="bSharedRangeGate">Whether the range gate is shared among all in the group, or applies to each individually</param>
        public UIGroupCategoryTuple(long nID, string sName, bool bSharedRangeGate)
		{
			// The constructor accepts any ID, so keeping IDs unique is up to whoever builds the
			// rows.
			ID = nID;
			Name = sName;
            SharedRangeGate = bSharedRangeGate;
		}
		/// <summary>
		/// Unique integer ID of this category
		/// </summary>
		public long ID { get; set; }
		/// <summary>
		/// Name of the Custom Group category
		/// </summary>
		public string Name { get; set; }
        /// <summary>
        /// whether the range gate applies to all in the group, or to each individually
        /// </summary>
        public bool SharedRangeGate { get; set; }

        /// <summary>
        /// Renders the row value as a string when not assigned to a Columns Name
        /// </summary>
        public override string ToString() 
		{
			return Name;
		}
	}
}

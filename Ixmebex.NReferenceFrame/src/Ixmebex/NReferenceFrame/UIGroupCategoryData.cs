/*
 * Holds a custom group category's name and whether one range gate covers the whole group. ToString
 * returns the name, so list and grid controls that call it show the name.
 */
namespace Ixmebex.NReferenceFrame
{
	/// <summary>
	/// Custom Group category data
	/// </summary>
	public class UIGroupCategoryData
	{
		/// <param name="sName">Name of the Custom Group category</param>
        /// <param name="bSharedRangeGate">whether the range gate applies to all in the group, or individually</param>
        public UIGroupCategoryData(string sName, bool bSharedRangeGate)
		{
			// Both values are stored as given with no checks, so a null name makes ToString return
			// null.
			Name = sName;
            SharedRangeGate = bSharedRangeGate;
		}
		/// <summary>
		/// Name of the Custom Group category
		/// </summary>
		public string Name { get; set; }
        /// <summary>
        /// Whether the range gate is shared amongst all members of the group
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

/*
 * Holds a group's strings on CollectionBase, setting each one's Parent to the owning group.
 * Insertions and removals are reported to that group through StringAdded and StringRemoved. The
 * owner must not be null, since the hooks call it directly.
 */
using System.Collections;

namespace Ixmebex.UIControls
{
	public class NavTextStringCollection
		: CollectionBase
	{
		private NavTextGroup m_Parent;

		internal NavTextStringCollection(NavTextGroup owner)
		{
			m_Parent = owner;
		}
		public NavTextString this[int index]
		{
			get
			{
				return List[index] as NavTextString;
			}
			set
			{
				// Replacing an entry goes through CollectionBase's set hooks, not
				// OnInsertComplete, so StringAdded and StringRemoved are not called.
				value.Parent = m_Parent;
				List[index] = value;
			}
		}
		public int Add(NavTextString value)
		{
			value.Parent = m_Parent;
			return List.Add(value);
		}
		public void AddRange(NavTextString[] col)
		{
			foreach (NavTextString txtString in col)
			{
				txtString.Parent = m_Parent;
				Add(txtString);
			}
		}
		public int IndexOf(NavTextString value)
		{
			return List.IndexOf(value);
		}
		public void Insert(int index, NavTextString value)
		{
			value.Parent = m_Parent;
			List.Insert(index, value);
		}
		public void Remove(NavTextString value)
		{
			List.Remove(value);
		}
		public bool Contains(NavTextString value)
		{
			return List.Contains(value);
		}
		protected override void OnInsertComplete(int index, object value)
		{
			(value as NavTextString).Parent = m_Parent;
			base.OnInsertComplete(index, value);
			m_Parent.StringAdded(value as NavTextString);
		}
		/// <summary>
		/// Runs after Remove or RemoveAt; CollectionBase's Clear uses separate hooks, so clearing
		/// reports nothing.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			(value as NavTextString).Parent = null;
			base.OnRemoveComplete(index, value);
			m_Parent.StringRemoved(value as NavTextString);
		}
	}
}

/*
 * Keeps a display's groups in a fixed order. Any group added through the indexer, Add, AddRange or
 * Insert gets the owning INavText as its Parent, the list is re-sorted at once, and the owner is
 * told through GroupAdded. The public Remove reports through GroupRemoved, but RemoveAt, Clear and
 * the explicit ICollection Remove change the list without telling the owner. The owner may be
 * null, in which case groups are parented to null and no calls go out.
 */
using System.Collections;
using System.Collections.Generic;
using Ixmebex.TypeInformation;

namespace Ixmebex.UIControls
{
	public class NavTextGroupCollection : IList<NavTextGroup>
	{
		/// <summary>
		/// May be null.
		/// </summary>
		private INavText m_Parent;

		private List<NavTextGroup> List = new List<NavTextGroup>();
		private NavTextGroupSorter m_NavTextGroupSorter = new NavTextGroupSorter();
		public NavTextGroupCollection(INavText owner)
		{
			m_Parent = owner;
		}

		public NavTextGroup this[int index]
		{
			get
			{
				return List[index];
			}
			set
			{
				// The given index is not kept, because the Sort right after can move the group
				// elsewhere; IndexOf finds where it landed.
				value.Parent = m_Parent;
				List[index] = value;
				Sort();
				if (m_Parent != null)
				{
					m_Parent.GroupAdded(value);
				}
			}
		}

		public void Add(NavTextGroup value)
		{
			value.Parent = m_Parent;
			List.Add(value);
			Sort();
			if (m_Parent != null)
			{
				// Add and both AddRange overloads pass null to GroupAdded, while the indexer and
				// Insert pass the group itself.
				m_Parent.GroupAdded(null);
			}
		}

		public void AddRange(NavTextGroup[] groups)
		{
			foreach (NavTextGroup group in groups)
			{				
				group.Parent = m_Parent;
				List.Add(group);
			}
			// Sorting once after the loop keeps a bulk add to a single List.Sort.
			Sort();
			if (m_Parent != null)
			{
				m_Parent.GroupAdded(null);
			}
		}

		public void AddRange(NavTextGroupCollection groups)
		{
			foreach (NavTextGroup group in groups)
			{
				group.Parent = m_Parent;
				List.Add(group);
			}
			Sort();
			if (m_Parent != null)
			{
				m_Parent.GroupAdded(null);
			}
		}

		public int IndexOf(NavTextGroup value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, NavTextGroup value)
		{
			value.Parent = m_Parent;
			List.Insert(index, value);
			Sort();
			if (m_Parent != null)
			{
				m_Parent.GroupAdded(value);
			}
		}

		public void Remove(NavTextGroup value)
		{
			List.Remove(value);			
			if (m_Parent != null)
			{
				m_Parent.GroupRemoved(value);
			}
		}

		public bool Contains(NavTextGroup value)
		{
			return List.Contains(value);
		}

		public int Count
		{
			get
			{
				return List.Count;
			}
		}

		public void RemoveAt(int index)
		{
			List.RemoveAt(index);
		}

		public void Clear()
		{
			List.Clear();
		}

		public void CopyTo(NavTextGroup[] array, int arrayIndex)
		{
			List.CopyTo(array, arrayIndex);
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}


		public IEnumerator<NavTextGroup> GetEnumerator()
		{
			return List.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return List.GetEnumerator();
		}

		bool ICollection<NavTextGroup>.Remove(NavTextGroup item)
		{
			return List.Remove(item);
		}

		public void Sort()
		{
			// List.Sort is not stable, so groups that compare equal may swap places between sorts.
			List.Sort(m_NavTextGroupSorter);
		}

		/// <summary>
		/// Orders groups by where the runtime type of SourceUID sits in ReferenceFrameOrder.List,
		/// then by GroupLabel; a null group comes first.
		/// </summary>
		private class NavTextGroupSorter : System.Collections.Generic.IComparer<NavTextGroup>
		{
			#region IComparer Members

			public int Compare(NavTextGroup nx, NavTextGroup ny)
			{
				if (nx == null)
				{
					return -1;
				}
				if (ny == null)
				{
					return 1;
				}

				int retVal = 0;

				int nxIndex = ReferenceFrameOrder.List.IndexOf(nx.SourceUID.GetType());
				int nyIndex = ReferenceFrameOrder.List.IndexOf(ny.SourceUID.GetType());

				// Types missing from the order list sort after every listed one. Example: with
				// list [A, B], groups of type B, A and unlisted C sort A, B, C.
				if (nxIndex == -1)
				{
					nxIndex = int.MaxValue;
				}
				if (nyIndex == -1)
				{
					nyIndex = int.MaxValue;
				}

				if (nxIndex < nyIndex)
				{
					retVal = -1;
				}
				else if (nxIndex > nyIndex)
				{
					retVal = 1;
				}
				else
				{
					string strX = nx.GroupLabel;
					string strY = ny.GroupLabel;
					// Within one frame type a null label sorts first, otherwise the
					// culture-sensitive string.Compare decides, e.g. "Aft" before "Bow".
					if (strX != null)
					{
						if (strY != null)
						{
							retVal = string.Compare(strX, strY);
						}
						else
						{
							retVal = 1;
						}
					}
					else
					{
						retVal = (strY == null) ? 0 : -1;
					}
				}
				return retVal;
			}

			#endregion
		}

	}
}

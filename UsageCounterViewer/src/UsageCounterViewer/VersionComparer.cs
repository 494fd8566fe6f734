/*
 * Orders strings descending, ignoring case, by negating string.Compare.
 */
using System.Collections.Generic;

namespace UsageCounterViewer
{
	public class VersionComparer : IComparer<string>
	{
		public int Compare(string sA, string sB)
		{
			return -string.Compare(sA, sB, true);
		}
	}
}

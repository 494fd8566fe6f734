/*
 * An ArrayList whose Insert(IComparable) keeps items sorted by scanning back from the end.
 */
using System;
using System.Collections;

namespace CASIUS
{
	public class OrderedArrayList : ArrayList
	{
		public OrderedArrayList()
		{
			// ArrayList constructor
		}
		
		public void Insert(IComparable newrec)
		{
			int index;
			IComparable nextrec;

			index = this.Count;

			if(index == 0)
			{
				Insert(0, newrec);
				return;
			}

			// Adding 4 to [1,3,5] stops at 3 and inserts at index 2. Adding 3 lands after the
			// existing 3. Adding 0 reaches index 0 and goes first.
			do
			{
				index = index - 1;
				nextrec = this[index] as IComparable;
			} while((nextrec.CompareTo(newrec) > 0) && (index > 0));

			if(nextrec.CompareTo(newrec) > 0)
			{
				Insert(0, newrec);
				return;
			}
			else
			{
				Insert(index + 1, newrec);
				return;
			}
		}
	}

}

/*
 * Supplies an IComparer ordering for NavTabPage collections, such as one passed to List.Sort.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.CASIUS.UIControls
{
    public class NavTabPageComparer : System.Collections.Generic.IComparer<NavTabPage>
    {
        public int Compare(NavTabPage x, NavTabPage y)
        {
            if (x==null ||y==null)
            {
                throw new System.ArgumentException();
            }
            // Uses a culture-sensitive, case-sensitive comparison, and a null Text sorts before
            // any string.
            return String.Compare(x.Text , y.Text);
        }

    }
}

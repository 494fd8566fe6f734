/*
 * A scope, per thread, in which SuperDelegate fires are held back. While any transaction is open
 * on a thread, every Fire made on that thread is only recorded. When the outermost transaction is
 * disposed, each SuperDelegate fired in it dispatches everything recorded for it at once, in the
 * order fired, so each subscriber receives the changes of the whole scope together. Nested scopes
 * simply extend the outermost one.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;

    public sealed class SuperDelegateTransaction : IDisposable
    {
        [ThreadStatic]
        private static int s_nDepth;

        [ThreadStatic]
        private static List<SuperDelegate> s_Fired;

        [ThreadStatic]
        private static Dictionary<SuperDelegate, List<KeyValuePair<object, EventArgs>>> s_Held;

        private bool m_bDisposed;

        public SuperDelegateTransaction()
        {
            s_nDepth++;
        }

        /// <summary>
        /// Records the fire and returns true when a transaction is open on this thread.
        /// </summary>
        internal static bool Defer(SuperDelegate superDelegate, object sender, IList<EventArgs> eaList)
        {
            if (s_nDepth == 0)
            {
                return false;
            }

            if (s_Held == null)
            {
                s_Held = new Dictionary<SuperDelegate, List<KeyValuePair<object, EventArgs>>>();
                s_Fired = new List<SuperDelegate>();
            }

            List<KeyValuePair<object, EventArgs>> items;

            if (!s_Held.TryGetValue(superDelegate, out items))
            {
                items = new List<KeyValuePair<object, EventArgs>>();
                s_Held.Add(superDelegate, items);
                s_Fired.Add(superDelegate);
            }

            foreach (EventArgs ea in eaList)
            {
                items.Add(new KeyValuePair<object, EventArgs>(sender, ea));
            }

            return true;
        }

        public void Dispose()
        {
            if (m_bDisposed)
            {
                return;
            }

            m_bDisposed = true;

            if (--s_nDepth > 0 || s_Held == null)
            {
                return;
            }

            List<SuperDelegate> fired = s_Fired;
            Dictionary<SuperDelegate, List<KeyValuePair<object, EventArgs>>> held = s_Held;
            s_Fired = null;
            s_Held = null;

            foreach (SuperDelegate superDelegate in fired)
            {
                superDelegate.Dispatch(held[superDelegate]);
            }
        }
    }
}

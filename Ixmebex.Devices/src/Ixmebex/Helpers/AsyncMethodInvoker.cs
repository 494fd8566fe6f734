/*
 * Runs a one-argument method on a thread-pool worker: Execute starts the delegate with the stored
 * argument through BeginInvoke and returns true at once (the call has started). The completion
 * callback receives the remoting AsyncResult, from which it takes the same delegate to collect the
 * result (and any exception) with EndInvoke.
 */
using System;

namespace Ixmebex.Helpers
{
    public class AsyncMethodInvoker<T, TResult>
    {
        private readonly T m_Argument;
        private readonly GenericDelegate<T, TResult> m_Method;
        private readonly AsyncCallback m_Callback;

        public AsyncMethodInvoker(T argument, GenericDelegate<T, TResult> method, AsyncCallback callback)
        {
            m_Argument = argument;
            m_Method = method;
            m_Callback = callback;
        }

        public bool Execute()
        {
            m_Method.BeginInvoke(m_Argument, m_Callback, null);
            return true;
        }
    }
}

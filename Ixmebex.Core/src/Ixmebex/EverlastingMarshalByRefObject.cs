/*
 * Remoting base whose objects never expire, since InitializeLifetimeService returns null, giving
 * an infinite lease.
 */
namespace Ixmebex
{
    using System;

    [Serializable]
    public class EverlastingMarshalByRefObject : MarshalByRefObject
    {
        protected EverlastingMarshalByRefObject()
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

/*
 * Signature of every SuperDelegate subscriber: the sender and the batch of event arguments
 * gathered since the subscriber was last called.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;

    public delegate void BaseSuperDelegate(object sender, IList<EventArgs> eaList);
}

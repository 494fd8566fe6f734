/*
 * Raised by the beacon type selector with the chosen tile's type, label and transducer support, or
 * with null, null and None when the selection is cleared.
 */
using System;

namespace Ixmebex.BeaconSetup
{
    public delegate void BeaconSelectedDelegate(object sender, Type selectedType, string name, BeaconTransducerSupport transducerSupport);
}

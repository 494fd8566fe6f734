/*
 * Identifies transceivers of this model by a UID value, and adds a fixed display name, a Base64
 * text form and one hash for the whole type.
 */
namespace Ixmebex.TCVRs.GDT
{
    using Ixmebex.UID;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class GDTTransceiverUID : TransceiverDeviceUID
    {
        public GDTTransceiverUID()
        {
        }

        public GDTTransceiverUID(long nValue) : base(nValue)
        {
        }

        public GDTTransceiverUID(UIDType tUID) : base(tUID)
        {
        }

        public static string Name =>
            "G.D.T USBL";

        public override string ToString()
        {
            return $"GDTTransceiverUID: {this.ValueAsBase64String()}";
        }

        /// <summary>
        /// Hashes the type name, so every instance gives the same value whatever its UID.
        /// </summary>
        public override int GetStaticHashCode()
        {
            return base.GetType().ToString().GetHashCode();
        }

        public static List<Type> GetDerivedTypes()
        {
            return new List<Type>{typeof(GDTTransceiverUID)};
        }
    }
}

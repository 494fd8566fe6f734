/*
 * Two UIDs kept together as one key, for instance a frame and the frame its readings are
 * relative to. Pairs are equal when both UIDs are equal in the same order, so they can key
 * dictionaries.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class UIDPair
    {
        public UIDPair(BaseUID uid1, BaseUID uid2)
        {
            UID1 = uid1;
            UID2 = uid2;
        }

        public BaseUID UID1 { get; }

        public BaseUID UID2 { get; }

        public override bool Equals(object obj)
        {
            UIDPair other = obj as UIDPair;
            return other != null && other.UID1 == UID1 && other.UID2 == UID2;
        }

        public override int GetHashCode()
        {
            int hash1 = (UID1 == null) ? 0 : UID1.GetHashCode();
            int hash2 = (UID2 == null) ? 0 : UID2.GetHashCode();
            return (hash1 * 397) ^ hash2;
        }
    }
}

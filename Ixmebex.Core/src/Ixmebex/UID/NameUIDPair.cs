/*
 * A display name with the UID it stands for, used as the items of selection lists (attitude,
 * heading and depth sources, waypoints, monitored objects). The UID may be null for an entry that
 * names no object. Pairs with the same name and UID are equal, and the text shown for a pair is
 * its name.
 */
using System;

namespace Ixmebex.UID
{
    [Serializable]
    public class NameUIDPair
    {
        public NameUIDPair(string sName, BaseUID uid)
        {
            Name = sName;
            UID = uid;
        }

        public NameUIDPair(BaseUID uid, string sName) : this(sName, uid)
        {
        }

        public string Name { get; }

        public BaseUID UID { get; }

        public override bool Equals(object obj)
        {
            NameUIDPair other = obj as NameUIDPair;
            return other != null && other.Name == Name && other.UID == UID;
        }

        public override int GetHashCode()
        {
            int nameHash = (Name == null) ? 0 : Name.GetHashCode();
            int uidHash = (UID == null) ? 0 : UID.GetHashCode();
            return (nameHash * 397) ^ uidHash;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

/*
 * Display name with a numeric ID, used as a combo, menu or table item: the item shows its name
 * and the selection is read back through the ID.
 */
namespace Ixmebex.Helpers
{
    public class NameIDPair
    {
        public NameIDPair(string name, long id)
        {
            Name = name;
            ID = id;
        }

        public string Name { get; set; }

        public long ID { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

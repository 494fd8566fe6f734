/*
 * Deep-copies a serializable object by writing it to memory with the binary formatter and reading
 * it back, so the copy keeps the object's own type and every field, down to the objects it holds.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cloning
{
    public static class CloneHelper<T> where T : class
    {
        public static T Clone(T source)
        {
            if (source == null)
            {
                return null;
            }
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}

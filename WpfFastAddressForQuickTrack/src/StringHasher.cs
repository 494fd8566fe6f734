/// <summary>
/// Hashes a string with 32-bit FNV-1a over its UTF-16 chars; null returns zero, empty returns the
/// offset basis.
/// </summary>
internal sealed class StringHasher
{
    internal static uint ComputeStringHash(string s)
    {
        uint num = 0u;
        if (s != null)
        {
            num = 2166136261u;
            for (int i = 0; i < s.Length; i++)
            {
                num = ((uint)s[i] ^ num) * 16777619u;
            }
        }
        return num;
    }

}

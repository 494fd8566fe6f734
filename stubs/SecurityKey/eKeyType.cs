/*
 * Stand-in for the USB security-key library: the kind of key attached. Only NoKey can occur here.
 */
namespace Ixmebex.Security
{
    public enum eKeyType
    {
        NoKey
    }
}

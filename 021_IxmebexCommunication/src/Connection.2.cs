namespace Ixmebex.Communication
{
}

namespace Ixmebex.UIControls
{
}

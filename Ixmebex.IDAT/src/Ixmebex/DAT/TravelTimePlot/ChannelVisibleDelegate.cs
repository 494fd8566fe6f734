/*
 * Signature for reporting that a channel's visibility changed.
 */
namespace Ixmebex.DAT.TravelTimePlot
{
   public delegate void ChannelVisibleDelegate(string sChName, bool Visible);
}

/*
 * Holds layer records as a list with a name lookup.
 */
using System.Collections.Generic;

namespace Ixmebex.Dxf
{
  public class DL_LayerContainer : List<DL_LayerData>
  {
    #region Find()

    /// <summary>
    ///  Find the specified layer.
    /// </summary>
    public DL_LayerData Find(string name)
    {
      DL_LayerData layer = null;

      List<DL_LayerData> results = FindAll(ly => string.Compare(ly.Name, name, System.StringComparison.OrdinalIgnoreCase) == 0);

      // The match ignores case, and both no match and a duplicated name leave the result null.
      if (results.Count == 1)
      {
        layer = results[0];
      }

      return layer;
    }

    #endregion // Find()
  }
}

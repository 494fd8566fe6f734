/*
 * Holds block definitions and finds one by name ignoring case, returning null when no block or
 * more than one block matches.
 */
using System.Collections.Generic;

namespace Ixmebex.Dxf
{
  public class DL_BlockContainer : List<DL_BlockData>
  {
    public DL_BlockData Find(string name)
    {
      DL_BlockData block = null;

      List<DL_BlockData> results = FindAll(x => string.Compare(x.Name, name, System.StringComparison.OrdinalIgnoreCase) == 0);

      if (results.Count == 1)
      {
        block = results[0];
      }

      return block;
    }
  }
}

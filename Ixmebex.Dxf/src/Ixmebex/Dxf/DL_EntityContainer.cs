/*
 * Holds drawing entities as a list and applies operations across all of them. Offset shifts each
 * entity, and CalculateExtent folds each entity's own bounds into overall minimum and maximum
 * values on three axes.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Dxf
{
  public class DL_EntityContainer : List<DL_Entity>
  {
    public void Offset(double ox, double oy, double oz)
    {
      foreach (DL_Entity entity in this)
      {
        entity.Offset(ox, oy, oz);
      }
    }

    public void CalculateExtent(ref double dOverallMinX,
                                ref double dOverallMinY,
                                ref double dOverallMinZ,
                                ref double dOverallMaxX,
                                ref double dOverallMaxY,
                                ref double dOverallMaxZ)
    {
      // An empty list returns without writing, so the caller's ref variables keep whatever they
      // held.
      if (Count == 0)
      {
        return;
      }

      // Seeding with the extreme values lets the first entity's bounds replace them: x ranges 1 to
      // 3 and -2 to 2 give -2 to 3.
      dOverallMinX = double.MaxValue;
      dOverallMinY = double.MaxValue;
      dOverallMinZ = double.MaxValue;
      dOverallMaxX = double.MinValue;
      dOverallMaxY = double.MinValue;
      dOverallMaxZ = double.MinValue;

      foreach (DL_Entity entity in this)
      {
        // The locals start at the extreme values before each call, so any bound an entity leaves
        // unwritten takes no part.
        double dlocalMinX = double.MaxValue;
        double dlocalMinY = double.MaxValue;
        double dlocalMinZ = double.MaxValue;

        double dlocalMaxX = double.MinValue;
        double dlocalMaxY = double.MinValue;
        double dlocalMaxZ = double.MinValue;

        entity.CalculateExtent(ref dlocalMinX, ref dlocalMinY, ref dlocalMinZ, ref dlocalMaxX, ref dlocalMaxY, ref dlocalMaxZ);

        dOverallMinX = Math.Min(dlocalMinX, dOverallMinX);
        dOverallMaxX = Math.Max(dlocalMaxX, dOverallMaxX);
        dOverallMinY = Math.Min(dlocalMinY, dOverallMinY);
        dOverallMaxY = Math.Max(dlocalMaxY, dOverallMaxY);
        dOverallMinZ = Math.Min(dlocalMinZ, dOverallMinZ);
        dOverallMaxZ = Math.Max(dlocalMaxZ, dOverallMaxZ);
      }
    }
  }
}

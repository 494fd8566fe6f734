/*
 * Treats lists of nodes as equal when their NodeID values match in the same order or in reverse
 * order. The hash combines each position with its mirror position, so a list and its reverse
 * always get the same hash and can serve as the same dictionary key.
 */
using System.Collections.Generic;
using Ixmebex.Observations;
using System;
using Ixmebex.UID;


namespace Ixmebex.TrackerObservations
{
  public class NodeList : List<INode>
  {
    public static bool operator ==(NodeList a, NodeList b)
    {
      // The cast to object avoids calling this operator recursively. Two nulls compare equal, and
      // a null never equals a non-null list.
      if ((object)a != null)
        return a.Equals(b);
      else
        return (object)b == null;
    }

    public static bool operator !=(NodeList a, NodeList b)
    {
      return (!(a == b));
    }

    /// <summary>
    /// Compares two node lists. They are conseidered equal if they are
    /// identical in the order they appear in the list OR if they are identical
    /// in the reverse order.
    /// </summary>
    /// <param name="o">Object to compare to.</param>
    /// <returns>True if lists are equal.</returns>
    public override bool Equals(object o)
    {
      NodeList list = o as NodeList;
      // `list == null` goes through the overloaded operator, which returns true for a null list
      // without recursing.
      if (list == null) return false;
      if (this.Count != list.Count) return false;
      bool straightOrder = true;
      bool reverseOrder = true;
      // Two empty lists never enter the loop, so both flags stay true and the lists compare equal.
      int lastIndex = this.Count - 1;
      for (int i = 0; i <= lastIndex; i++)
      {
        if (this[i].NodeID.Value != list[i].NodeID.Value)
          straightOrder = false;
        if (this[i].NodeID.Value != list[lastIndex - i].NodeID.Value)
          reverseOrder = false;
      }
      return (straightOrder || reverseOrder);
    }

    /// <summary>
    /// Generates a hash value for the node list that is the same for
    /// lists holding the same NodeIDs in reverse order.
    /// </summary>
    /// <returns>Hash value.</returns>
    public override int GetHashCode()
    {
      ulong rVal = 0;
      int lastIndex = this.Count - 1;
      // Example for IDs [1,2,3]: i=0 gives 1^3=2, i=1 gives 2^(2<<1)=6, and i=2 gives
      // 6^(3<<2)^(1<<2)=14. For [3,2,1] the same steps also give 14.
      for (int i = 0; i <= lastIndex; i++)
      {
        INode id = this[i];
        ulong tempVal = (ulong)(id.NodeID.Value);
        rVal ^= RotateLeft(tempVal, i);
        id = this[lastIndex - i];
        // When a position mirrors itself, such as the middle element, it is XORed in only once,
        // because a second XOR would cancel it out.
        if (this[i].NodeID.Value != id.NodeID.Value)
        {
          tempVal = (ulong)(id.NodeID.Value);
          rVal ^= RotateLeft(tempVal, i);
        }
      }
      // Keeps only the low 32 bits of the combined value.
      return (int)rVal;
    }

    private static ulong RotateLeft(ulong value, int count)
    {
      // When count is 0, `value >> 64` works as a shift by 0 because C# masks ulong shift counts
      // to six bits, so the result is just value.
      return (value << count) | (value >> (64 - count));
    }
  }
}

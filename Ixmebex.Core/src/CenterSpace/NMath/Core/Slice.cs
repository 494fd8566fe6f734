/*
 * Slice stores a start, a count and a step size, or sets a flag meaning every index; the
 * parameterless constructor and the static All property set that flag, the other constructors
 * clear it.
 */
namespace CenterSpace.NMath.Core {
  using System;

  /// <summary>
  /// Allows specification of a range of indices. 
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  public class Slice {

    /// <summary> Create a slice of all indicies. </summary>
    public Slice() {
      // Number is left at 0 here, so the count alone does not describe an all-indices slice.
      m_bAll = true;
      Start = 0;
      Stride = 1;
    }

    /// <summary> Create a slice starting at index <paramref name="nStart"/>
    /// of size <paramref name="nNumber"/>. </summary>
    /// <param name="nStart"> Starting index </param>
    /// <param name="nNumber"> Number of consecutive indices </param>
    public Slice( int nStart, int nNumber ) {
      Start = nStart;
      Number = nNumber;
      // A stride of 1 picks consecutive indices: Start 2 and Number 3 give 2, 3, 4.
      Stride = 1;
      m_bAll = false;
    }

    /// <summary> Create a slice starting at index <paramref name="nStart"/>
    /// of size <paramref name="nNumber"/> with stride
    /// <paramref name="nStride"/>. </summary>
    /// <param name="nStart"> Starting index </param>
    /// <param name="nNumber"> Number of indices </param>
    /// <param name="nStride"> Step size </param>
    public Slice( int nStart, int nNumber, int nStride ) {
      Start = nStart;
      Number = nNumber;
      // Indices run Start, Start+Stride, and so on: Start 1, Number 3, Stride 2 give 1, 3, 5. No
      // value is range-checked.
      Stride = nStride;
      m_bAll = false;
    }

    /// <summary> Starting index</summary>
    public int Start { get; set; }

    /// <summary> Number of indices</summary>
    public int Number { get; set; }

    /// <summary> Stride step size </summary>
    public int Stride { get; set; }

    #region Read-Only Properties
    internal bool IsAll { get { return m_bAll; } }
    /// <summary>Gets a <see cref="Slice"/> of all indices.</summary>
    public static Slice All { get { return new Slice(); } }
    #endregion

    #region Protected Data
    /// <summary>
    /// The property setters never change this flag.
    /// </summary>
    protected bool m_bAll;
    #endregion
  }

}

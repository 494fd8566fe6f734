/*
 * Keeps a per-item validity flag alongside each value of an NMath double vector, in a bool array
 * the same length as the vector. Two small indexer objects bound to the instance expose the values
 * and the flags. Writing a value through the value indexer also marks it valid, while writing
 * through the vector's own indexer leaves the flag untouched. Flags travel with the values through
 * binary serialization, XML save and load, cloning into a subclass and equality. Vectors built
 * from values or copied start all valid; vectors built from a size start as zeros, all invalid.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.ComponentModel;
using CenterSpace.NMath.Core;

namespace Ixmebex.Generic.DataTypes.Primitives
{
  /// <summary>
  /// A Double Vector which also has a Boolean array indicating which items in the vector are Valid.
  /// </summary>
  [Serializable]
  public class ValidDoubleVector : CenterSpace.NMath.Core.DoubleVector
  {

    /// <summary>
    /// Parallel to the base vector: entry i is true when item i holds a valid value. Every public
    /// constructor sizes it to the vector's length, and ToString and SaveToXML take their item
    /// count from it.
    /// </summary>
    protected bool[] m_ValidArray;

    // a class that set/gets from an existing double[] array
    private ArrayIndexerValue m_arrayIndexerValue;
    /// <summary>
    /// Both indexer objects hold a reference back to this instance. GetObjectData does not write
    /// them, so each constructor that builds a usable vector creates them afresh.
    /// </summary>
    private ArrayIndexerValid m_arrayIndexerValid;

    private ValidDoubleVector()
    {
    }

    #region Sserialization / Clone

    /// <summary>
    /// Deserialize a new ValidDoubleVector
    /// </summary>
    /// <param name="si"></param>
    /// <param name="context"></param>
    public ValidDoubleVector( SerializationInfo si, StreamingContext context )
      : base( si, context )
    {
      // Copies the stored flags into a new array; when the stored array is null or empty,
      // m_ValidArray is a new all-false array of the vector's length.
      bool[] boolarr = si.GetValue( "ValidArray", typeof( bool[] ) ) as bool[];
      if ( ( boolarr != null ) && ( boolarr.Length > 0 ) )
      {
        m_ValidArray = new bool[boolarr.Length];
        for ( int i = 0; i < boolarr.Length; i++ )
        {
          m_ValidArray[i] = boolarr[i];
        }
      }
      else
      {
        m_ValidArray = new bool[Length];
      }
      // Rebuilt here because serialization stores only the values and the flag array.
      m_arrayIndexerValid = new ArrayIndexerValid( this );
      m_arrayIndexerValue = new ArrayIndexerValue( this );
    }

    /// <summary>
    /// Clone into a derived class.
    /// </summary>
    /// <param name="c">The derived class to Clone into.</param>
    protected virtual void Clone( ValidDoubleVector c )
    {
      // Copies values and flags item by item for c's length, so this vector must have at least as
      // many items as c; items past c's length are not copied.
      int nLength = c.Length;
      for ( int i = 0; i < nLength; i++ )
      {
        c[i] = this[i];
        c.ValidArray[i] = ValidArray[i];
      }
    }

    /// <summary>
    /// Clone this object.
    /// </summary>
    /// <returns>Returns a copy of this object.</returns>
    public virtual ValidDoubleVector Clone()
    {
      // Goes through the copy constructor, which copies the values, then copies the flags.
      ValidDoubleVector c = new ValidDoubleVector( this );
      System.Array.Copy( m_ValidArray, c.m_ValidArray, m_ValidArray.Length );
      return c;
    }

    /// <summary>
    /// Serialize the object.
    /// </summary>
    /// <param name="si"></param>
    /// <param name="ctx"></param>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );

      // Writes a fresh copy of the flags under the key ValidArray, which the deserialization
      // constructor reads back.
      bool[] boolarr = new bool[m_ValidArray.Length];
      for ( int i = 0; i < m_ValidArray.Length; i++ )
      {
        boolarr[i] = m_ValidArray[i];
      }
      si.AddValue( "ValidArray", boolarr, boolarr.GetType() );
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Create a ValidDoubleVector from an array.
    /// </summary>
    /// <param name="vals">double array to create the vector from.</param>
    public ValidDoubleVector( double[] vals )
      : base( vals )
    {
      // Every item built from a plain array starts valid.
      m_ValidArray = new bool[vals.Length];
      MakeAllValid();

      m_arrayIndexerValid = new ArrayIndexerValid( this );
      m_arrayIndexerValue = new ArrayIndexerValue( this );
    }

    /// <summary>
    /// Create a Valid Double Vector from a valid double vector.
    /// </summary>
    /// <param name="val">The valid double vector to create from.</param>
    public ValidDoubleVector( ValidDoubleVector val )
      : base( val.Length )
    {
      // Only the values are copied; the flags of val are not read, and MakeAllValid below marks
      // every item of the new vector valid.
      ValidDoubleVector tmp = val;
      int nLength = tmp.Length;
      for ( int i = 0; i < nLength; i++ )
      {
        this[i] = tmp[i];
      }
      m_ValidArray = new bool[nLength];
      MakeAllValid();

      m_arrayIndexerValid = new ArrayIndexerValid( this );
      m_arrayIndexerValue = new ArrayIndexerValue( this );
    }

    /// <summary>
    /// Create a Valid Double Vector from a valid double vector.
    /// </summary>
    /// <param name="val">The valid double vector to create from.</param>
    public ValidDoubleVector( ref ValidDoubleVector val )
      : base( val.Length )
    {
      // Same steps as the constructor above; the ref changes only how the argument is passed, not
      // what is copied.
      ValidDoubleVector tmp = val;
      int nLength = tmp.Length;
      for ( int i = 0; i < nLength; i++ )
      {
        this[i] = tmp[i];
      }
      m_ValidArray = new bool[nLength];
      MakeAllValid();

      m_arrayIndexerValid = new ArrayIndexerValid( this );
      m_arrayIndexerValue = new ArrayIndexerValue( this );
    }

    /// <summary>
    /// Create an invalid double vector of length nSize.
    /// </summary>
    /// <param name="nSize"></param>
    public ValidDoubleVector( int nSize )
      : base( nSize )
    {
      // Example: nSize 3 gives values 0, 0, 0 with all three flags false.
      for ( int i = 0; i < nSize; i++ )
      {
        this[i] = 0.0;
      }
      m_ValidArray = new bool[nSize];
      MakeAllInValid();

      m_arrayIndexerValid = new ArrayIndexerValid( this );
      m_arrayIndexerValue = new ArrayIndexerValue( this );
    }

    /// <summary>
    /// Create a double vector from a XmlElement. Assumes the node Count == the size of the vector.
    /// </summary>
    /// <param name="e">The XmlElement with the values of the vector.</param>
    public ValidDoubleVector( XmlElement e )
      : base( e.ChildNodes.Count )
    {
      // LoadFromXML reads only when e's name equals this type's full name, such as
      // Ixmebex.Generic.DataTypes.Primitives.ValidDoubleVector. Otherwise nothing is read and
      // m_ValidArray stays null.
      LoadFromXML( e );
      m_arrayIndexerValid = new ArrayIndexerValid( this );
      m_arrayIndexerValue = new ArrayIndexerValue( this );
    }
    #endregion

    #region Serialization to / from XML

    /// <summary>
    /// Create a vector from an XmlElement, with nodes equal to the original vector.
    /// Reads it's children into arrays.
    /// </summary>
    /// <param name="e">The XmlElement with the child nodes.</param>
    public virtual void LoadFromXML( XmlElement e )
    {
      // GetType gives the runtime type, so a subclass instance expects its own full type name. A
      // mismatch is skipped silently, and the result of LoadVectorFromXML is discarded.
      if ( e.Name.Equals( this.GetType().ToString() ) )
      {
        LoadVectorFromXML( e );
      }
    }

    /// <summary>
    /// Save the contents of this vector to an XmlElement.
    /// </summary>
    /// <param name="doc">The XmlDocument to save to.</param>
    /// <param name="e">The XmlElement to save to.</param>
    public virtual void SaveToXML( ref XmlDocument doc, ref XmlElement e )
    {
      // Adds one child element named with the full type name, holding one Item element per flag
      // entry. Example: values 1.5 and 2 with flags true and false give two Item elements, one
      // with Value 1.5 and Valid true, the other with Value 2 and Valid false.
      XmlElement item = doc.CreateElement( this.GetType().ToString() );
      e.AppendChild( item );

      int nLength = m_ValidArray.Length;
      for ( int i = 0; i < nLength; i++ )
      {
        XmlElement vectorItem = doc.CreateElement( "Item" );
        item.AppendChild( vectorItem );
        SaveToVectorItemXML( i, ref doc, ref vectorItem );
      }
    }
    #endregion

    #region Array Mgmt - ToString, make all Valid/InValid
    /// <summary>
    /// Convert this vector to a string where each value is printed according to the format string.
    /// </summary>
    /// <param name="sFormat">The double to string format to apply to each item in the vector.</param>
    /// <returns>Returns the vector as a string where each item is conerted as specified by the format.</returns>
    public virtual string ToString( string sFormat )
    {
      // Each value is formatted in the current culture. Example: values 1.5 and 2 with format F1
      // give [ 1.5 2.0 ] in an English culture.
      string s = "[ ";
      int nLength = m_ValidArray.Length;
      for ( int i = 0; i < nLength; i++ )
      {
        s += this[i].ToString( sFormat ) + " ";
      }
      s += "]";
      return s;
    }

    /// <summary>
    /// Accessor for the values of the vector.
    /// </summary>
    [Description( "Value" )]
    [Category( "ValidDoubleVector" )]
    [DefaultValue( 0 )]
    public ArrayIndexerValue Value
    {
      // Replacing the indexer object changes what Value returns but not the stored values or
      // flags.
      set { m_arrayIndexerValue = value; }
      get { return m_arrayIndexerValue; }
    }

    /// <summary>
    /// Accessor for the items in the ValidArray.
    /// </summary>
    [Description( "Valid" )]
    [Category( "ValidDoubleVector" )]
    [ReadOnly( true )]
    [DefaultValue( false )]
    public ArrayIndexerValid Valid
    {
      get { return m_arrayIndexerValid; }
    }

    /// <summary>
    /// Test all items in the ValidArray.
    /// </summary>
    [Description( "All Values are Valid" )]
    [Category( "ValidDoubleVector" )]
    [ReadOnly( true )]
    [DefaultValue( 0 )]
    public bool AllValid
    {
      get
      {
        // An empty vector counts as all valid; the loop returns false at the first invalid flag.
        int nLength = m_ValidArray.Length;
        for ( int i = 0; i < nLength; i++ )
        {
          if ( !m_ValidArray[i] )
          {
            return false;
          }
        }
        return true;
      }
      set
      {
        // Writes the assigned true or false to every flag, without touching the values.
        int nLength = m_ValidArray.Length;
        for ( int i = 0; i < nLength; i++ )
        {
          m_ValidArray[i] = value;
        }
      }
    }

    // these methods are declared protected so that they can be called from a derived class.
    /// <summary>
    /// Make all values of the valid array true.
    /// </summary>
    protected void MakeAllValid()
    {
      int nLength = m_ValidArray.Length;
      for ( int i = 0; i < nLength; i++ )
      {
        m_ValidArray[i] = true;
      }
    }

    /// <summary>
    /// Make all values of the valid array false.
    /// </summary>
    protected void MakeAllInValid()
    {
      int nLength = m_ValidArray.Length;
      for ( int i = 0; i < nLength; i++ )
      {
        m_ValidArray[i] = false;
      }
    }
    #endregion

    #region Serialization to/from XML - Protected

    /// <summary>
    /// Save the item at index nIndex as an XmlElement.
    /// </summary>
    /// <param name="nIndex">The index to save.</param>
    /// <param name="doc">The XmlDocument to save to.</param>
    /// <param name="e">The XmlElement to save into.</param>
    protected void SaveToVectorItemXML( int nIndex, ref XmlDocument doc, ref XmlElement e )
    {
      XmlAttribute att = doc.CreateAttribute( "Value" );
      // R keeps enough digits for the double to parse back to the same value, and the invariant
      // culture keeps a dot as the decimal separator on any machine.
      att.Value = this[nIndex].ToString( "R", System.Globalization.CultureInfo.InvariantCulture );
      e.Attributes.Append( att );

      att = doc.CreateAttribute( "Valid" );
      // bool.ToString gives True or False; lower-casing writes true or false, which bool.TryParse
      // reads back regardless of case.
      att.Value = m_ValidArray[nIndex].ToString( System.Globalization.CultureInfo.InvariantCulture ).ToLowerInvariant();
      e.Attributes.Append( att );
    }

    /// <summary>
    /// Read the items from the XmlElement into the vector & array - checking the sizes before hand.
    /// </summary>
    /// <param name="e">The XmlElement to read from.</param>
    protected virtual bool LoadVectorFromXML( XmlElement e )
    {
      // Counts every child node, including non-element children such as comments, so such nodes
      // still take a slot in the vector.
      int nCount = e.ChildNodes.Count;
      if ( Length != nCount )
      {
        Resize( nCount );
      }
      // A fresh all-false array, so any slot not filled below stays invalid.
      m_ValidArray = new bool[nCount];
      XmlNodeList allItems = e.ChildNodes;

      bool bRet = true;
      // Reads items by position, not by element name. The loop stops at the first item that lacks
      // an attribute or fails to parse; items already read keep their new values.
      for ( int i = 0; ( i < nCount ) && ( bRet ); i++ )
      {
        // A non-element child is skipped, leaving its value as it was and its flag false.
        XmlElement item = allItems[i] as XmlElement;
        if ( item != null )
        {
          double d = -1.0;
          bool valid = false;
          if ( ( item.Attributes["Value"] != null ) && ( item.Attributes["Valid"] != null ) )
          {
            // Example: Value 1.5 with Valid true sets item i to 1.5 and its flag to true; Value
            // abc makes bRet false, which ends the loop with item i unchanged.
            bRet = double.TryParse( item.Attributes["Value"].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d ) &&
                   bool.TryParse( item.Attributes["Valid"].Value, out valid );
          }
          else
          {
            bRet = false;
          }
          if ( bRet )
          {
            this[i] = d;
            m_ValidArray[i] = valid;
          }
        }
      }
      // True only when every element child had both attributes and parsed.
      return bRet;
    }
    #endregion


    /// <summary>
    /// Returns the array.
    /// </summary>
    public bool[] ValidArray
    {
      // Returns the live array, so changing its entries changes this vector's flags directly.
      get { return m_ValidArray; }
    }


    #region Equals and == !=

    /// <summary>
    /// We have the struct - this makes the equals etc.
    /// </summary>
    /// <param name="v">The value to test equals with.</param>
    /// <returns>Returns true if 'this == v', false otherwise.</returns>
    public virtual bool Equals( ValidDoubleVector v )
    {
      bool b = false;
      ValidDoubleVector vec = v;
      if ( vec != null )
      {
        // first test the static parts...
        b = base.Equals( (object)vec );
        // The base comparison decides the values; the flags are then compared pairwise over this
        // vector's length, stopping at the first difference. The vec != null test goes through the
        // operators below, which give true for any non-null vec.
        int nLen = m_ValidArray.Length;
        for (int i = 0; (i < nLen) && (b); i++)
        {
          if (m_ValidArray[i] != vec.ValidArray[i])
          {
            b = false;
          }
        }
      }
      return b;
    }

    /// <summary>
    /// Test if v == w.
    /// </summary>
    /// <param name="v">First operator.</param>
    /// <param name="w">Second operator.</param>
    /// <returns>Returns true if v == w, false otherwise.</returns>
    public static bool operator==( ValidDoubleVector v, ValidDoubleVector w )
    {
      // Casting to object compares references without calling this operator again. With w
      // non-null, w.Equals(v) gives false for a null v; with w null, the result is true only when
      // v is null too.
      if ( null != (object)w )
      {
        return w.Equals( v );
      }

      return null == (object)v;
    }

    /// <summary>
    /// Test if v != w.
    /// </summary>
    /// <param name="v">First operator.</param>
    /// <param name="w">Second operator.</param>
    /// <returns>Returns true if v != w, false otherwise.</returns>
    public static bool operator !=( ValidDoubleVector v, ValidDoubleVector w)
    {
      return !(v == w);
    }

    /// <summary>
    /// Overriden Equals.
    /// </summary>
    /// <param name="o">The object this object is being tested against with Equals.</param>
    /// <returns>Returns true if 'this == o', false otherwise.</returns>
    public override bool Equals( Object o )
    {
      // Only another ValidDoubleVector, including a subclass, can compare equal; any other type
      // gives false.
      if ( o == null ) return false;
      ValidDoubleVector y = o as ValidDoubleVector;
      if ( null == y ) return false;
      return Equals(y);
    }

    /// <summary>
    /// Google recommended to fix the warning about using == (returns a hashcode)
    /// </summary>
    /// <returns>HashCode.</returns>
    public override int GetHashCode()
    {
      int h = base.GetHashCode();
      for ( int i = 0; i < m_ValidArray.Length; i++ )
      {
        h = h * 31 + ( m_ValidArray[i] ? 1 : 0 );
      }
      return h;
    }
    #endregion


    /// <summary>
    /// This class is used by the above to index the Valid array.
    /// </summary>
    public class ArrayIndexerValid
    {
      /// <summary>
      /// Create an index into the class.
      /// </summary>
      /// <param name="arrayOwner"></param>
      public ArrayIndexerValid( ValidDoubleVector arrayOwner )
      {
        m_arrayOwner = arrayOwner;
      }

      /// <summary>
      /// Gets or sets the valid flag at the given index.
      /// </summary>
      /// <param name="index">The index of the item.</param>
      /// <returns>The valid flag of the item.</returns>
      public bool this[int index]
      {
        get
        {
          // Reads and writes the owner's flag array directly, so an index outside it throws as it
          // would for any array.
          return m_arrayOwner.m_ValidArray[index];
        }

        set
        {
          m_arrayOwner.m_ValidArray[index] = value;
        }
      }

      private ValidDoubleVector m_arrayOwner;
    }

    /// <summary>
    /// Accessor for the parent classes vector.
    /// </summary>
    public class ArrayIndexerValue
    {
      /// <summary>
      /// Create the indexer.
      /// </summary>
      /// <param name="arrayOwner"></param>
      public ArrayIndexerValue( ValidDoubleVector arrayOwner )
      {
        m_arrayOwner = arrayOwner;
      }

      /// <summary>
      /// Gets or sets the value at the given index; setting it marks the item valid.
      /// </summary>
      /// <param name="index">The index of the item.</param>
      /// <returns>The value of the item.</returns>
      public double this[int index]
      {
        get
        {
          return m_arrayOwner[index];
        }
        set
        {
          // Setting a value through this indexer is the one path here that also marks the item
          // valid. Example: Value[1] = 2.0 stores 2.0 and sets flag 1 true.
          m_arrayOwner[index] = value;
          m_arrayOwner.m_ValidArray[index] = true;
        }
      }
      private ValidDoubleVector m_arrayOwner;
    }
  }

}

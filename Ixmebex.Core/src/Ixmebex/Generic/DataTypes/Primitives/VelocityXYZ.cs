/*
 * Fixes the valid vector at three items, read as X, Y and Z. X, Y and Z go through the value
 * indexer, so setting one also marks it valid, while XValid, YValid and ZValid read and write the
 * flags directly. Cloning copies values and flags item by item. XML saving writes one element per
 * axis, named X, Y and Z, which the inherited loader reads back by position.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.ComponentModel;
using CenterSpace.NMath.Core;

namespace Ixmebex.Generic.DataTypes.Primitives
{
  /// <summary>
  /// A vector of doubles representing a 3 dimensional velocity.
  /// </summary>
  [Serializable]
  public class VelocityXYZ : ValidDoubleVector
  {
    /// <summary>
    /// Create a VelocityXYZ.
    /// </summary>
    public VelocityXYZ()
      : base( 3 )
    {
      // Leaves all three components at 0.0 and invalid, the same state the size constructor sets.
      MakeAllInValid();
    }

    /// <summary>
    /// Create a VelocityXYZ from a SerializationInfo.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public VelocityXYZ( SerializationInfo info, StreamingContext context )
      : base( info, context )
    { }

    /// <summary>
    /// Create a VelocityXYZ as specified.
    /// </summary>
    /// <param name="dX">The initial x value.</param>
    /// <param name="dY">The initial y value.</param>
    /// <param name="dZ">The initial z value.</param>
    public VelocityXYZ( double dX, double dY, double dZ )
      : base( 3 )
    {
      // Each write through Value marks that component valid, so all three end up valid.
      this.Value[0] = dX;
      this.Value[1] = dY;
      this.Value[2] = dZ;
    }

    /// <summary>
    /// Create a VelocityXYZ from a double array. Of length 3 & in order (X,Y,Z).
    /// </summary>
    /// <param name="vals">The double array to create from.</param>
    public VelocityXYZ( double[] vals )
      : base( vals )
    {
      // The base has already copied the array before this check; a length such as 2 or 4 throws
      // IndexOutOfRangeException.
      if ( vals.Length != 3 )
      {
        throw new System.IndexOutOfRangeException( "Error constructing VelocityXYZ() with an array length != 3" );
      }
    }

    /// <summary>
    /// Create a VelocityXYZ from a VelocityXYZ
    /// </summary>
    /// <param name="val"></param>
    public VelocityXYZ( VelocityXYZ val )
      : base( val )
    { }

    /// <summary>
    /// @param val param used in VelocityXYZ
    /// </summary>
    public VelocityXYZ( ref VelocityXYZ val )
      : base( val )
    { }

    /// <summary>
    /// @param e param used in VelocityXYZ
    /// </summary>
    public VelocityXYZ( XmlElement e )
      : base( e )
    { }

    /// <summary>
    /// Clone this object.
    /// </summary>
    /// <returns>Returns a copied exact duplicate of this class.</returns>
    public virtual VelocityXYZ Clone()
    {
      // Starts from an all-invalid three-item vector, then the protected Clone copies values and
      // flags, so invalid components stay invalid in the copy.
      VelocityXYZ c = new VelocityXYZ();
      Clone( c );
      return c;
    }

    #region Serialization to / from XML
    /// <summary>
    /// Load from an XmlElement.
    /// </summary>
    /// <param name="e">The XmlElement to load from.</param>
    public override void LoadFromXML( XmlElement e )
    {
      // The element name must equal VelocityXYZ's full type name. The children are then read by
      // position, so a saved element with other than three children resizes the vector.
      base.LoadFromXML( e );
    }

    /// <summary>
    /// Save to an Xml document and element.
    /// </summary>
    /// <param name="doc">The XmlDocument to save to.</param>
    /// <param name="e">The XmlElement to save into.</param>
    public override void SaveToXML( ref XmlDocument doc, ref XmlElement e )
    {
      // Writes X, Y and Z elements in index order, each with Value and Valid attributes; the
      // loader ignores these names and relies on this order.
      XmlElement item = doc.CreateElement( this.GetType().ToString() );
      e.AppendChild( item );

      XmlElement vectorItem = doc.CreateElement( "X" );
      item.AppendChild( vectorItem );
      SaveToVectorItemXML( 0, ref doc, ref vectorItem );

      vectorItem = doc.CreateElement( "Y" );
      item.AppendChild( vectorItem );
      SaveToVectorItemXML( 1, ref doc, ref vectorItem );

      vectorItem = doc.CreateElement( "Z" );
      item.AppendChild( vectorItem );
      SaveToVectorItemXML( 2, ref doc, ref vectorItem );
    }
    #endregion

    #region Accessors
    /// <summary>
    /// Returns the x value.
    /// </summary>
    [Description( "X Speed" )]
    [Category("VelocityXYZ")]
    [DefaultValue( 0 )]
    public double X
    {
      // Goes through Value, so setting X also marks it valid.
      set { Value[0] = value; }
      get { return Value[0]; }
    }

    /// <summary>
    /// Returns the y value.
    /// </summary>
    [Description( "Y Speed" )]
    [Category("VelocityXYZ")]
    [DefaultValue( 0 )]
    public double Y
    {
      set { Value[1] = value; }
      get { return Value[1]; }
    }

    /// <summary>
    /// Returns the z value.
    /// </summary>
    [Description( "Z Speed" )]
    [Category("VelocityXYZ")]
    [DefaultValue( 0 )]
    public double Z
    {
      set { Value[2] = value; }
      get { return Value[2]; }
    }

    /// <summary>
    /// Returns the x valid
    /// </summary>
    [Description( "X Speed Valid" )]
    [Category("VelocityXYZ")]
    [ReadOnly( true )]
    [DefaultValue( 0 )]
    public bool XValid
    {
      // Writes the flag alone and leaves the value as it is. ReadOnly affects only property grids;
      // code can still set it.
      set { Valid[0] = value; }
      get { return Valid[0]; }
    }

    /// <summary>
    /// Returns the y valid.
    /// </summary>
    [Description( "Y Speed Valid" )]
    [Category("VelocityXYZ")]
    [ReadOnly( true )]
    [DefaultValue( 0 )]
    public bool YValid
    {
      set { Valid[1] = value; }
      get { return Valid[1]; }
    }

    /// <summary>
    /// Returns the z valid.
    /// </summary>
    [Description( "Z Speed Valid" )]
    [Category("VelocityXYZ")]
    [ReadOnly( true )]
    [DefaultValue( 0 )]
    public bool ZValid
    {
      set { Valid[2] = value; }
      get { return Valid[2]; }
    }
    #endregion
  }
}

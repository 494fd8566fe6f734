/*
 * Holds the layer name, colour number, width and line type shared by drawing entities. The default
 * constructor gives an empty layer, colour 0, width 0 and BYLAYER, and Clone copies the four
 * stored fields into a new instance.
 */
namespace Ixmebex.Dxf
{
  public class DL_Attributes
  {
    #region Constructors

    public DL_Attributes()
    {
      Layer = string.Empty;
      Color = 0;
      Width = 0;
      LineType = "BYLAYER";
    }

    public DL_Attributes(string layer, uint color, int width, string lineType)
    {
      Layer = layer;
      Color = color;
      Width = width;
      LineType = lineType;
    }

    #endregion // Constructors

    #region Properties

    public string Layer
    {
      get { return m_Layer; }
      set { m_Layer = value; }
    }

    public uint Color
    {
      get { return m_Color; }
      set { m_Color = value; }
    }

    public int Width
    {
      get { return m_Width; }
      set { m_Width = value; }
    }

    public string LineType
    {
      get
      {
        // An empty stored line type reads back as BYLAYER, so callers such as the HIDDEN checks
        // see BYLAYER instead of an empty string.
        if (m_LineType.Length == 0)
        {
          return "BYLAYER";
        }
        else
        {
          return m_LineType;
        }
      }
      set { m_LineType = value; }
    }

    #endregion // Properties

    #region Clone

    public DL_Attributes Clone()
    {
      // Clone passes the raw field, so an empty line type stays empty in the copy and still reads
      // as BYLAYER.
      return new DL_Attributes(m_Layer, m_Color, m_Width, m_LineType);
    }

    #endregion // Clone

    #region Member variables

    private string m_Layer; // the name of the layer the entity should reside on
    private uint m_Color; // color number. between 0 and 256. 0 = BYLAYER, 256 = BYBLOCK
    private int m_Width; // line width
    private string m_LineType; // line style, hidden or solid.

    #endregion // Member variables
  }
}

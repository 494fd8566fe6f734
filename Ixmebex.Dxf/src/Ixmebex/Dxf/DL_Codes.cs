/*
 * Collects the numeric constants needed to read drawing-exchange text. These are file version
 * codes with release aliases, named colour index numbers, internal entity type identifiers, and
 * the group codes and flag bits that tag each value in the text. All members are constants or
 * enums on a class with no instance state, so they are used as DL_Codes.Name. Many group-code
 * names share one number, and which meaning applies depends on the entity being read.
 */
namespace Ixmebex.Dxf
{
  #region Structs and Enums

  public class DL_Codes
  {
    /// <summary>
    /// Version members are written as identifiers so the aliases below can name a release by its
    /// file version code.
    /// </summary>
    public enum version { AC1009, AC1012, AC1014, AC1015 };

    /// <summary>
    /// Colour members carry the index numbers stored in an entity's colour field, so casting one to
    /// uint gives a value comparable with DL_Attributes.Color.
    /// </summary>
    public enum color
    {
      black = 250,
      green = 3,
      red = 1,
      brown = 15,
      yellow = 2,
      cyan = 4,
      magenta = 6,
      gray = 8,
      blue = 5,
      l_blue = 163,
      l_green = 121,
      l_cyan = 131,
      l_red = 23,
      l_magenta = 221,
      l_gray = 252,
      white = 7,
      bylayer = 256,
      byblock = 0
    };

    /// <summary>
    /// Several release aliases share one enum value, so comparing versions by alias is the same as
    /// comparing by the underlying code.
    /// </summary>
    public const version VER_R12 = version.AC1009;
    public const version VER_LT2 = version.AC1009;
    public const version VER_R13 = version.AC1012;
    public const version VER_LT95 = version.AC1012;
    public const version VER_R14 = version.AC1014;
    public const version VER_LT97 = version.AC1014;
    public const version VER_LT98 = version.AC1014;
    public const version VER_2000 = version.AC1015;
    public const version VER_2002 = version.AC1015;

    public const string DL_VERSION = "2.2.0.0";

    /// <summary>
    /// The DL_ prefixed identifiers are this library's own type numbers, not group codes, so they
    /// may repeat group-code values such as 10 without conflict.
    /// </summary>
    public const int DL_UNKNOWN = 0;
    public const int DL_LAYER = 10;
    public const int DL_BLOCK = 11;
    public const int DL_ENDBLK = 12;
    public const int DL_LINETYPE = 13;
    public const int DL_SETTING = 50;
    public const int DL_ENTITY_POINT = 100;
    public const int DL_ENTITY_LINE = 101;
    public const int DL_ENTITY_POLYLINE = 102;
    public const int DL_ENTITY_LWPOLYLINE = 103;
    public const int DL_ENTITY_VERTEX = 104;
    public const int DL_ENTITY_SPLINE = 105;
    public const int DL_ENTITY_KNOT = 106;
    public const int DL_ENTITY_CONTROLPOINT = 107;
    public const int DL_ENTITY_ARC = 108;
    public const int DL_ENTITY_CIRCLE = 109;
    public const int DL_ENTITY_ELLIPSE = 110;
    public const int DL_ENTITY_INSERT = 111;
    public const int DL_ENTITY_TEXT = 112;
    public const int DL_ENTITY_MTEXT = 113;
    public const int DL_ENTITY_DIMENSION = 114;
    public const int DL_ENTITY_LEADER = 115;
    public const int DL_ENTITY_HATCH = 116;
    public const int DL_ENTITY_ATTRIB = 117;
    public const int DL_ENTITY_IMAGE = 118;
    public const int DL_ENTITY_IMAGEDEF = 119;
    public const int DL_ENTITY_TRACE = 120;
    public const int DL_ENTITY_SOLID = 121;
    public const int DL_ENTITY_3DFACE = 122;
    public const int DL_ENTITY_SEQEND = 123;

    // Codes
    public const int STRGRP_START = 0;
    public const int STRGRP_END = 9;
    /// <summary>
    /// Like the string pair above, each START and END pair marks the lowest and highest code of a
    /// band, so a group code can be classified by comparing it with both bounds.
    /// </summary>
    public const int CRDGRP_START = 10;
    public const int CRDGRP_END = 19;
    public const int RLGRP_START = 38;
    public const int RLGRP_END = 59;
    public const int SHOGRP_START = 60;
    public const int SHOGRP_END = 79;
    public const int SUBCLASS = 100;
    public const int CRD2GRP_START = 210;
    public const int CRD2GRP_END = 239;
    public const int ESTRGRP_START = 1000;
    public const int ESTRGRP_END = 1009;
    public const int ERLGRP_START = 1010;
    public const int ERLGRP_END = 1059;

    /// <summary>
    /// The Y and Z codes sit 10 and 20 above the matching X code, as FIRST_XCOORD_CODE,
    /// FIRST_YCOORD_CODE and FIRST_ZCOORD_CODE show.
    /// </summary>
    public const int Y8_COORD_CODE = 28;
    public const int Z0_COORD_CODE = 30;
    public const int Z8_COORD_CODE = 38;

    public const int POINT_COORD_CODE = 10;
    public const int INSERT_COORD_CODE = 10;

    public const int THICKNESS = 39;

    public const int FIRST_REAL_CODE = 39;
    public const int LAST_REAL_CODE = 59;
    public const int FIRST_INT_CODE = 60;

    /// <summary>
    /// Code 70 is reused for attribute, polyline, layer and block flags, so its meaning comes from
    /// the entity being read. Its value is tested against the flag constants below.
    /// </summary>
    public const int ATTFLAGS_CODE = 70;

    public const int PLINE_FLAGS_CODE = 70;

    public const int LAYER_FLAGS_CODE = 70;

    public const int FLD_LEN_CODE = 73;

    public const int LAST_INT_CODE = 79;

    public const int X_EXTRU_CODE = 210;
    public const int Y_EXTRU_CODE = 220;
    public const int Z_EXTRU_CODE = 230;

    public const int COMMENT_CODE = 999;

    public const int LINE_START_CODE = 10;

    public const int LINE_END_CODE = 11;

    public const int BLOCK_FLAGS_CODE = 70;
    public const int BLOCK_BASE_CODE = 10;
    /// <summary>
    /// The block flag values are distinct powers of two, so several can be set in one flags value
    /// and each tested with a bitwise AND.
    /// </summary>
    public const int XREF_DEPENDENT = 16;
    public const int XREF_RESOLVED = 32;
    public const int REFERENCED = 64;

    public const int XSCALE_CODE = 41;
    public const int YSCALE_CODE = 42;
    public const int ANGLE_CODE = 50;
    public const int INS_POINT_CODE = 10;
    public const int NAME2_CODE = 3;

    public const int CENTER_CODE = 10;

    public const int RADIUS_CODE = 40;

    /// <summary>
    /// This negative code, like BLOCK_EN_CODE, E_NAME and EXTD_SENTINEL, lies below every band
    /// above, so no range test matches it.
    /// </summary>
    public const int COND_OP_CODE = -4;

    /// <summary>
    /// Code 0 carries four names because in the exchange format it opens each entity, section or
    /// file part, so a new code 0 marks the end of the record before it.
    /// </summary>
    public const int ENTITY_TYPE_CODE = 0;
    public const int SES_CODE = 0; // Special End Sequence
    public const int FILE_SEP_CODE = 0; // File separator
    public const int SOT_CODE = 0; // Start of TFF

    public const int TEXTVAL_CODE = 1;
    public const int NAME_CODE = 2;
    public const int BLOCK_NAME_CODE = 2;
    public const int SECTION_NAME_CODE = 2;
    public const int ENT_HAND_CODE = 5;
    public const int TXT_STYLE_CODE = 7;
    public const int LAYER_NAME_CODE = 8;

    public const int FIRST_XCOORD_CODE = 10;
    public const int FIRST_YCOORD_CODE = 20;
    public const int FIRST_ZCOORD_CODE = 30;

    public const int L_START_CODE = 10;
    public const int L_END_CODE = 11;

    public const int TXTHI_CODE = 40;

    public const int SCALE_X_CODE = 41;
    public const int SCALE_Y_CODE = 42;
    public const int SCALE_Z_CODE = 43;

    /// <summary>
    /// BULGE_CODE shares 42 with YSCALE_CODE and SCALE_Y_CODE, and ROTATION_CODE shares 50 with
    /// ANGLE_CODE, so the entity type decides how the value is read.
    /// </summary>
    public const int BULGE_CODE = 42;
    public const int ROTATION_CODE = 50;
    public const int COLOUR_CODE = 62;
    public const int LTYPE_CODE = 6;

    public const int ATTS_FOLLOW_CODE = 66;
    public const int ATT_TAG_CODE = 2;
    public const int ATT_VAL_CODE = 1;
    public const int ATT_FLAGS_CODE = 70;
    /// <summary>
    /// Attribute flags are separate bits, 1, 2, 4 and 8, so any combination fits in one value.
    /// </summary>
    public const int ATT_INVIS_FLAG = 1;
    public const int ATT_CONST_FLAG = 2;
    public const int ATT_VERIFY_FLAG = 4;
    public const int ATT_PRESET_FLAG = 8;

    /// <summary>
    /// OPEN_PLINE is zero, so a polyline is open exactly when the CLOSED_PLINE bit is clear. The
    /// other values are separate bits that can combine with it.
    /// </summary>
    public const int OPEN_PLINE = 0;
    public const int CLOSED_PLINE = 1;
    public const int POLYLINE3D = 128;
    public const int PFACE_MESH = 64;
    public const int PGON_MESH = 16;

    public const int VERTS_FOLLOW_CODE = 66;
    public const int VERTEX_COORD_CODE = 10;

    /// <summary>
    /// Layer state flags are separate bits as well, so a layer can be frozen and locked at once.
    /// </summary>
    public const int FROZEN = 1;
    public const int FROZEN_BY_DEF = 2;
    public const int LOCKED = 4;
    public const int OBJECT_USED = 64;

    public const int BLOCK_EN_CODE = -2; // Start of Block Entity Definition
    public const int E_NAME = -1; // Special Entity Name
    public const int EXTD_SENTINEL = -3;
    /// <summary>
    /// Extended data codes from 1000 to 1071 all stay below DL_DXF_MAXGROUPCODE.
    /// </summary>
    public const int EXTD_STR = 1000;
    public const int EXTD_APP_NAME = 1001;
    public const int EXTD_CTL_STR = 1002;
    public const int EXTD_LYR_STR = 1003;
    public const int EXTD_CHUNK = 1004;
    public const int EXTD_HANDLE = 1005;
    public const int EXTD_POINT = 1010;
    public const int EXTD_POS = 1011;
    public const int EXTD_DISP = 1012;
    public const int EXTD_DIR = 1013;
    public const int EXTD_FLOAT = 1040;
    public const int EXTD_DIST = 1041;
    public const int EXTD_SCALE = 1042;
    public const int EXTD_INT16 = 1070;
    public const int EXTD_INT32 = 1071;
    /// <summary>
    /// Transform codes 0 to 3 select a coordinate system and are separate from the group codes that
    /// share those numbers.
    /// </summary>
    public const int WCS_TRANS_CODE = 0;
    public const int UCS_TRANS_CODE = 1;
    public const int DCS_TRANS_CODE = 2;
    public const int PCS_TRANS_CODE = 3;

    // Size of buffer;
    public const int DL_DXF_MAXLINE = 1024;

    // Maximum supported group code:
    public const int DL_DXF_MAXGROUPCODE = 1100;

    #endregion Structs and Enums
  }
}

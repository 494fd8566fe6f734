/*
 * Wraps a parsing engine and a model of drawing entities, then offers two recursive walks over
 * that model: one merges per-entity extents into overall bounds, and the other draws each entity
 * onto a GDI+ Graphics. Decoding a file or string fills the model and immediately recomputes the
 * stored extent at one pixel per unit. Render needs that extent, because it scales the drawing so
 * the extent fills the requested size. Both walks hand entities to per-type helpers, and block
 * inserts recurse into the block's own entity list once per grid cell. A shared set of open blocks
 * stops a block that refers back to itself from recursing without end.
 */
using System.Collections.Generic;

using System.Drawing;

using System.Drawing.Drawing2D;

namespace Ixmebex.Dxf
{
    /// <summary>
    /// Owns the model, the parser and the cached extent. Callers decode first and may then call
    /// Render as often as needed; Clear resets everything, so Render does nothing until the next
    /// decode.
    /// </summary>
    public class Dxf
    {
        /// <summary>
        /// Holds the entities that the engine decodes into; Clear and the Model setter replace it
        /// wholesale.
        /// </summary>
        private Model m_Model = new Model();
        /// <summary>
        /// Parser that receives m_Model on every decode; Clear swaps in a fresh one along with a
        /// fresh model.
        /// </summary>
        private Engine m_Engine = new Engine();
        /// <summary>
        /// Stays null until a decode runs, and again after Clear. Render returns without drawing
        /// while it is null, and its Width and Height set the drawing scale.
        /// </summary>
        private Extent m_Extent;
        /// <summary>
        /// Fallback drawing color, passed unchanged to every per-entity Draw call, including the
        /// calls made for nested block contents.
        /// </summary>
        private Color m_Color = Color.Yellow;
        /// <summary>
        /// Lookup from a uint key to an RGB color, filled once in the constructor with keys 0
        /// through 255.
        /// </summary>
        private Dictionary<uint, Color> ColorConvert = new Dictionary<uint, Color>();
        /// <summary>
        /// Entity containers of the blocks that Render or CalculateModelExtent is currently
        /// walking. HashSet.Add returns false for a container already present, so an insert that
        /// reaches its own block again, directly or through other blocks, is skipped instead of
        /// recursing until the stack overflows. Each walk removes its entry in a finally block, so
        /// the set is empty again once a top-level call returns.
        /// </summary>
        private HashSet<DL_EntityContainer> m_OpenBlocks = new HashSet<DL_EntityContainer>();

        /// <summary>
        /// Assigning a model leaves m_Extent as it was; only DecodeFile and DecodeString refresh
        /// it, so Render keeps scaling by the previous bounds.
        /// </summary>
        public Model Model {
            get { return m_Model; }
            set { m_Model = value; }
        }
        /// <summary>
        /// Defaults to yellow. A change takes effect on the next Render, because the value is read
        /// for each entity drawn.
        /// </summary>
        public Color Color {
            get { return m_Color; }
            set { m_Color = value; }
        }
        /// <summary>
        /// Read-only; returns the bounds cached by the last decode, or null.
        /// </summary>
        public Extent Extent {
            get { return m_Extent; }
        }

        /// <summary>
        /// Fills ColorConvert with one entry per key from 0 to 255, in ascending order.
        /// Dictionary.Add throws on a repeated key, so any added or edited entry must use a key not
        /// already listed.
        /// </summary>
        public Dxf()
        {
            // Populate color lookup table:
            ColorConvert.Add((uint)0, Color.FromArgb(255, 255, 0));  // byBlock
            ColorConvert.Add((uint)1, Color.FromArgb(255, 0, 0));
            ColorConvert.Add((uint)2, Color.FromArgb(255, 255, 0));
            ColorConvert.Add((uint)3, Color.FromArgb(0, 255, 0));
            ColorConvert.Add((uint)4, Color.FromArgb(0, 255, 255));
            ColorConvert.Add((uint)5, Color.FromArgb(0, 0, 255));
            ColorConvert.Add((uint)6, Color.FromArgb(255, 0, 255));
            ColorConvert.Add((uint)7, Color.FromArgb(255, 255, 255));
            ColorConvert.Add((uint)8, Color.FromArgb(128, 128, 128));
            ColorConvert.Add((uint)9, Color.FromArgb(192, 192, 192));

            ColorConvert.Add((uint)10, Color.FromArgb(255, 0, 0));
            ColorConvert.Add((uint)11, Color.FromArgb(255, 127, 127));
            ColorConvert.Add((uint)12, Color.FromArgb(165, 0, 0));
            ColorConvert.Add((uint)13, Color.FromArgb(165, 82, 82));
            ColorConvert.Add((uint)14, Color.FromArgb(127, 0, 0));
            ColorConvert.Add((uint)15, Color.FromArgb(127, 63, 63));
            ColorConvert.Add((uint)16, Color.FromArgb(76, 0, 0));
            ColorConvert.Add((uint)17, Color.FromArgb(76, 38, 38));
            ColorConvert.Add((uint)18, Color.FromArgb(38, 0, 0));
            ColorConvert.Add((uint)19, Color.FromArgb(38, 19, 19));

            ColorConvert.Add((uint)20, Color.FromArgb(255, 63, 0));
            ColorConvert.Add((uint)21, Color.FromArgb(255, 159, 127));
            ColorConvert.Add((uint)22, Color.FromArgb(165, 41, 0));
            ColorConvert.Add((uint)23, Color.FromArgb(165, 103, 82));
            ColorConvert.Add((uint)24, Color.FromArgb(127, 31, 0));
            ColorConvert.Add((uint)25, Color.FromArgb(127, 79, 63));
            ColorConvert.Add((uint)26, Color.FromArgb(76, 19, 0));
            ColorConvert.Add((uint)27, Color.FromArgb(76, 47, 38));
            ColorConvert.Add((uint)28, Color.FromArgb(38, 9, 0));
            ColorConvert.Add((uint)29, Color.FromArgb(38, 23, 19));

            ColorConvert.Add((uint)30, Color.FromArgb(255, 127, 0));
            ColorConvert.Add((uint)31, Color.FromArgb(255, 191, 127));
            ColorConvert.Add((uint)32, Color.FromArgb(165, 82, 0));
            ColorConvert.Add((uint)33, Color.FromArgb(165, 124, 82));
            ColorConvert.Add((uint)34, Color.FromArgb(127, 63, 0));
            ColorConvert.Add((uint)35, Color.FromArgb(127, 95, 63));
            ColorConvert.Add((uint)36, Color.FromArgb(76, 38, 0));
            ColorConvert.Add((uint)37, Color.FromArgb(76, 57, 38));
            ColorConvert.Add((uint)38, Color.FromArgb(38, 19, 0));
            ColorConvert.Add((uint)39, Color.FromArgb(38, 28, 19));

            ColorConvert.Add((uint)40, Color.FromArgb(255, 191, 0));
            ColorConvert.Add((uint)41, Color.FromArgb(255, 223, 127));
            ColorConvert.Add((uint)42, Color.FromArgb(165, 124, 0));
            ColorConvert.Add((uint)43, Color.FromArgb(165, 145, 82));
            ColorConvert.Add((uint)44, Color.FromArgb(127, 95, 0));
            ColorConvert.Add((uint)45, Color.FromArgb(127, 111, 63));
            ColorConvert.Add((uint)46, Color.FromArgb(76, 57, 0));
            ColorConvert.Add((uint)47, Color.FromArgb(76, 66, 38));
            ColorConvert.Add((uint)48, Color.FromArgb(38, 28, 0));
            ColorConvert.Add((uint)49, Color.FromArgb(38, 33, 19));

            ColorConvert.Add((uint)50, Color.FromArgb(255, 255, 0));
            ColorConvert.Add((uint)51, Color.FromArgb(255, 255, 127));
            ColorConvert.Add((uint)52, Color.FromArgb(165, 165, 0));
            ColorConvert.Add((uint)53, Color.FromArgb(165, 165, 82));
            ColorConvert.Add((uint)54, Color.FromArgb(127, 127, 0));
            ColorConvert.Add((uint)55, Color.FromArgb(127, 127, 63));
            ColorConvert.Add((uint)56, Color.FromArgb(76, 76, 0));
            ColorConvert.Add((uint)57, Color.FromArgb(76, 76, 38));
            ColorConvert.Add((uint)58, Color.FromArgb(38, 38, 0));
            ColorConvert.Add((uint)59, Color.FromArgb(38, 38, 19));

            ColorConvert.Add((uint)60, Color.FromArgb(191, 255, 0));
            ColorConvert.Add((uint)61, Color.FromArgb(223, 255, 127));
            ColorConvert.Add((uint)62, Color.FromArgb(124, 165, 0));
            ColorConvert.Add((uint)63, Color.FromArgb(145, 165, 82));
            ColorConvert.Add((uint)64, Color.FromArgb(95, 127, 0));
            ColorConvert.Add((uint)65, Color.FromArgb(111, 127, 63));
            ColorConvert.Add((uint)66, Color.FromArgb(57, 76, 0));
            ColorConvert.Add((uint)67, Color.FromArgb(66, 76, 38));
            ColorConvert.Add((uint)68, Color.FromArgb(28, 38, 0));
            ColorConvert.Add((uint)69, Color.FromArgb(33, 38, 19));

            ColorConvert.Add((uint)70, Color.FromArgb(127, 255, 0));
            ColorConvert.Add((uint)71, Color.FromArgb(191, 255, 127));
            ColorConvert.Add((uint)72, Color.FromArgb(82, 165, 0));
            ColorConvert.Add((uint)73, Color.FromArgb(124, 165, 82));
            ColorConvert.Add((uint)74, Color.FromArgb(63, 127, 0));
            ColorConvert.Add((uint)75, Color.FromArgb(95, 127, 63));
            ColorConvert.Add((uint)76, Color.FromArgb(38, 76, 0));
            ColorConvert.Add((uint)77, Color.FromArgb(57, 76, 38));
            ColorConvert.Add((uint)78, Color.FromArgb(19, 38, 0));
            ColorConvert.Add((uint)79, Color.FromArgb(28, 38, 19));

            ColorConvert.Add((uint)80, Color.FromArgb(63, 255, 0));
            ColorConvert.Add((uint)81, Color.FromArgb(159, 255, 127));
            ColorConvert.Add((uint)82, Color.FromArgb(41, 165, 0));
            ColorConvert.Add((uint)83, Color.FromArgb(103, 165, 82));
            ColorConvert.Add((uint)84, Color.FromArgb(31, 127, 0));
            ColorConvert.Add((uint)85, Color.FromArgb(79, 127, 63));
            ColorConvert.Add((uint)86, Color.FromArgb(19, 76, 0));
            ColorConvert.Add((uint)87, Color.FromArgb(47, 76, 38));
            ColorConvert.Add((uint)88, Color.FromArgb(9, 38, 0));
            ColorConvert.Add((uint)89, Color.FromArgb(23, 38, 19));

            ColorConvert.Add((uint)90, Color.FromArgb(0, 255, 0));
            ColorConvert.Add((uint)91, Color.FromArgb(127, 255, 127));
            ColorConvert.Add((uint)92, Color.FromArgb(0, 165, 0));
            ColorConvert.Add((uint)93, Color.FromArgb(82, 165, 82));
            ColorConvert.Add((uint)94, Color.FromArgb(0, 127, 0));
            ColorConvert.Add((uint)95, Color.FromArgb(63, 127, 63));
            ColorConvert.Add((uint)96, Color.FromArgb(0, 76, 0));
            ColorConvert.Add((uint)97, Color.FromArgb(38, 76, 38));
            ColorConvert.Add((uint)98, Color.FromArgb(0, 38, 0));
            ColorConvert.Add((uint)99, Color.FromArgb(19, 38, 19));

            ColorConvert.Add((uint)100, Color.FromArgb(0, 255, 63));
            ColorConvert.Add((uint)101, Color.FromArgb(127, 255, 159));
            ColorConvert.Add((uint)102, Color.FromArgb(0, 165, 41));
            ColorConvert.Add((uint)103, Color.FromArgb(82, 165, 103));
            ColorConvert.Add((uint)104, Color.FromArgb(0, 127, 31));
            ColorConvert.Add((uint)105, Color.FromArgb(63, 127, 79));
            ColorConvert.Add((uint)106, Color.FromArgb(0, 76, 19));
            ColorConvert.Add((uint)107, Color.FromArgb(38, 76, 47));
            ColorConvert.Add((uint)108, Color.FromArgb(0, 38, 9));
            ColorConvert.Add((uint)109, Color.FromArgb(19, 38, 23));

            ColorConvert.Add((uint)110, Color.FromArgb(0, 255, 127));
            ColorConvert.Add((uint)111, Color.FromArgb(127, 255, 191));
            ColorConvert.Add((uint)112, Color.FromArgb(0, 165, 82));
            ColorConvert.Add((uint)113, Color.FromArgb(82, 165, 124));
            ColorConvert.Add((uint)114, Color.FromArgb(0, 127, 63));
            ColorConvert.Add((uint)115, Color.FromArgb(63, 127, 95));
            ColorConvert.Add((uint)116, Color.FromArgb(0, 76, 38));
            ColorConvert.Add((uint)117, Color.FromArgb(38, 76, 57));
            ColorConvert.Add((uint)118, Color.FromArgb(0, 38, 19));
            ColorConvert.Add((uint)119, Color.FromArgb(19, 38, 28));

            ColorConvert.Add((uint)120, Color.FromArgb(0, 255, 191));
            ColorConvert.Add((uint)121, Color.FromArgb(127, 255, 223));
            ColorConvert.Add((uint)122, Color.FromArgb(0, 165, 124));
            ColorConvert.Add((uint)123, Color.FromArgb(82, 165, 145));
            ColorConvert.Add((uint)124, Color.FromArgb(0, 127, 95));
            ColorConvert.Add((uint)125, Color.FromArgb(63, 127, 111));
            ColorConvert.Add((uint)126, Color.FromArgb(0, 76, 57));
            ColorConvert.Add((uint)127, Color.FromArgb(38, 76, 66));
            ColorConvert.Add((uint)128, Color.FromArgb(0, 38, 28));
            ColorConvert.Add((uint)129, Color.FromArgb(19, 38, 33));

            ColorConvert.Add((uint)130, Color.FromArgb(0, 255, 255));
            ColorConvert.Add((uint)131, Color.FromArgb(127, 255, 255));
            ColorConvert.Add((uint)132, Color.FromArgb(0, 165, 165));
            ColorConvert.Add((uint)133, Color.FromArgb(82, 165, 165));
            ColorConvert.Add((uint)134, Color.FromArgb(0, 127, 127));
            ColorConvert.Add((uint)135, Color.FromArgb(63, 127, 127));
            ColorConvert.Add((uint)136, Color.FromArgb(0, 76, 76));
            ColorConvert.Add((uint)137, Color.FromArgb(38, 76, 76));
            ColorConvert.Add((uint)138, Color.FromArgb(0, 38, 38));
            ColorConvert.Add((uint)139, Color.FromArgb(19, 38, 38));

            ColorConvert.Add((uint)140, Color.FromArgb(0, 191, 255));
            ColorConvert.Add((uint)141, Color.FromArgb(127, 223, 255));
            ColorConvert.Add((uint)142, Color.FromArgb(0, 124, 165));
            ColorConvert.Add((uint)143, Color.FromArgb(82, 145, 165));
            ColorConvert.Add((uint)144, Color.FromArgb(0, 95, 127));
            ColorConvert.Add((uint)145, Color.FromArgb(63, 111, 127));
            ColorConvert.Add((uint)146, Color.FromArgb(0, 57, 76));
            ColorConvert.Add((uint)147, Color.FromArgb(38, 66, 76));
            ColorConvert.Add((uint)148, Color.FromArgb(0, 28, 38));
            ColorConvert.Add((uint)149, Color.FromArgb(19, 33, 38));

            ColorConvert.Add((uint)150, Color.FromArgb(0, 127, 255));
            ColorConvert.Add((uint)151, Color.FromArgb(127, 191, 255));
            ColorConvert.Add((uint)152, Color.FromArgb(0, 82, 165));
            ColorConvert.Add((uint)153, Color.FromArgb(82, 124, 165));
            ColorConvert.Add((uint)154, Color.FromArgb(0, 63, 127));
            ColorConvert.Add((uint)155, Color.FromArgb(63, 95, 127));
            ColorConvert.Add((uint)156, Color.FromArgb(0, 38, 76));
            ColorConvert.Add((uint)157, Color.FromArgb(38, 57, 76));
            ColorConvert.Add((uint)158, Color.FromArgb(0, 19, 38));
            ColorConvert.Add((uint)159, Color.FromArgb(19, 28, 38));

            ColorConvert.Add((uint)160, Color.FromArgb(0, 63, 255));
            ColorConvert.Add((uint)161, Color.FromArgb(127, 159, 255));
            ColorConvert.Add((uint)162, Color.FromArgb(0, 41, 165));
            ColorConvert.Add((uint)163, Color.FromArgb(82, 103, 165));
            ColorConvert.Add((uint)164, Color.FromArgb(0, 31, 127));
            ColorConvert.Add((uint)165, Color.FromArgb(63, 79, 127));
            ColorConvert.Add((uint)166, Color.FromArgb(0, 19, 76));
            ColorConvert.Add((uint)167, Color.FromArgb(38, 47, 76));
            ColorConvert.Add((uint)168, Color.FromArgb(0, 9, 38));
            ColorConvert.Add((uint)169, Color.FromArgb(19, 23, 38));

            ColorConvert.Add((uint)170, Color.FromArgb(0, 0, 255));
            ColorConvert.Add((uint)171, Color.FromArgb(127, 127, 255));
            ColorConvert.Add((uint)172, Color.FromArgb(0, 0, 165));
            ColorConvert.Add((uint)173, Color.FromArgb(82, 82, 165));
            ColorConvert.Add((uint)174, Color.FromArgb(0, 0, 127));
            ColorConvert.Add((uint)175, Color.FromArgb(63, 63, 127));
            ColorConvert.Add((uint)176, Color.FromArgb(0, 0, 76));
            ColorConvert.Add((uint)177, Color.FromArgb(38, 38, 76));
            ColorConvert.Add((uint)178, Color.FromArgb(0, 0, 38));
            ColorConvert.Add((uint)179, Color.FromArgb(19, 19, 38));

            ColorConvert.Add((uint)180, Color.FromArgb(63, 0, 255));
            ColorConvert.Add((uint)181, Color.FromArgb(159, 127, 255));
            ColorConvert.Add((uint)182, Color.FromArgb(41, 0, 165));
            ColorConvert.Add((uint)183, Color.FromArgb(103, 82, 165));
            ColorConvert.Add((uint)184, Color.FromArgb(31, 0, 127));
            ColorConvert.Add((uint)185, Color.FromArgb(79, 63, 127));
            ColorConvert.Add((uint)186, Color.FromArgb(19, 0, 76));
            ColorConvert.Add((uint)187, Color.FromArgb(47, 38, 76));
            ColorConvert.Add((uint)188, Color.FromArgb(9, 0, 38));
            ColorConvert.Add((uint)189, Color.FromArgb(23, 19, 38));

            ColorConvert.Add((uint)190, Color.FromArgb(127, 0, 255));
            ColorConvert.Add((uint)191, Color.FromArgb(191, 127, 255));
            ColorConvert.Add((uint)192, Color.FromArgb(82, 0, 165));
            ColorConvert.Add((uint)193, Color.FromArgb(124, 82, 165));
            ColorConvert.Add((uint)194, Color.FromArgb(63, 0, 127));
            ColorConvert.Add((uint)195, Color.FromArgb(95, 63, 127));
            ColorConvert.Add((uint)196, Color.FromArgb(38, 0, 76));
            ColorConvert.Add((uint)197, Color.FromArgb(57, 38, 76));
            ColorConvert.Add((uint)198, Color.FromArgb(19, 0, 38));
            ColorConvert.Add((uint)199, Color.FromArgb(28, 19, 38));

            ColorConvert.Add((uint)200, Color.FromArgb(191, 0, 255));
            ColorConvert.Add((uint)201, Color.FromArgb(223, 127, 255));
            ColorConvert.Add((uint)202, Color.FromArgb(124, 0, 165));
            ColorConvert.Add((uint)203, Color.FromArgb(145, 82, 165));
            ColorConvert.Add((uint)204, Color.FromArgb(95, 0, 127));
            ColorConvert.Add((uint)205, Color.FromArgb(111, 63, 127));
            ColorConvert.Add((uint)206, Color.FromArgb(57, 0, 76));
            ColorConvert.Add((uint)207, Color.FromArgb(66, 38, 76));
            ColorConvert.Add((uint)208, Color.FromArgb(28, 0, 38));
            ColorConvert.Add((uint)209, Color.FromArgb(33, 19, 38));

            ColorConvert.Add((uint)210, Color.FromArgb(255, 0, 255));
            ColorConvert.Add((uint)211, Color.FromArgb(255, 127, 255));
            ColorConvert.Add((uint)212, Color.FromArgb(165, 0, 165));
            ColorConvert.Add((uint)213, Color.FromArgb(165, 82, 165));
            ColorConvert.Add((uint)214, Color.FromArgb(127, 0, 127));
            ColorConvert.Add((uint)215, Color.FromArgb(127, 63, 127));
            ColorConvert.Add((uint)216, Color.FromArgb(76, 0, 76));
            ColorConvert.Add((uint)217, Color.FromArgb(76, 38, 76));
            ColorConvert.Add((uint)218, Color.FromArgb(38, 0, 38));
            ColorConvert.Add((uint)219, Color.FromArgb(38, 19, 38));

            ColorConvert.Add((uint)220, Color.FromArgb(255, 0, 191));
            ColorConvert.Add((uint)221, Color.FromArgb(255, 127, 223));
            ColorConvert.Add((uint)222, Color.FromArgb(165, 0, 124));
            ColorConvert.Add((uint)223, Color.FromArgb(165, 82, 145));
            ColorConvert.Add((uint)224, Color.FromArgb(127, 0, 95));
            ColorConvert.Add((uint)225, Color.FromArgb(127, 63, 111));
            ColorConvert.Add((uint)226, Color.FromArgb(76, 0, 57));
            ColorConvert.Add((uint)227, Color.FromArgb(76, 38, 66));
            ColorConvert.Add((uint)228, Color.FromArgb(38, 0, 28));
            ColorConvert.Add((uint)229, Color.FromArgb(38, 19, 33));

            ColorConvert.Add((uint)230, Color.FromArgb(255, 0, 127));
            ColorConvert.Add((uint)231, Color.FromArgb(255, 127, 191));
            ColorConvert.Add((uint)232, Color.FromArgb(165, 0, 82));
            ColorConvert.Add((uint)233, Color.FromArgb(165, 82, 124));
            ColorConvert.Add((uint)234, Color.FromArgb(127, 0, 63));
            ColorConvert.Add((uint)235, Color.FromArgb(127, 63, 95));
            ColorConvert.Add((uint)236, Color.FromArgb(76, 0, 38));
            ColorConvert.Add((uint)237, Color.FromArgb(76, 38, 57));
            ColorConvert.Add((uint)238, Color.FromArgb(38, 0, 19));
            ColorConvert.Add((uint)239, Color.FromArgb(38, 19, 28));

            ColorConvert.Add((uint)240, Color.FromArgb(255, 0, 63));
            ColorConvert.Add((uint)241, Color.FromArgb(255, 127, 159));
            ColorConvert.Add((uint)242, Color.FromArgb(165, 0, 41));
            ColorConvert.Add((uint)243, Color.FromArgb(165, 82, 103));
            ColorConvert.Add((uint)244, Color.FromArgb(127, 0, 31));
            ColorConvert.Add((uint)245, Color.FromArgb(127, 63, 79));
            ColorConvert.Add((uint)246, Color.FromArgb(76, 0, 19));
            ColorConvert.Add((uint)247, Color.FromArgb(76, 38, 47));
            ColorConvert.Add((uint)248, Color.FromArgb(38, 0, 9));
            ColorConvert.Add((uint)249, Color.FromArgb(38, 19, 23));

            ColorConvert.Add((uint)250, Color.FromArgb(84, 84, 84));
            ColorConvert.Add((uint)251, Color.FromArgb(118, 118, 118));
            ColorConvert.Add((uint)252, Color.FromArgb(160, 160, 160));
            ColorConvert.Add((uint)253, Color.FromArgb(192, 192, 192));
            ColorConvert.Add((uint)254, Color.FromArgb(224, 224, 224));
            ColorConvert.Add((uint)255, Color.FromArgb(0, 0, 0));
        }

        /// <summary>
        /// Hands the file name and the current model to the engine, then recomputes the extent at
        /// one pixel per unit whatever the engine reports. The extent is therefore replaced even
        /// when b is false, and the engine's result is returned only after that step.
        /// </summary>
        public bool DecodeFile(string fName)
        {
            bool b = m_Engine.DecodeFile(fName, m_Model);
            m_Extent = CalculateModelExtent(1.0f);
            return b;
        }
        /// <summary>
        /// Follows the same sequence as DecodeFile but for text already in memory: decode into
        /// m_Model, refresh m_Extent at one pixel per unit, then return the engine's result.
        /// </summary>
        public bool DecodeString(string content)
        {
            bool b = m_Engine.DecodeString(content, m_Model);
            m_Extent = CalculateModelExtent(1.0f);
            return b;
        }
        /// <summary>
        /// Replaces both objects instead of emptying them, so any reference a caller took from the
        /// Model property still points at the old entities.
        /// </summary>
        public void Clear()
        {
            m_Model = new Model();
            m_Engine = new Engine();
            // A null extent makes Render return at once until the next decode.
            m_Extent = null;
        }
        /// <summary>
        /// Starts the recursive walk at the root container with no offset, unit scale and zero
        /// rotation. The result goes back to the caller and is not stored in m_Extent.
        /// </summary>
        public Extent CalculateModelExtent(float pixelsPerUnit)
        {
            return CalculateModelExtent(pixelsPerUnit, m_Model.EntityContainer, 0, 0, 1, 1, 0);
        }

        /// <summary>
        /// Draws the whole model so that the cached extent fills sizeUnits. Returns silently when
        /// the graphics, model, root container or extent is missing, and restores the caller's
        /// graphics state on the way out.
        /// </summary>
        public void Render(Graphics graphics, float pixelsPerUnit, SizeF sizeUnits, PointF offsetPixels)
        {
            if (graphics == null)
                return;
            if (this.Model == null)
                return;
            if (this.Model.EntityContainer == null)
                return;
            if (this.Extent == null)
                return;

            // Converts the pixel offset into drawing units; for example, an offset of (30, 10)
            // pixels at 2 pixels per unit becomes (15, 5) units.
            PointF offsetUnits = new PointF(offsetPixels.X / pixelsPerUnit,
                                            offsetPixels.Y / pixelsPerUnit);

            // Each axis's scale is the target size divided by the extent size, so a 200 by 50
            // extent drawn into 100 by 100 units gives factors 0.5 and 2, and the aspect ratio is
            // not kept. A zero Width or Height gives an infinite or NaN factor, since float
            // division does not throw.
            SizeF scale = new SizeF(sizeUnits.Width / (float)this.Extent.Width,
                                    sizeUnits.Height / (float)this.Extent.Height);

            // Saves the caller's graphics state; EndContainer at the end restores it, so the
            // transform set below never leaks out of this call.
            GraphicsContainer container = graphics.BeginContainer();

            // Y-axis needs to be reflected.
            // (in DXF coordinate system, Y is up and in GDI+ Y is down)
            Matrix matrix_ = new Matrix(1, 0, 0, -1, 0, sizeUnits.Height * pixelsPerUnit + 2 * offsetPixels.Y);
            // Assigning Transform replaces the world transform instead of combining with it. The
            // matrix maps y to dy minus y, where dy is sizeUnits.Height times pixelsPerUnit plus
            // twice offsetPixels.Y. With a height of 100 units, 2 pixels per unit and an offset Y
            // of 10, dy is 220, so y of 0 lands on pixel row 220 and y of 200 on row 20.
            graphics.Transform = matrix_;
            matrix_.Dispose();

            // Root entities start at the unit offset with the scale taken from the extent; nested
            // inserts add their scaled insertion point to the offset and multiply the scale.
            Render(graphics, pixelsPerUnit, this.Model.EntityContainer,
                    offsetUnits.X, offsetUnits.Y, scale.Width, scale.Height);

            graphics.EndContainer(container);
        }

        /// <summary>
        /// Draws every entity in container with the given offset and scale. Each item is tried
        /// against the entity types in a fixed order, and only the first match is drawn; items of
        /// any other type are skipped. Each drawable entity gets a fresh helper object, and inserts
        /// recurse into this method.
        /// </summary>
        private void Render(Graphics graphics, float pixelsPerUnit, DL_EntityContainer container, 
                            double xOffsetUnits, double yOffsetUnits, double xScaleFactor, double yScaleFactor)
        {
            Dictionary<uint, Color> CC = ColorConvert;
            CC = null;
            foreach (DL_Entity item in container)
            {
                DL_ArcData a = item as DL_ArcData;
                DL_EllipseData e = item as DL_EllipseData;
                DL_CircleData c = item as DL_CircleData;
                DL_PolylineData p = item as DL_PolylineData;
                DL_LineData l = item as DL_LineData;
                DL_MTextData m = item as DL_MTextData;
                DL_TextData t = item as DL_TextData;
                DL_InsertData i = item as DL_InsertData;

                if (a != null)
                {
                    Arc arc = new Arc();
                    arc.Draw(graphics, pixelsPerUnit, a,
                                xOffsetUnits, yOffsetUnits, xScaleFactor, yScaleFactor, CC, m_Color);
                }
                else if (e != null)
                {
                    Ellipse ell = new Ellipse();
                    ell.Draw(graphics, pixelsPerUnit, e, 
                                xOffsetUnits, yOffsetUnits, xScaleFactor, yScaleFactor, CC, m_Color);
                }
                else if (c != null)
                {
                    Circle cir = new Circle();
                    cir.Draw(graphics, pixelsPerUnit, c, 
                                xOffsetUnits, yOffsetUnits, xScaleFactor, yScaleFactor, CC, m_Color);
		        }
                else if (p != null)
                {
                    Polyline pl = new Polyline();
                    pl.Draw(graphics, pixelsPerUnit, p, 
                                xOffsetUnits, yOffsetUnits, xScaleFactor, yScaleFactor, CC, m_Color);
                }
                else if (l != null)
                {
                    Line li = new Line();
                    li.Draw(graphics, pixelsPerUnit, l, 
                                xOffsetUnits, yOffsetUnits, xScaleFactor, yScaleFactor, CC, m_Color);
                }
                else if (m != null)
                {
                    MText mt = new MText();
                    mt.Draw(graphics, pixelsPerUnit, m, 
                                xOffsetUnits, yOffsetUnits, xScaleFactor, yScaleFactor, CC, m_Color);
                }
                else if (t != null)
                {
                    Text tex = new Text();
                    tex.Draw(graphics, pixelsPerUnit, t, 
                                xOffsetUnits, yOffsetUnits, xScaleFactor, yScaleFactor, CC, m_Color);
                }
                else if (i != null)
                {
                    // Skips an insert with no block, and also one whose block is already open
                    // higher up the recursion. In that case Add returns false and nothing is
                    // added, so the finally below runs only for the insert that added the entry.
                    if(i.Block != null && m_OpenBlocks.Add(i.Block.EntityContainer))
                    {
                        try
                        {
                            // Repeats the insert over a grid of rows by columns; if either count
                            // is zero or negative, no copy is drawn. For 2 rows, 3 columns, row
                            // spacing 5 and column spacing 10, copies start at column steps 0, 10
                            // and 20 and row steps 0 and 5, six copies in all.
                            int columns = i.NumberOfColumns;
                            int rows = i.NumberOfRows;
                            double rowSpacing = i.RowSpacing;
                            double colSpacing = i.ColumnSpacing;
                            for(int j = 0; j < rows; j++)
                            {
                                for (int k = 0; k < columns; k++)
                                {
                                    // Each copy's origin is the parent's offset plus the insertion
                                    // point and its grid step scaled by the parent's factors, cast
                                    // to float, so coordinates keep only about seven significant digits.
                                    PointF offsetUnits = new PointF((float)(xOffsetUnits + (i.InsertLocationX + k * colSpacing) * xScaleFactor),
                                                                    (float)(yOffsetUnits + (i.InsertLocationY + j * rowSpacing) * yScaleFactor));
                                    // A container per copy keeps this copy's rotation from
                                    // carrying into the next copy or the next entity.
                                    GraphicsContainer container__ = graphics.BeginContainer();

                                    // With Prepend, the last call applies to points first: a point
                                    // is shifted by minus the origin, rotated by AngleDegrees,
                                    // then shifted back. This turns the copy about its own origin
                                    // in pixels, not about the surface's origin.
                                    graphics.TranslateTransform(offsetUnits.X * pixelsPerUnit,
                                                                offsetUnits.Y * pixelsPerUnit, 
                                                                MatrixOrder.Prepend);
                                    graphics.RotateTransform((float)i.AngleDegrees, MatrixOrder.Prepend);
                                    graphics.TranslateTransform(-offsetUnits.X * pixelsPerUnit, 
                                                                -offsetUnits.Y * pixelsPerUnit, 
                                                                MatrixOrder.Prepend);
                                    // The block's entities draw at this copy's origin with the
                                    // insert's ScaleX and ScaleY, multiplied by
                                    // xScaleFactor and yScaleFactor.
                                    Render(graphics, pixelsPerUnit, i.Block.EntityContainer, offsetUnits.X, offsetUnits.Y,
                                                                i.ScaleX * xScaleFactor, i.ScaleY * yScaleFactor);
                                    graphics.EndContainer(container__);
                                }
                            }
                        }
                        finally
                        {
                            // Runs even if drawing throws, so the block is closed again and later
                            // inserts of the same block, including siblings in this container,
                            // still draw.
                            m_OpenBlocks.Remove(i.Block.EntityContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the Render walk but merges each entity's extent into ret instead of drawing. The
        /// helpers receive the offset, scale and rotation of the enclosing insert. Inserts recurse
        /// with their own offset, scale and angle, repeated for every grid cell, so each copy can
        /// widen the bounds.
        /// </summary>
        private Extent CalculateModelExtent(float pixelsPerUnit, 
                                            DL_EntityContainer container, 
                                            double xOffset, 
                                            double yOffset,
                                            double xScale,
                                            double yScale,
                                            double angleDegrees)
        {
            //Calculate the extent of the drawing
            Extent ret = new Extent();
            // With no model, the freshly built Extent is returned as it is.
            if (this.Model != null)
            {
                foreach (DL_Entity item in container)
                {
                    Extent extent = null;
                    DL_ArcData a = item as DL_ArcData;
                    DL_EllipseData e = item as DL_EllipseData;
                    DL_CircleData c = item as DL_CircleData;
                    DL_PolylineData p = item as DL_PolylineData;
                    DL_LineData l = item as DL_LineData;
                    DL_MTextData m = item as DL_MTextData;
                    DL_TextData t = item as DL_TextData;
                    DL_InsertData i = item as DL_InsertData;
                    // Casts are tested in the same order as in Render, so the bounds and the
                    // drawing agree on which type each entity is treated as.
                    if (a != null)
                    {
                        Arc arc = new Arc();
                        extent = arc.CalculateExtent(pixelsPerUnit, 
                            a, xOffset, yOffset, xScale, yScale, angleDegrees);
                        ret.Merge(extent);
                    }
                    else
                    if (e != null)
                    {
                        Ellipse ell = new Ellipse();
                        extent = ell.CalculateExtent(pixelsPerUnit, 
                            e, xOffset, yOffset, xScale, yScale, angleDegrees);
                        ret.Merge(extent);
                    }
                    else
                    if (c != null)
                    {
                        Circle cir = new Circle();
                        extent = cir.CalculateExtent(pixelsPerUnit, 
                            c, xOffset, yOffset, xScale, yScale, angleDegrees);
                        ret.Merge(extent);
		            }
                    else
                    if (p != null)
                    {
                        Polyline pl = new Polyline();
                        extent = pl.CalculateExtent(pixelsPerUnit, 
                            p, xOffset, yOffset, xScale, yScale, angleDegrees);
                        ret.Merge(extent);
                    }
                    else
                    if (l != null)
                    {
                        Line li = new Line();
                        extent = li.CalculateExtent(pixelsPerUnit, 
                            l, xOffset, yOffset, xScale, yScale, angleDegrees);
                        ret.Merge(extent);
                    }
                    else
                    if (m != null)
                    {
                        MText mt = new MText();
                        extent = mt.CalculateExtent(pixelsPerUnit, 
                            m, xOffset, yOffset, xScale, yScale, angleDegrees);
                        ret.Merge(extent);
                    }
                    else
                    if (t != null)
                    {
                        Text tex = new Text();
                        extent = tex.CalculateExtent(pixelsPerUnit, 
                            t, xOffset, yOffset, xScale, yScale, angleDegrees);
                        ret.Merge(extent);
                    }
                    else
                    if (i != null)
                    {
                        // Uses the same cycle guard as Render: a block already open is left out of
                        // the bounds instead of being measured again.
                        if(i.Block != null && m_OpenBlocks.Add(i.Block.EntityContainer))
                        {
                            try
                            {
                                // The grid loop matches Render's, so every drawn copy also adds to
                                // the bounds, and zero rows or columns add nothing.
                                int columns = i.NumberOfColumns;
                                int rows = i.NumberOfRows;
                                double rowSpacing = i.RowSpacing;
                                double colSpacing = i.ColumnSpacing;
                                for (int j = 0; j < rows; j++)
                                {
                                    for (int k = 0; k < columns; k++)
                                    {
                                        // Casts to float as Render does, so both walks work from
                                        // the same rounded origins.
                                        PointF offset = new PointF((float)(xOffset + i.InsertLocationX + k * colSpacing),
                                                                   (float)(yOffset + i.InsertLocationY + j * rowSpacing));
                                        // The nested call passes the insert's own scale and angle,
                                        // not the ones this call received, and the copy's bounds
                                        // are merged into ret.
                                        extent = CalculateModelExtent(pixelsPerUnit, i.Block.EntityContainer, 
                                                                        offset.X, offset.Y, 
                                                                        i.ScaleX, i.ScaleY, i.AngleDegrees);
                                        ret.Merge(extent);
                                    }
                                }
                            }
                            finally
                            {
                                // Removes the block even if a helper throws, leaving the set as it
                                // was before this insert.
                                m_OpenBlocks.Remove(i.Block.EntityContainer);
                            }
                        }
                    }
                }
            }

            // Holds the merged bounds of every entity and insert copy visited.
            return ret;
        }
        /// <summary>
        /// Turns a rectangle with negative width or height into the same area with positive size by
        /// moving its corner. For X of 10 and Width of -4, the result is X 6 and Width 4, covering
        /// the same span from 6 to 10. Y and Height work the same way, and an already positive
        /// rectangle is left unchanged.
        /// </summary>
        public static void Normalize(ref RectangleF rout)
        {
            if (rout.Width < 0)
            {
                rout.Width = -rout.Width;
                rout.X -= rout.Width;
            }
            if (rout.Height < 0)
            {
                rout.Height = -rout.Height;
                rout.Y -= rout.Height;
            }
        }
    }
}

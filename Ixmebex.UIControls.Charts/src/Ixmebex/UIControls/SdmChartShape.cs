/*
 * Reads an outline shape from an XML document of Mesh3D elements, turns each mesh's vertex list
 * into SdmChartLine segments and keeps the bounding box of all segments so that drawing and hit
 * testing can map shape units to pixels. LoadXML or LoadXMLString parse text into m_XMLDoc and
 * call LoadXmlDoc. LoadXmlDoc walks the meshes through LoadMesh, LoadPrimitive, LoadVertex and
 * LoadPoint and hands the points to ConvertToLines. SaveXML edits that same retained document in
 * place, so a shape must be loaded before it can be saved. Draw and HitTest both stretch the
 * bounding box to a requested size in metres, then apply a pixels-per-metre scale and a pixel
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// One straight segment between two points in shape units. Both points are PointF values, so
    /// the properties hand out copies and a caller changes an end only by assigning a whole new
    /// point.
    /// </summary>
    [Serializable()]
    public class SdmChartLine : System.MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives this remoted object no lease, so it stays alive as long as its
        /// application domain does instead of expiring after the default lease time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private PointF m_p1 = new PointF(0, 0);
        private PointF m_p2 = new PointF(0, 0);
        public SdmChartLine()
        {

        }
        public SdmChartLine(PointF p1, PointF p2)
        {
            m_p1 = p1;
            m_p2 = p2;
        }

        public PointF P1
        {
            get { return m_p1; }
            set { m_p1 = value; }
        }

        public PointF P2
        {
            get { return m_p2; }
            set { m_p2 = value; }
        }
    }

    /// <summary>
    /// A drawable outline made of SdmChartLine segments plus its colour, pen width and bounding
    /// box. MinX, MinY, MaxX and MaxY are recomputed only by ConvertToLines and Rescale. Assigning
    /// ShapeArray or the bound properties directly leaves the bounds as they were, and Draw and
    /// HitTest keep using those numbers.
    /// </summary>
    [Serializable()]
    public class SdmChartShape : System.MarshalByRefObject
    {
        /// <summary>
        /// Same unlimited remoting lifetime as SdmChartLine.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        /// <summary>
        /// Mesh type codes as read from a Mesh3D Type element; the values follow OpenGL primitive
        /// mode numbering. Only GL_LINES, GL_LINE_LOOP and GL_POLYGON get their own handling in
        /// ConvertToLines; every other code is joined as an open strip.
        /// </summary>
        const int GL_POINTS = 0x0000;
        const int GL_LINES = 0x0001;
        const int GL_LINE_LOOP = 0x0002;
        const int GL_LINE_STRIP = 0x0003;
        const int GL_TRIANGLES = 0x0004;
        const int GL_TRIANGLE_STRIP = 0x0005;
        const int GL_TRIANGLE_FAN = 0x0006;
        const int GL_QUADS = 0x0007;
        const int GL_QUAD_STRIP = 0x0008;
        const int GL_POLYGON = 0x0009;


        private bool m_IsScalable;
        private float m_LineWidth;
        private float m_MinX;
        private float m_MinY;
        private float m_MaxX;
        private float m_MaxY;
        /// <summary>
        /// Width and height of the bounding box in shape units, kept as MaxX - MinX and MaxY - MinY
        /// by the methods that recompute the bounds. Draw and HitTest divide the requested metre
        /// size by these.
        /// </summary>
        private float m_HorizontalExtent;
        private float m_VerticalExtent;
        private List<SdmChartLine> m_ShapeArray = new List<SdmChartLine>();
        private Color m_Color = Color.Purple;
        private string m_ShapeFileName = "";
        private string m_ShapeName = "";
        /// <summary>
        /// Document last loaded by LoadXML or LoadXMLString, kept so that SaveXML can rewrite it
        /// rather than build a new file. Null until one of those loads runs.
        /// </summary>
        private XmlDocument m_XMLDoc;

        public List<SdmChartLine> ShapeArray
        {
            get { return m_ShapeArray; }
            set { m_ShapeArray = value; }
        }

        public bool IsScalable
        {
            get { return m_IsScalable; }
            set { m_IsScalable = value; }
        }

        public float LineWidth
        {
            get { return m_LineWidth; }
            set { m_LineWidth = value; }
        }

        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float MinX
        {
            get { return m_MinX; }
            set { m_MinX = value; }
        }

        public float MinY
        {
            get { return m_MinY; }
            set { m_MinY = value; }
        }

        public float MaxX
        {
            get { return m_MaxX; }
            set { m_MaxX = value; }
        }

        public float MaxY
        {
            get { return m_MaxY; }
            set { m_MaxY = value; }
        }

        public float HorizontalExtent
        {
            get { return m_HorizontalExtent; }
            set { m_HorizontalExtent = value; }
        }

        public float VerticalExtent
        {
            get { return m_VerticalExtent; }
            set { m_VerticalExtent = value; }
        }

        public string ShapeFileName
        {
            get { return m_ShapeFileName; }
            set { m_ShapeFileName = value; }
        }

        public string ShapeName
        {
            get { return m_ShapeName; }
            set { m_ShapeName = value; }
        }

        public int LineCount
        {
            get { return m_ShapeArray.Count; }
        }

        /// <summary>
        /// Colour ends up Red here although the field starts as Purple; loading resets it again to
        /// DarkOrange before reading the file.
        /// </summary>
        public SdmChartShape()
        {
            IsScalable = false;
            LineWidth = 0.0f;
            Color = Color.Red;
            MinX = 0.0f;
            MinY = 0.0f;
            MaxX = 0.0f;
            MaxY = 0.0f;
            HorizontalExtent = 0.0f;
            VerticalExtent = 0.0f;
        }

        /// <summary>
        /// Copies every segment into new SdmChartLine objects, so rescaling the clone leaves this
        /// shape's lines untouched. ShapeFileName and the loaded XML document are not carried over,
        /// so SaveXML on the clone returns false until it loads a document itself.
        /// </summary>
        public SdmChartShape Clone ()
        {
            SdmChartShape pRetval = new SdmChartShape();
            pRetval.ShapeArray = new List<SdmChartLine>();
            foreach (SdmChartLine pShape in m_ShapeArray) {
                var p1 = new PointF(pShape.P1.X, pShape.P1.Y);
                var p2 = new PointF(pShape.P2.X, pShape.P2.Y);
                pRetval.ShapeArray.Add(new SdmChartLine(p1, p2));
            }

            pRetval.IsScalable = IsScalable;
            pRetval.LineWidth = LineWidth;
            pRetval.Color = Color;
            pRetval.MinX = MinX;
            pRetval.MinY = MinY;
            pRetval.MaxX = MaxX;
            pRetval.MaxY = MaxY;
            pRetval.HorizontalExtent = HorizontalExtent;
            pRetval.VerticalExtent = VerticalExtent;
            pRetval.ShapeName = (String)ShapeName.Clone();
            return pRetval;
        }

        /// <summary>
        /// Multiplies every end point by sx and sy in place and recomputes the bounds from the new
        /// points. Example: with sx = 2 and sy = 0.5, a segment (1, 4)-(3, -2) becomes (2, 2)-(6,
        /// -1). A negative factor mirrors the shape, and because min and max are rebuilt from
        /// scratch the box still ends up with MinX not above MaxX.
        /// </summary>
        public void Rescale(float sx, float sy)
        {
            // Bounds start inverted so the first compared point sets both minimum and maximum.
            MinX = float.MaxValue;
            MaxX = float.MinValue;
            MinY = float.MaxValue;
            MaxY = float.MinValue;

            int nLineCount = m_ShapeArray.Count;

            for (int n = 0; n < nLineCount; n++)
            {
                SdmChartLine line = this.m_ShapeArray[n];
                PointF p1 = line.P1;
                PointF p2 = line.P2;
                float x1 = p1.X * sx;
                float y1 = p1.Y * sy;
                float x2 = p2.X * sx;
                float y2 = p2.Y * sy;

                // A new SdmChartLine replaces the old one, so references to the previous segment
                // objects held elsewhere keep the unscaled coordinates.
                SdmChartLine pl = new SdmChartLine(new PointF(x1, y1), new PointF(x2, y2));

                m_ShapeArray[n] = pl;

                if (x1 > MaxX)
                    MaxX = x1;
                if (x2 > MaxX)
                    MaxX = x2;

                if (x1 < MinX)
                    MinX = x1;
                if (x2 < MinX)
                    MinX = x2;

                if (y1 > MaxY)
                    MaxY = y1;
                if (y2 > MaxY)
                    MaxY = y2;

                if (y1 < MinY)
                    MinY = y1;
                if (y2 < MinY)
                    MinY = y2;
            }

            this.HorizontalExtent = MaxX - MinX;
            this.VerticalExtent = MaxY - MinY;
        }

        /// <summary>
        /// Tests a client point against the shape's bounding box as placed on screen, not against
        /// the segments themselves. On a hit, hitOffset is the point's distance from the box's
        /// top-left corner; otherwise it stays (0, 0).
        /// </summary>
        public bool HitTest(PointF ptClient, float fPixelsPerMetre, SizeF sizeMetres, PointF offsetPixels, out PointF hitOffset)
        {
            hitOffset = new PointF(0.0f, 0.0f);
            // Factor that stretches the box to the requested metre size in each direction; Draw
            // derives the same factor.
            SizeF sizeOffsets = new SizeF(HorizontalExtent != 0.0f ? sizeMetres.Width / HorizontalExtent : 0.0f,
                VerticalExtent != 0.0f ? sizeMetres.Height / VerticalExtent : 0.0f);
            // The left edge is MinX carried through the same scale and shifted by the pixel
            // offset; with MinX at 0 it sits exactly on offsetPixels.X.
            float fLeft = MinX * sizeOffsets.Width * fPixelsPerMetre + offsetPixels.X;
            float fTop = MinY * sizeOffsets.Height * fPixelsPerMetre + offsetPixels.Y;
            // The extent cancels out, so the box is sizeMetres in pixels: 2 m wide at 50 pixels
            // per metre gives 100 pixels.
            float fWidth = HorizontalExtent * sizeOffsets.Width * fPixelsPerMetre;
            float fHeight = VerticalExtent * sizeOffsets.Height * fPixelsPerMetre;
            RectangleF rect = new RectangleF(fLeft, fTop, fWidth, fHeight);
            bool bRetval = rect.Contains(ptClient);
            if (bRetval == true)
                hitOffset = new PointF(ptClient.X - rect.X, ptClient.Y - rect.Y);
            return bRetval;
        }

        /// <summary>
        /// Draws the shape so that its bounding box starts at offsetPixels and spans sizeMetres
        /// times fPixelsPerMetre pixels. A segment whose start, after mapping to pixels, equals the
        /// previous segment's end is gathered into the same polyline. Each polyline is drawn with
        /// one DrawLines call, so joins are drawn as joins rather than as overlapping line ends.
        /// </summary>
        public void Draw(Graphics graphics, float fPixelsPerMetre, SizeF sizeMetres, PointF offsetPixels)
        {
            int nLineCount = this.LineCount;
            SizeF sizeOffsets = new SizeF(HorizontalExtent != 0.0f ? sizeMetres.Width / HorizontalExtent : 0.0f,
                VerticalExtent != 0.0f ? sizeMetres.Height / VerticalExtent : 0.0f);

            if (nLineCount > 0)
            {

                // The container keeps the anti-aliasing setting local; EndContainer in the finally
                // block restores the caller's Graphics state.
                GraphicsContainer gContainer = graphics.BeginContainer();

                float fLineWidth;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                fLineWidth = LineWidth;
                // A width of zero, which SaveXML always writes, is drawn with a width of 1.
                if (fLineWidth == 0.0f)
                    fLineWidth = 1.0f;

                Pen pen = new Pen(this.Color, fLineWidth);

                try
                {

                    // The first segment's mapped start never equals this point, so it always opens
                    // a new polyline.
                    PointF previous = new PointF(float.MaxValue, float.MaxValue);
                    List<PointF> pPointArray = new List<PointF>();
                    int nIndex = 0;

                    for (int n = 0; n < nLineCount; n++)
                    {
                        SdmChartLine line = this.Line(n);
                        PointF p1, p2;
                        // Shift so the box's top-left is at zero, scale to pixels and stretch by
                        // sizeOffsets, then add the offset. Example: with extent 10,
                        // sizeMetres.Width 2 and 50 pixels per metre, a point 5 units right of
                        // MinX lands 5 x 50 x 0.2 = 50 pixels right of offsetPixels.X.
                        p1 = new PointF(line.P1.X - MinX, line.P1.Y - MinY);
                        p2 = new PointF(line.P2.X - MinX, line.P2.Y - MinY);

                        p1.X = p1.X * fPixelsPerMetre * sizeOffsets.Width;
                        p1.Y = p1.Y * fPixelsPerMetre * sizeOffsets.Height;
                        p1.X = p1.X + offsetPixels.X;
                        p1.Y = p1.Y + offsetPixels.Y;

                        p2.X = p2.X * fPixelsPerMetre * sizeOffsets.Width;
                        p2.Y = p2.Y * fPixelsPerMetre * sizeOffsets.Height;
                        p2.X = p2.X + offsetPixels.X;
                        p2.Y = p2.Y + offsetPixels.Y;


                        // Exact float comparison of mapped points decides whether this segment
                        // continues the current polyline. Tracing (0,0)-(1,0), (1,0)-(1,1),
                        // (5,5)-(6,6): the first opens a list with (0,0) and the second adds
                        // (1,0). The third fails the test, so (1,1) closes the list and a
                        // three-point line is drawn. Then (5,5) opens the next list and the final
                        // block adds (6,6).
                        if (p1 != previous)
                        {
                            // A polyline is only flushed when it holds at least one start point;
                            // the previous end is appended to finish it.
                            if (nIndex > 0)
                            {
                                pPointArray.Add(previous);
                                nIndex++;
                                graphics.DrawLines(pen, pPointArray.ToArray());
                            }
                            pPointArray = new List<PointF>();
                            nIndex = 0;
                        }

                        pPointArray.Add(p1);
                        nIndex++;

                        previous = p2;
                    }

                    // Flush the last open polyline, which the loop itself never draws.
                    if (nIndex > 0)
                    {
                        pPointArray.Add(previous);
                        nIndex++;
                        graphics.DrawLines(pen, pPointArray.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    // A failure mid-draw is logged and the polylines already drawn stay on the
                    // surface.
                    WindowsEvent.Log(ex);
                }
                finally
                {
                    pen.Dispose();
                    graphics.EndContainer(gContainer);
                }
            }
        }

        /// <summary>
        /// No range check of its own; an index outside 0 to LineCount - 1 throws from the list.
        /// </summary>
        public SdmChartLine Line(int nIndex)
        {
            return this.m_ShapeArray[nIndex];
        }

        /// <summary>
        /// Parses XML text into a fresh m_XMLDoc and fills the shape from it. A parse error is
        /// logged and gives false, and LoadXmlDoc is then never reached, so the shape's lines and
        /// bounds are left as they were.
        /// </summary>
        public bool LoadXMLString(string sXmlString)
        {
            bool bRetval = false;

            try
            {
                m_XMLDoc = new XmlDocument();
                // With no resolver, external resources such as DTDs or external entities are not
                // fetched while parsing.
                m_XMLDoc.XmlResolver = null;
                m_XMLDoc.LoadXml(sXmlString);
                m_XMLDoc.PreserveWhitespace = false;
                bRetval = LoadXmlDoc();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        /// <summary>
        /// Same as LoadXMLString but reads a file; a path that does not exist returns false without
        /// touching the current shape or document.
        /// </summary>
        public bool LoadXML(string sPathName)
        {
            bool bRetval = false;

            try
            {
                if (File.Exists(sPathName) == true)
                {
                    m_XMLDoc = new XmlDocument();
                    m_XMLDoc.XmlResolver = null;
                    m_XMLDoc.Load(sPathName);
                    m_XMLDoc.PreserveWhitespace = false;
                    bRetval = LoadXmlDoc();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        /// <summary>
        /// Rebuilds the shape from m_XMLDoc, which one of the load methods must already have set.
        /// All fields are reset first, so a document rejected later, for instance by its version,
        /// still leaves an empty shape named New. Each Mesh3D under Primitives goes to LoadMesh; a
        /// mesh that fails adds no lines and the rest still load. The primitive settings of the
        /// last mesh read win.
        /// </summary>
        public bool LoadXmlDoc()
        {
            bool bRetval = false;

            try
            {
                ShapeFileName = "";
                ShapeName = "New";
                Color = Color.DarkOrange;
                LineWidth = 0.0f;
                IsScalable = false;
                HorizontalExtent = 0.0f;
                VerticalExtent = 0.0f;
                m_ShapeArray.Clear();

                XmlElement doc_element = m_XMLDoc.DocumentElement;
                if (doc_element == null)
                    return false;

                String sFileVersion = "";
                string sName = "";
                string sPathName = "";

                if (GetNodeValue(doc_element, "FileVersion", XmlNodeType.Text, out sFileVersion) == false)
                    return false;

                // Only version 1 is accepted; "1" and "1.0" both parse to it, and text that is not
                // a number throws and is logged.
                if (Convert.ToDouble(sFileVersion) != 1.0f)
                    return false;

                // Name and PathName are optional; when absent, the defaults set above remain.
                if (GetNodeValue(doc_element, "Name", XmlNodeType.Text, out sName) == true)
                    ShapeName = sName.Trim();

                if (GetNodeValue(doc_element, "PathName", XmlNodeType.Text, out sPathName) == true)
                    ShapeFileName = sPathName.Trim();

                XmlElement ptrPrimitives = doc_element.SelectSingleNode("Primitives") as XmlElement;
                // GetElementsByTagName searches all descendants, so Mesh3D elements nested below
                // Primitives' direct children are loaded too.
                XmlNodeList pMeshes = ptrPrimitives.GetElementsByTagName("Mesh3D");
                int nMeshCount = pMeshes.Count;
                if (nMeshCount == 0)
                    return false;

                for (int n = 0; n < nMeshCount; n++)
                {
                    XmlNode ptrMesh = pMeshes[n];
                    LoadMesh(ptrMesh);
                }
                bRetval = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        /// <summary>
        /// Writes the current shape back through the document it was loaded from: Name takes
        /// ShapeName, all Mesh3D elements but the first are dropped, and the first is rewritten
        /// from ShapeArray. The file on disk is written only when every step succeeds, but m_XMLDoc
        /// itself is already changed when false comes back partway.
        /// </summary>
        public bool SaveXML(string szFileName)
        {
            bool bRetval = true;

            try
            {
                if (m_XMLDoc == null)
                    return false;
                XmlElement doc_element = m_XMLDoc.DocumentElement;
                if (doc_element == null)
                    return false;

                // A document without a Name element throws on the next line, which is logged and
                // returns false.
                XmlNode ptrName = doc_element.SelectSingleNode("Name");
                ptrName.InnerText = ShapeName;

                XmlElement pPrimitives = doc_element.SelectSingleNode("Primitives") as XmlElement;
                XmlNodeList pMeshes = pPrimitives.GetElementsByTagName("Mesh3D");
                int nMeshCount = pMeshes.Count;
                if (nMeshCount == 0)
                    return false;

                for (int n = nMeshCount - 1; n >= 1; n--)
                {
                    XmlNode ptrMesh = pMeshes.Item(n);
                    pPrimitives.RemoveChild(ptrMesh);
                }

                XmlElement ptrMesh1 = pMeshes.Item(0) as XmlElement;
                bRetval = SaveMesh(ptrMesh1);

                if (bRetval == false)
                    return false;

                m_XMLDoc.Save(szFileName);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bRetval = false;
            }

            return bRetval;
        }

        /// <summary>
        /// Reads one Mesh3D: first its Primitive3D settings, then its numeric Type, then the
        /// Position of every Vertex3D under Vertices, and turns the points into segments. Any
        /// missing part returns false and adds no lines, though settings already read by
        /// LoadPrimitive stay. A mesh with a Vertices element but no vertices counts as success and
        /// leaves the bounds untouched.
        /// </summary>
        private bool LoadMesh(XmlNode ptrMesh)
        {
            bool bRetval = false;
            int nType = 0;

            try
            {
                //read primitive
                bRetval = LoadPrimitive(ptrMesh);

                if (bRetval == false)
                    return false;

                //read type
                string sType = "";
                bRetval = GetNodeValue(ptrMesh, "Type", XmlNodeType.Text, out sType);

                if (bRetval == false)
                    return false;

                // Type text must be an integer; anything else throws and is logged, giving false.
                nType = Convert.ToInt32(sType);

                XmlNode ptrVertices = ptrMesh.SelectSingleNode("Vertices");
                if (ptrVertices == null)
                    return false;

                XmlNodeList pVertices = (ptrVertices as XmlElement).GetElementsByTagName("Vertex3D");

                int nVertexCount = pVertices.Count;
                if (nVertexCount == 0)
                    return true;

                List<PointF> pPointArray = new List<PointF>();

                for (int n = 0; n < nVertexCount; n++)
                {
                    XmlNode ptrVertex = pVertices[n];
                    PointF point = new PointF(0.0f, 0.0f);
                    if (LoadVertex(ptrVertex, out point) == false)
                        return false;
                    pPointArray.Add(point);
                }

                bRetval = ConvertToLines(nType, pPointArray);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        /// <summary>
        /// Appends segments built from the points to ShapeArray, then recomputes the bounds over
        /// every segment held, so after several meshes the box covers all of them. Y is negated on
        /// the way in and CreatePoint negates it again when saving, so a file keeps its own sign
        /// through a load and save.
        /// </summary>
        private bool ConvertToLines(int nType, List<PointF> rPointArray)
        {
            bool bRetval = true;

            int n;
            //convert to my internal format
            switch (nType)
            {
                // GL_LINES takes the points in pairs: six points give three separate segments.
                case GL_LINES:
                    //convert to lines in my format
                    for (n = 0; n + 1 < rPointArray.Count; n+= 2)
                    {
                        PointF pt1 = rPointArray[n];
                        PointF pt2 = rPointArray[n + 1];
                        pt1.Y = -pt1.Y;
                        pt2.Y = -pt2.Y;
                        SdmChartLine pLine = new SdmChartLine(pt1, pt2);
                        m_ShapeArray.Add(pLine);
                    }
                    break;

                default:
                    //convert to lines in my format
                    for (n = 0; n < rPointArray.Count; n++)
                    {
                        // Other types chain neighbours: four points give three segments, and a
                        // loop or polygon adds a fourth from the last point back to the first.
                        if (n == rPointArray.Count - 1)
                        {
                            if (nType == GL_LINE_LOOP || nType == GL_POLYGON)
                            {
                                //connect to first in array
                                PointF pt1 = rPointArray[n];
                                PointF pt2 = rPointArray[0];
                                pt1.Y = -pt1.Y;
                                pt2.Y = -pt2.Y;
                                SdmChartLine pLine = new SdmChartLine(pt1, pt2);
                                m_ShapeArray.Add(pLine);
                            }
                        }
                        else
                        {
                            PointF pt1 = rPointArray[n];
                            PointF pt2 = rPointArray[n + 1];
                            pt1.Y = -pt1.Y;
                            pt2.Y = -pt2.Y;
                            SdmChartLine pLine = new SdmChartLine(pt1, pt2);
                            m_ShapeArray.Add(pLine);
                        }
                    }
                    break;
            }

            //find overall ranges
            MinX = float.MaxValue;
            // Bounds start inverted so the first end point seen sets them.
            MaxX = float.MinValue;
            MinY = float.MaxValue;
            MaxY = float.MinValue;

            int nLineCount = m_ShapeArray.Count;

            for (n = 0; n < nLineCount; n++)
            {
                SdmChartLine line = this.m_ShapeArray[n];
                PointF point1 = line.P1;
                PointF point2 = line.P2;
                float x1 = point1.X;
                float y1 = point1.Y;
                float x2 = point2.X;
                float y2 = point2.Y;

                if (x1 > MaxX)
                    MaxX = x1;
                if (x2 > MaxX)
                    MaxX = x2;

                if (x1 < MinX)
                    MinX = x1;
                if (x2 < MinX)
                    MinX = x2;

                if (y1 > MaxY)
                    MaxY = y1;
                if (y2 > MaxY)
                    MaxY = y2;

                if (y1 < MinY)
                    MinY = y1;
                if (y2 < MinY)
                    MinY = y2;
            }

            this.HorizontalExtent = MaxX - MinX;
            this.VerticalExtent = MaxY - MinY;

            return bRetval;
        }

        /// <summary>
        /// Reads IsScalable and LineWidth from Primitive3D. Both must be present, or nothing is set
        /// and false is returned; the &amp;&amp; chain stops at the first missing value. LineColour
        /// is optional, and when present it overwrites the colour.
        /// </summary>
        private bool LoadPrimitive(XmlNode ptrParent)
        {
            bool bRetval = true;

            try
            {
                //Primitive3D
                String sIsScalable = "", sLineWidth = "";
                XmlNode pPrimitive = ptrParent.SelectSingleNode("Primitive3D");
                bRetval = bRetval && GetNodeValue(pPrimitive, "IsScalable", XmlNodeType.Text, out sIsScalable);
                bRetval = bRetval && GetNodeValue(pPrimitive, "LineWidth", XmlNodeType.Text, out sLineWidth);

                if (bRetval == true)
                {
                    // Any text other than empty or "0" counts as scalable.
                    this.IsScalable = (sIsScalable != "" && sIsScalable != "0");
                    this.LineWidth = Convert.ToSingle(sLineWidth);
                    XmlNode ptrLineColour = pPrimitive.SelectSingleNode("LineColour");

                    // LoadColour writes m_Color directly through its out parameter, so a
                    // LineColour without a complete RGBColour sets the colour to Black and returns
                    // false.
                    if (ptrLineColour != null)
                        bRetval = LoadColour(ptrLineColour, out m_Color);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        private bool LoadVertex(XmlNode ptr3DVertex, out PointF rPoint)
        {
            bool bRetval = false;
            rPoint = new PointF(0.0f, 0.0f);

            try
            {
                XmlNode ptrPosition = ptr3DVertex.SelectSingleNode("Position");

                if (ptrPosition != null)
                    bRetval = LoadPoint(ptrPosition, out rPoint);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        /// <summary>
        /// Reads Red, Green, Blue and Alpha as fractions and scales each by 255 with Math.Round,
        /// which rounds halves to even: 0.5 gives 127.5 and so 128, and 1 gives 255.
        /// </summary>
        private bool LoadColour(XmlNode ptrParent, out Color rColour)
        {
            bool bRetval = true;
            rColour = Color.Black;

            try
            {
                //RGBColour
                String sRed = "", sGreen = "", sBlue = "", sAlpha = "";

                // All four components must be present; the first missing one stops the chain and
                // the colour stays Black.
                XmlNode pRGBColour = ptrParent.SelectSingleNode("RGBColour");
                bRetval = bRetval && GetNodeValue(pRGBColour, "Red", XmlNodeType.Text, out sRed);
                bRetval = bRetval && GetNodeValue(pRGBColour, "Green", XmlNodeType.Text, out sGreen);
                bRetval = bRetval && GetNodeValue(pRGBColour, "Blue", XmlNodeType.Text, out sBlue);
                bRetval = bRetval && GetNodeValue(pRGBColour, "Alpha", XmlNodeType.Text, out sAlpha);

                if (bRetval == true)
                {
                    rColour = Color.FromArgb((int)Math.Round(255.0f * Convert.ToDouble(sAlpha)), (int)Math.Round(255.0f * Convert.ToDouble(sRed)),
                        (int)Math.Round(255.0f * Convert.ToDouble(sGreen)), (int)Math.Round(255.0f * Convert.ToDouble(sBlue)));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        /// <summary>
        /// Reads X and Y from the Point3D under the given node; Z is ignored, so the shape is flat.
        /// Both must be present, or the point stays (0, 0) and false is returned.
        /// </summary>
        private bool LoadPoint(XmlNode ptrParent, out PointF rPoint)
        {
            bool bRetval = true;
            rPoint = new PointF(0.0f, 0.0f);

            try
            {
                //Point3D
                String sX = "", sY = "";

                XmlNode pPoint3D = ptrParent.SelectSingleNode("Point3D");
                bRetval = bRetval && GetNodeValue(pPoint3D, "X", XmlNodeType.Text, out sX);
                bRetval = bRetval && GetNodeValue(pPoint3D, "Y", XmlNodeType.Text, out sY);

                if (bRetval == true)
                {
                    rPoint.X = Convert.ToSingle(sX);
                    rPoint.Y = Convert.ToSingle(sY);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bRetval;
        }

        /// <summary>
        /// Finds the first child element with the given name and returns the value of its first
        /// direct child node of the requested type. An empty element such as &lt;Name/&gt; has no
        /// text node, so it gives false and an empty string. A null parent gives the same, which
        /// lets callers chain lookups on a node that may be missing.
        /// </summary>
        private bool GetNodeValue(XmlNode parent, string childNodeName, XmlNodeType childNodeType, out String rVal)
        {
            bool bRetval = false;
            rVal = "";

            if (parent != null)
            {
                XmlNode child_node = parent.SelectSingleNode(childNodeName);
                if (child_node != null)
                {
                    foreach (XmlNode ptrChildElement in child_node.ChildNodes)
                    {
                        if (ptrChildElement.NodeType == childNodeType)
                        {
                            rVal = ptrChildElement.Value;
                            bRetval = true;
                            break;
                        }
                    }
                }
            }

            return bRetval;
        }

        private bool SetNodeValue(XmlNode parent, string childNodeName, XmlNodeType childNodeType, String rVal)
        {
            bool bRetval = false;
            rVal = "";

            if (parent != null)
            {
                XmlNode child_node = parent.SelectSingleNode(childNodeName);
                if (child_node != null)
                {
                    foreach (XmlNode ptrChildElement in child_node.ChildNodes)
                    {
                        if (ptrChildElement.NodeType == childNodeType)
                        {
                            ptrChildElement.Value = rVal;
                            bRetval = true;
                            break;
                        }
                    }
                }
            }

            return bRetval;
        }

        /// <summary>
        /// Rewrites one Mesh3D so it holds every segment as an independent pair of vertices. Type
        /// is set to 1, the GL_LINES code, so a later load pairs the vertices back into the same
        /// segments. A loop of four points, loaded as four segments, is saved as eight vertices.
        /// </summary>
        private bool SaveMesh(XmlElement ptrMesh)
        {
            bool bRetval = true;

            try
            {
                //modify primitive
                bRetval = SavePrimitive(ptrMesh);

                if (bRetval == false)
                    return false;

                //modify type
                ptrMesh.SelectSingleNode("Type").InnerText = "1";

                XmlNode ptrVertices = ptrMesh.SelectSingleNode("Vertices");
                if (ptrVertices == null)
                    return false;

                // The old Vertices element is removed and a new empty one appended, so it now sits
                // after the mesh's other children.
                ptrMesh.RemoveChild(ptrVertices);
                ptrVertices = m_XMLDoc.CreateElement("Vertices");
                ptrMesh.AppendChild(ptrVertices);

                int nLineCount = m_ShapeArray.Count;

                for (int n = 0; n < nLineCount; n++)
                {
                    SdmChartLine line = this.m_ShapeArray[n];

                    bRetval = CreateVertex(ptrVertices as XmlElement, line.P1);

                    if (bRetval == false)
                        return false;

                    bRetval = CreateVertex(ptrVertices as XmlElement, line.P2);

                    if (bRetval == false)
                        return false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bRetval = false;
            }

            return bRetval;
        }

        /// <summary>
        /// Appends one Vertex3D holding its Position point and a fixed ScalingFactor of 1.000000.
        /// </summary>
        private bool CreateVertex(XmlElement ptrParent, PointF point)
        {
            bool bRetval = true;

            try
            {
                XmlElement pVertex = m_XMLDoc.CreateElement("Vertex3D");
                ptrParent.AppendChild(pVertex);
                XmlElement pPosition = m_XMLDoc.CreateElement("Position");
                pVertex.AppendChild(pPosition);

                bRetval = CreatePoint(pPosition, point);

                if (bRetval == false)
                    return false;

                XmlElement pScalingFactor = m_XMLDoc.CreateElement("ScalingFactor");
                pVertex.AppendChild(pScalingFactor);
                pScalingFactor.InnerText = "1.000000";
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bRetval = false;
            }

            return bRetval;
        }

        /// <summary>
        /// Writes X and the negated Y with G7 formatting, at most seven significant digits, so
        /// 1.23456789 is written as 1.234568. Z is always 0.0. The text follows the current
        /// culture, as does the Convert parsing used when loading.
        /// </summary>
        private bool CreatePoint(XmlElement ptrParent, PointF point)
        {
            bool bRetval = true;

            try
            {
                XmlElement pPoint = m_XMLDoc.CreateElement("Point3D");
                ptrParent.AppendChild(pPoint);

                XmlElement pX = m_XMLDoc.CreateElement("X");
                pPoint.AppendChild(pX);
                pX.InnerText = point.X.ToString("G7");

                XmlElement pY = m_XMLDoc.CreateElement("Y");
                pPoint.AppendChild(pY);
                float y = -point.Y;
                pY.InnerText = y.ToString("G7");

                XmlElement pZ = m_XMLDoc.CreateElement("Z");
                pPoint.AppendChild(pZ);
                pZ.InnerText = "0.0";
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bRetval = false;
            }

            return bRetval;
        }

        /// <summary>
        /// Writes a LineWidth of 0.0 whatever LineWidth holds, so a reloaded shape draws at Draw's
        /// width of 1, and stores the current colour. IsScalable is left as the document had it.
        /// </summary>
        private bool SavePrimitive(XmlElement ptrParent)
        {
            bool bRetval = true;

            try
            {
                //Primitive3D
                XmlNode pPrimitive = ptrParent.SelectSingleNode("Primitive3D");
                pPrimitive.SelectSingleNode("LineWidth").InnerText = "0.0";
                XmlNode ptrLineColour = pPrimitive.SelectSingleNode("LineColour");
                bRetval = SaveColour(ptrLineColour as XmlElement, m_Color);

                if (bRetval == false)
                    return false;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bRetval = false;
            }

            return bRetval;
        }

        /// <summary>
        /// Stores each channel as a fraction of 255 with G7 formatting: a channel of 128 becomes
        /// 0.5019608 and loads back as 128. All four component elements must already exist; a
        /// missing one throws, is logged and gives false.
        /// </summary>
        private bool SaveColour(XmlElement ptrParent, Color rColour)
        {
            bool bRetval = true;

            try
            {
                //RGBColour
                XmlNode pRGBcolour = ptrParent.SelectSingleNode("RGBColour");
                XmlNode pRed = pRGBcolour.SelectSingleNode("Red");
                XmlNode pGreen = pRGBcolour.SelectSingleNode("Green");
                XmlNode pBlue = pRGBcolour.SelectSingleNode("Blue");
                XmlNode pAlpha = pRGBcolour.SelectSingleNode("Alpha");
                double r = (double)rColour.R / 255.0;
                pRed.InnerText = r.ToString("G7");

                double g;
                g = (double)rColour.G / 255.0;
                pGreen.InnerText = g.ToString("G7");

                double b;
                b = (double)rColour.B / 255.0;
                pBlue.InnerText = b.ToString("G7");

                double a;
                a = (double)rColour.A / 255.0;
                pAlpha.InnerText = a.ToString("G7");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bRetval = false;
            }
            return bRetval;
        }
    }
}

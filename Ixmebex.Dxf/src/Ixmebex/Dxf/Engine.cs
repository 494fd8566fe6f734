/*
 * Reads drawing-exchange (DXF) text into a Model. The text is a run of group-code / value line
 * pairs, and each group code 0 opens a record: SECTION, a table entry, BLOCK, an entity, EOF.
 * Layers come from the TABLES section, block definitions from BLOCKS and the drawing from
 * ENTITIES. Lines, circles, arcs, ellipses, polylines, texts and inserts are kept; other records
 * are passed over. Entities drawn BYLAYER take their layer's line type and colour, a block's
 * contents are moved so that its base point is their origin, and every insert is joined to the
 * block it names. Decoding reports false when the file cannot be read or a group code or number
 * in it is malformed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Ixmebex.Dxf
{
    public class Engine
    {
        public bool DecodeFile(string fName, Model model)
        {
            string content;
            try
            {
                content = File.ReadAllText(fName, Encoding.Default);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return DecodeString(content, model);
        }

        public bool DecodeString(string content, Model model)
        {
            try
            {
                Decode(ReadRecords(content), model);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Splits the text into records, each starting with its group code 0 pair, up to EOF.
        /// </summary>
        private static List<List<KeyValuePair<int, string>>> ReadRecords(string content)
        {
            List<List<KeyValuePair<int, string>>> records = new List<List<KeyValuePair<int, string>>>();
            List<KeyValuePair<int, string>> record = null;
            string[] lines = content.Split('\n');
            for (int n = 0; n + 1 < lines.Length; n += 2)
            {
                int code = int.Parse(lines[n].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                string value = lines[n + 1].TrimEnd('\r');
                if (code == DL_Codes.ENTITY_TYPE_CODE)
                {
                    if (value.Trim() == "EOF")
                    {
                        break;
                    }
                    record = new List<KeyValuePair<int, string>>();
                    records.Add(record);
                }
                if (record != null)
                {
                    record.Add(new KeyValuePair<int, string>(code, value));
                }
            }
            return records;
        }

        private static void Decode(List<List<KeyValuePair<int, string>>> records, Model model)
        {
            string section = string.Empty;
            DL_BlockData block = null;
            DL_PolylineData polyline = null;
            DL_EntityContainer polylineContainer = null;

            foreach (List<KeyValuePair<int, string>> record in records)
            {
                string type = record[0].Value.Trim();
                DL_EntityContainer container = section == "ENTITIES" ? model.EntityContainer
                                             : block != null ? block.EntityContainer : null;
                switch (type)
                {
                    case "SECTION":
                        section = Str(record, DL_Codes.SECTION_NAME_CODE, string.Empty).Trim();
                        break;
                    case "ENDSEC":
                        section = string.Empty;
                        break;
                    case "LAYER":
                        if (section == "TABLES")
                        {
                            string name = Str(record, DL_Codes.NAME_CODE, string.Empty);
                            DL_Attributes layerAttributes = new DL_Attributes(name,
                                (uint)Math.Abs(Int(record, DL_Codes.COLOUR_CODE, (int)DL_Codes.color.white)), 0,
                                Str(record, DL_Codes.LTYPE_CODE, "CONTINUOUS"));
                            model.LayerContainer.Add(new DL_LayerData(name, Int(record, DL_Codes.LAYER_FLAGS_CODE, 0), layerAttributes));
                        }
                        break;
                    case "BLOCK":
                        if (section == "BLOCKS")
                        {
                            block = new DL_BlockData(Str(record, DL_Codes.BLOCK_NAME_CODE, string.Empty),
                                                     Int(record, DL_Codes.BLOCK_FLAGS_CODE, 0),
                                                     Real(record, 10), Real(record, 20), Real(record, 30));
                            block.Attributes = ReadAttributes(record, model);
                        }
                        break;
                    case "ENDBLK":
                        if (block != null)
                        {
                            block.Offset(-block.Bpx, -block.Bpy, -block.Bpz);
                            model.BlockContainer.Add(block);
                            block = null;
                        }
                        break;
                    case "VERTEX":
                        if (polyline != null)
                        {
                            polyline.Vertices.Add(new DL_VertexData(Real(record, 10), Real(record, 20), Real(record, 30),
                                                                    Real(record, DL_Codes.BULGE_CODE)));
                        }
                        break;
                    case "SEQEND":
                        if (polyline != null)
                        {
                            polyline.Number = (uint)polyline.Vertices.Count;
                            AddPolyline(polylineContainer, polyline);
                            polyline = null;
                        }
                        break;
                    default:
                        DL_Entity entity = container != null ? CreateEntity(type, record) : null;
                        if (entity != null)
                        {
                            entity.Attributes = ReadAttributes(record, model);
                            if (type == "POLYLINE")
                            {
                                polyline = (DL_PolylineData)entity;
                                polylineContainer = container;
                            }
                            else if (entity is DL_PolylineData)
                            {
                                AddPolyline(container, (DL_PolylineData)entity);
                            }
                            else
                            {
                                container.Add(entity);
                            }
                        }
                        break;
                }
            }

            LinkInserts(model.EntityContainer, model);
            foreach (DL_BlockData b in model.BlockContainer)
            {
                LinkInserts(b.EntityContainer, model);
            }
        }

        private static DL_Entity CreateEntity(string type, List<KeyValuePair<int, string>> record)
        {
            switch (type)
            {
                case "LINE":
                    return new DL_LineData(Real(record, 10), Real(record, 20), Real(record, 30),
                                           Real(record, 11), Real(record, 21), Real(record, 31));
                case "CIRCLE":
                    return new DL_CircleData(Real(record, 10), Real(record, 20), Real(record, 30), Real(record, 40));
                case "ARC":
                    return new DL_ArcData(Real(record, 10), Real(record, 20), Real(record, 30), Real(record, 40),
                                          Real(record, 50), Real(record, 51));
                case "ELLIPSE":
                    return new DL_EllipseData(Real(record, 10), Real(record, 20), Real(record, 30),
                                              Real(record, 11), Real(record, 21), Real(record, 31),
                                              Real(record, 40, 1.0), Real(record, 41), Real(record, 42, 2.0 * Math.PI));
                case "TEXT":
                    return new DL_TextData(Real(record, 10), Real(record, 20), Real(record, 30),
                                           Real(record, 11), Real(record, 21), Real(record, 31),
                                           Real(record, 40), Real(record, 41, 1.0), Int(record, 71, 0),
                                           Int(record, 72, 0), Int(record, 73, 0),
                                           Str(record, DL_Codes.TEXTVAL_CODE, string.Empty),
                                           Str(record, DL_Codes.TXT_STYLE_CODE, "STANDARD"),
                                           Real(record, DL_Codes.ANGLE_CODE) * Math.PI / 180.0);
                case "MTEXT":
                    // The text comes in 250-character pieces under code 3, ended by code 1. A
                    // direction vector (11, 21), when given, sets the angle instead of code 50.
                    StringBuilder text = new StringBuilder();
                    foreach (KeyValuePair<int, string> pair in record)
                    {
                        if (pair.Key == DL_Codes.NAME2_CODE)
                        {
                            text.Append(pair.Value);
                        }
                    }
                    text.Append(Str(record, DL_Codes.TEXTVAL_CODE, string.Empty));
                    double angle = Str(record, 11, null) != null
                                 ? Math.Atan2(Real(record, 21), Real(record, 11))
                                 : Real(record, DL_Codes.ANGLE_CODE) * Math.PI / 180.0;
                    return new DL_MTextData(Real(record, 10), Real(record, 20), Real(record, 30),
                                            Real(record, 40), Real(record, 41), Int(record, 71, 1),
                                            Int(record, 72, 1), Int(record, 73, 1), Real(record, 44, 1.0),
                                            text.ToString(), Str(record, DL_Codes.TXT_STYLE_CODE, "STANDARD"), angle);
                case "LWPOLYLINE":
                    // Each code 10 starts a vertex; the 20 and 42 after it belong to it. Code 38
                    // is the elevation shared by all vertices.
                    DL_PolylineData lw = new DL_PolylineData((uint)Int(record, 90, 0), 0, 0,
                                                             Int(record, DL_Codes.PLINE_FLAGS_CODE, 0));
                    double elevation = Real(record, 38);
                    DL_VertexData vertex = null;
                    foreach (KeyValuePair<int, string> pair in record)
                    {
                        if (pair.Key == 10)
                        {
                            vertex = new DL_VertexData(ToReal(pair.Value), 0.0, elevation);
                            lw.Vertices.Add(vertex);
                        }
                        else if (pair.Key == 20 && vertex != null)
                        {
                            vertex.Y = ToReal(pair.Value);
                        }
                        else if (pair.Key == DL_Codes.BULGE_CODE && vertex != null)
                        {
                            vertex.Bulge = ToReal(pair.Value);
                        }
                    }
                    return lw;
                case "POLYLINE":
                    return new DL_PolylineData(0, (uint)Int(record, 71, 0), (uint)Int(record, 72, 0),
                                               Int(record, DL_Codes.PLINE_FLAGS_CODE, 0));
                case "INSERT":
                    return new DL_InsertData(Str(record, DL_Codes.NAME_CODE, string.Empty),
                                             Real(record, 10), Real(record, 20), Real(record, 30),
                                             Real(record, DL_Codes.SCALE_X_CODE, 1.0), Real(record, DL_Codes.SCALE_Y_CODE, 1.0),
                                             Real(record, DL_Codes.SCALE_Z_CODE, 1.0), Real(record, DL_Codes.ANGLE_CODE),
                                             Int(record, 70, 1), Int(record, 71, 1), Real(record, 44), Real(record, 45));
                default:
                    return null;
            }
        }

        /// <summary>
        /// A polyline needs two points to be drawn or measured; one with fewer is left out.
        /// </summary>
        private static void AddPolyline(DL_EntityContainer container, DL_PolylineData polyline)
        {
            if (polyline.Vertices.Count > 1)
            {
                container.Add(polyline);
            }
        }

        private static DL_Attributes ReadAttributes(List<KeyValuePair<int, string>> record, Model model)
        {
            DL_Attributes attributes = new DL_Attributes(Str(record, DL_Codes.LAYER_NAME_CODE, "0"),
                                                         (uint)Math.Abs(Int(record, DL_Codes.COLOUR_CODE, (int)DL_Codes.color.bylayer)),
                                                         0, Str(record, DL_Codes.LTYPE_CODE, "BYLAYER"));
            DL_LayerData layer = model.LayerContainer.Find(attributes.Layer);
            if (layer != null)
            {
                if (string.Compare(attributes.LineType, "BYLAYER", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    attributes.LineType = layer.Attributes.LineType;
                }
                if (attributes.Color == (uint)DL_Codes.color.bylayer)
                {
                    attributes.Color = layer.Attributes.Color;
                }
            }
            return attributes;
        }

        private static void LinkInserts(DL_EntityContainer container, Model model)
        {
            foreach (DL_Entity entity in container)
            {
                DL_InsertData insert = entity as DL_InsertData;
                if (insert != null)
                {
                    insert.Block = model.BlockContainer.Find(insert.ReferredBlockName);
                }
            }
        }

        private static string Str(List<KeyValuePair<int, string>> record, int code, string defaultValue)
        {
            foreach (KeyValuePair<int, string> pair in record)
            {
                if (pair.Key == code)
                {
                    return pair.Value;
                }
            }
            return defaultValue;
        }

        private static double Real(List<KeyValuePair<int, string>> record, int code, double defaultValue = 0.0)
        {
            string value = Str(record, code, null);
            return value == null ? defaultValue : ToReal(value);
        }

        private static int Int(List<KeyValuePair<int, string>> record, int code, int defaultValue)
        {
            string value = Str(record, code, null);
            return value == null ? defaultValue : int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static double ToReal(string value)
        {
            return double.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}

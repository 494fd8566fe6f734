/*
 * Writes settings into an XmlElement and reads them back with fallbacks, using culture-neutral
 * text so a value saved under one locale loads the same under another. Scalar values (double,
 * bool, string, integer types, DateTime, TimeSpan, enums) become attributes of the given element.
 * Compound values (sizes, points, vectors, rectangles, colours) each become a child element named
 * sName, with one attribute per component; a list of enum values becomes a child element with one
 * Item element per member. Every Save method takes the owning XmlDocument because
 * attributes and elements must be created through it before they are attached to e. Load methods
 * never change the XML: they return the caller's default when the attribute or child is missing or
 * its text does not parse, while the out-bPresent loaders at the end report success instead of
 * taking a default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Ixmebex.UI;

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Project Specific class for future modification.
    /// </summary>
    public class XMLHelper
    {
        #region double

        /// <summary>
        /// Returns the double attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static double LoadAttribute(XmlElement e, string sName, double dDefault, bool logEventIfNotPresent)
        {
            // Starting from the default means a missing attribute returns it unchanged without any
            // parsing.
            double value = dDefault;
            if (e.Attributes[sName] != null)
            {
                // NumberStyles.Any with the invariant culture accepts a point as the decimal
                // separator, commas as group separators and surrounding whitespace, so "1,234.5"
                // reads as 1234.5. A failed TryParse has already overwritten value with 0, which
                // is why the default is assigned again.
                if (!double.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    value = dDefault;
            }
            else
            {
            }
            return value;
        }

        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static double LoadAttribute(XmlElement e, string sName, double dDefault)
        {
            // Delegates with the flag set to true; parsing and fallback are the same as in the
            // four-argument form.
            return LoadAttribute(e, sName, dDefault, true);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, double value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            // "R" writes round-trip text, so the double loader above reads back the identical
            // value rather than a rounded one.
            attribute.Value = value.ToString("R", CultureInfo.InvariantCulture);
            // Appending through the attribute collection replaces any attribute of the same name
            // already on e, so saving one setting twice leaves a single attribute holding the
            // latest value.
            e.Attributes.Append(attribute);

        }

        #endregion

        #region bool

        /// <summary>
        /// Returns the bool attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static bool LoadAttribute(XmlElement e, string sName, bool bDefault, bool logEventIfNotPresent)
        {
            bool value = bDefault;
            if (e.Attributes[sName] != null)
            {
                // bool.TryParse ignores case, so "true", "True" and "TRUE" all load, but text such
                // as "1" or "yes" fails and returns the default.
                if (!bool.TryParse(e.Attributes[sName].Value, out value))
                    value = bDefault;
            }
            else
            {
            }
            return value;
        }



        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static bool LoadAttribute(XmlElement e, string sName, bool bDefault)
        {
            return LoadAttribute(e, sName, bDefault, true);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, bool value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            // Boolean.ToString gives "True" or "False", and lowering it gives "true" or "false",
            // which the loader above still reads because bool parsing ignores case.
            attribute.Value = value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
            e.Attributes.Append(attribute);

        }
        #endregion

        #region string

        /// <summary>
        /// Returns the string attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static string LoadAttribute(XmlElement e, string sName, string sDefault, bool logEventIfNotPresent)
        {
            string value = sDefault;
            if (e.Attributes[sName] != null)
            {
                // An attribute that is present but empty returns an empty string, not the default,
                // whereas LoadStringAttribute treats an empty value as not present.
                value = e.Attributes[sName].Value;
            }
            else
            {

            }
            return value;
        }

        public static string LoadAttribute(XmlElement e, string sName, string sDefault)
        {
            return LoadAttribute(e, sName, sDefault, true);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, string value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            // Text is stored as given; characters such as quotes and ampersands are escaped when
            // the document is written out, not here.
            attribute.Value = value;
            e.Attributes.Append(attribute);
        }
        #endregion

        #region ushort

        /// <summary>
        /// Returns the ushort attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static ushort LoadAttribute(XmlElement e, string sName, ushort nDefault, bool logEventIfNotPresent)
        {
            // The static type of the default picks the overload: a literal 5 selects the int
            // version, so a caller needs (ushort)5 to get the ushort range check.
            ushort value = nDefault;
            if (e.Attributes[sName] != null)
            {
                // Only 0 to 65535 parses, so "-1" or "70000" returns the default instead of
                // wrapping around.
                if (!ushort.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    value = nDefault;
            }
            else
            {
            }
            return value;
        }

        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static ushort LoadAttribute(XmlElement e, string sName, ushort nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        #endregion

        #region uint

        /// <summary>
        /// Returns the uint attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static uint LoadAttribute(XmlElement e, string sName, uint nDefault, bool logEventIfNotPresent)
        {
            uint value = nDefault;
            if (e.Attributes[sName] != null)
            {
                // Negative text such as "-5" fails for uint and returns the default; group
                // separators are accepted, so "1,000" reads as 1000.
                if (!uint.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    value = nDefault;
            }
            else
            {
            }
            return value;
        }

        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static uint LoadAttribute(XmlElement e, string sName, uint nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, ushort value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            // "D" writes plain decimal digits with no sign for unsigned values and no group
            // separators, which the matching loader reads back unchanged.
            attribute.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attribute);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, uint value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            attribute.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attribute);
        }

        #endregion

        #region int

        /// <summary>
        /// Returns the int attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static int LoadAttribute(XmlElement e, string sName, int nDefault, bool logEventIfNotPresent)
        {
            int value = nDefault;
            if (e.Attributes[sName] != null)
            {
                // Text out of int range, such as a value saved by the long saver that exceeds
                // 2147483647, fails and returns the default.
                if (!int.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    value = nDefault;
            }
            else
            {
            }
            return value;
        }

        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static int LoadAttribute(XmlElement e, string sName, int nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }
        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, int value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            attribute.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attribute);
        }

        #endregion

        #region long

        /// <summary>
        /// Returns the long attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static long LoadAttribute(XmlElement e, string sName, long nDefault, bool logEventIfNotPresent)
        {
            long value = nDefault;
            if (e.Attributes[sName] != null)
            {
                // Text written by the int, uint or ushort savers also loads here, because every
                // such value fits in a long.
                if (!long.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    value = nDefault;
            }
            else
            {
            }
            return value;
        }

        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static long LoadAttribute(XmlElement e, string sName, long nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, long value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            attribute.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attribute);
        }
        #endregion

        #region DateTime

        /// <summary>
        /// Returns the DateTime attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static DateTime LoadAttribute(XmlElement e, string sName, DateTime nDefault, bool logEventIfNotPresent)
        {
            DateTime value = nDefault;
            if (e.Attributes[sName] != null)
            {
                // A null provider means the current culture, but the ISO 8601 text written by
                // SaveAttribute contains no culture-specific parts. RoundtripKind keeps the Kind
                // shown in the text (Utc for a trailing Z, Local for an offset, Unspecified for
                // neither) instead of converting to local time.
                if (!DateTime.TryParse(e.Attributes[sName].Value, null, DateTimeStyles.RoundtripKind, out value))
                    value = nDefault;
            }
            else
            {

            }
            return value;
        }

        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static DateTime LoadAttribute(XmlElement e, string sName, DateTime nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, DateTime value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            // The "o" format records the Kind: UTC values end in Z, local values carry their
            // offset, and unspecified values have neither, so the loader can restore the same
            // Kind.
            attribute.Value = value.ToString("o");
            e.Attributes.Append(attribute);
        }
        #endregion

        #region TimeSpan

        /// <summary>
        /// Returns the TimeSpan attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static TimeSpan LoadAttribute(XmlElement e, string sName, TimeSpan tsDefault)
        {
            TimeSpan value = tsDefault;
            if (e.Attributes[sName] != null)
            {
                if (!TimeSpan.TryParse(e.Attributes[sName].Value, CultureInfo.InvariantCulture, out value))
                    value = tsDefault;
            }
            return value;
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, TimeSpan value)
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            // The constant "c" format ([-][d.]hh:mm:ss[.fffffff]) keeps every tick, including
            // TimeSpan.MinValue, and reads back the same under any culture.
            attribute.Value = value.ToString("c", CultureInfo.InvariantCulture);
            e.Attributes.Append(attribute);
        }
        #endregion

        #region Enum

        /// <summary>
        /// Returns the enum  attribute based on the passed in name and defaults to the default value.
        /// </summary>
        public static T LoadEnumAttribute<T>(XmlElement e, string sName, T Default, bool logEventIfNotPresent) where T : struct
        {
            T value = Default;
            if (e.Attributes[sName] != null)
            {
                // EnumSupport.TryParse may overwrite value even when it returns false, so the
                // default is assigned again.
                if (!EnumSupport.TryParse(e.Attributes[sName].Value, out value))
                    value = Default;
            }
            else
            {

            }
            return value;
        }

        /// <summary>
        /// Passing through to the other version.
        /// </summary>
        public static T LoadEnumAttribute<T>(XmlElement e, string sName, T Default) where T : struct
        {
            return LoadEnumAttribute<T>(e, sName, Default, true);
        }

        /// <summary>
        /// Saves the string so that it can reliably be recalled later (ie needs Expose Invariant behaviour).
        /// </summary>
        public static void SaveEnumAttribute<T>(ref XmlDocument doc, ref XmlElement e, string sName, T value) where T : struct
        {
            XmlAttribute attribute;
            attribute = doc.CreateAttribute(sName);
            // Enum.ToString writes the member name; a flags combination is written as
            // comma-separated names such as "TopLeft, BottomRight", and a value with no named
            // member is written as its number.
            attribute.Value = value.ToString();
            e.Attributes.Append(attribute);
        }
        #endregion

        #region Enum collection

        /// <summary>
        /// Saves the list as a child element named sName holding one Item element per member, in
        /// list order, each with the member name in its Value attribute. An empty list still
        /// writes the child, so loading it gives an empty list back.
        /// </summary>
        public static void SaveEnumCollection<T>(ref XmlDocument doc, ref XmlElement e, string sName, List<T> values) where T : struct
        {
            XmlElement child = doc.CreateElement(sName);
            e.AppendChild(child);
            foreach (T value in values)
            {
                XmlElement item = doc.CreateElement("Item");
                SaveEnumAttribute(ref doc, ref item, "Value", value);
                child.AppendChild(item);
            }
        }

        /// <summary>
        /// Reads the list SaveEnumCollection wrote from the first direct child named sName. Items
        /// whose Value does not parse are left out, and a missing child gives an empty list.
        /// </summary>
        public static List<T> LoadEnumCollection<T>(string sName, XmlElement e) where T : struct
        {
            List<T> values = new List<T>();
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                foreach (XmlNode node in child.ChildNodes)
                {
                    XmlElement item = node as XmlElement;
                    bool bPresent = false;
                    T value = item != null ? LoadEnumAttribute<T>(item, "Value", out bPresent) : default(T);
                    if (bPresent)
                        values.Add(value);
                }
            }
            return values;
        }
        #endregion

        #region Elements

        /// <summary>
        /// The element forms store one value as the text of a child element named sName, written
        /// with the same invariant formats as the attribute savers. The loaders read the first
        /// element of that name at any depth under e (document order) and return the default when
        /// there is none or its text does not parse.
        /// </summary>
        private static XmlElement FindElement(XmlElement e, string sName)
        {
            XmlNodeList list = e.GetElementsByTagName(sName);
            return list.Count > 0 ? list[0] as XmlElement : null;
        }

        private static void SaveElementText(XmlDocument doc, XmlElement e, string sName, string text)
        {
            XmlElement child = doc.CreateElement(sName);
            child.InnerText = text;
            e.AppendChild(child);
        }

        public static void SaveElement(ref XmlDocument doc, ref XmlElement e, string sName, double value)
        {
            SaveElementText(doc, e, sName, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SaveElement(ref XmlDocument doc, ref XmlElement e, string sName, long value)
        {
            SaveElementText(doc, e, sName, value.ToString("D", CultureInfo.InvariantCulture));
        }

        public static void SaveElement(ref XmlDocument doc, ref XmlElement e, string sName, bool value)
        {
            SaveElementText(doc, e, sName, value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
        }

        public static void SaveElement(ref XmlDocument doc, ref XmlElement e, string sName, string value)
        {
            SaveElementText(doc, e, sName, value);
        }

        public static void SaveElement(ref XmlDocument doc, ref XmlElement e, string sName, DateTime value)
        {
            SaveElementText(doc, e, sName, value.ToString("o"));
        }

        public static void SaveEnumElement<T>(ref XmlDocument doc, ref XmlElement e, string sName, T value) where T : struct
        {
            SaveElementText(doc, e, sName, value.ToString());
        }

        public static double LoadElement(XmlElement e, string sName, double dDefault, bool logEventIfNotPresent)
        {
            double value;
            XmlElement child = FindElement(e, sName);
            if (child == null || !double.TryParse(child.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                value = dDefault;
            return value;
        }

        public static double LoadElement(XmlElement e, string sName, double dDefault)
        {
            return LoadElement(e, sName, dDefault, true);
        }

        public static long LoadElement(XmlElement e, string sName, long nDefault, bool logEventIfNotPresent)
        {
            long value;
            XmlElement child = FindElement(e, sName);
            if (child == null || !long.TryParse(child.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                value = nDefault;
            return value;
        }

        public static long LoadElement(XmlElement e, string sName, long nDefault)
        {
            return LoadElement(e, sName, nDefault, true);
        }

        public static bool LoadElement(XmlElement e, string sName, bool bDefault, bool logEventIfNotPresent)
        {
            bool value;
            XmlElement child = FindElement(e, sName);
            if (child == null || !bool.TryParse(child.InnerText, out value))
                value = bDefault;
            return value;
        }

        /// <summary>
        /// An element that is present but empty returns an empty string, not the default.
        /// </summary>
        public static string LoadElement(XmlElement e, string sName, string sDefault, bool logEventIfNotPresent)
        {
            XmlElement child = FindElement(e, sName);
            return child != null ? child.InnerText : sDefault;
        }

        public static DateTime LoadElement(XmlElement e, string sName, DateTime nDefault, bool logEventIfNotPresent)
        {
            DateTime value;
            XmlElement child = FindElement(e, sName);
            if (child == null || !DateTime.TryParse(child.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value))
                value = nDefault;
            return value;
        }

        public static T LoadEnumElement<T>(XmlElement e, string sName, T Default, bool logEventIfNotPresent) where T : struct
        {
            T value;
            XmlElement child = FindElement(e, sName);
            if (child == null || !EnumSupport.TryParse(child.InnerText, out value))
                value = Default;
            return value;
        }

        #endregion

        #region Size

        /// <summary>
        /// Unlike the attribute savers, this adds a new child element on every call, so saving the
        /// same name twice leaves two children and the loaders read only the first one in document
        /// order.
        /// </summary>
        public static void SaveSize(ref XmlDocument doc, ref XmlElement e, string sName, System.Drawing.Size size)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("Width");
            attribute.Value = size.Width.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Height");
            attribute.Value = size.Height.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static System.Drawing.Size LoadSize(XmlElement e, string sName, System.Drawing.Size nDefault, bool logEventIfNotPresent)
        {
            System.Drawing.Size result = nDefault;
            // sName is evaluated as an XPath expression relative to e, so a plain name matches a
            // direct child element. A name containing XPath syntax such as / or [ changes what is
            // matched or throws XPathException.
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                // The child must have both Width and Height: the indexer returns null for a
                // missing attribute and reading Value from it throws. Only text that is present
                // but cannot be parsed falls back to the default.
                int w; bool isWidth = int.TryParse(child.Attributes["Width"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out w);
                int h; bool isHeight = int.TryParse(child.Attributes["Height"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out h);

                // Both parts must parse; if either fails the whole default is returned, never a
                // parsed width paired with the default height.
                if (isWidth && isHeight)
                {
                    result = new System.Drawing.Size(w, h);
                }
                else
                {

                }
            }
            return result;
        }

        public static System.Drawing.Size LoadSize(XmlElement e, string sName, System.Drawing.Size nDefault)
        {
            return LoadSize(e, sName, nDefault, true);
        }
        #endregion

        #region SizeF

        /// <summary>
        /// Each float component is written in "R" form so it reads back as the same float; the
        /// child layout matches SaveSize, so either loader can read the other's element.
        /// </summary>
        public static void SaveSizeF(ref XmlDocument doc, ref XmlElement e, string sName, System.Drawing.SizeF size)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("Width");
            attribute.Value = size.Width.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Height");
            attribute.Value = size.Height.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static System.Drawing.SizeF LoadSizeF(XmlElement e, string sName, System.Drawing.SizeF nDefault, bool logEventIfNotPresent)
        {
            System.Drawing.SizeF result = nDefault;
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                // NumberStyles.Any also accepts exponent notation, so "1E-05" reads as 0.00001;
                // the same precondition applies here, as both attributes must exist on the child.
                float w; bool isWidth = float.TryParse(child.Attributes["Width"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out w);
                float h; bool isHeight = float.TryParse(child.Attributes["Height"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out h);

                if (isWidth && isHeight)
                {
                    result = new System.Drawing.SizeF(w, h);
                }
                else
                {

                }
            }
            return result;
        }

        public static System.Drawing.SizeF LoadSizeF(XmlElement e, string sName, System.Drawing.SizeF nDefault)
        {
            return LoadSizeF(e, sName, nDefault, true);
        }
        #endregion

        #region Point

        /// <summary>
        /// Stores X and Y as integer attributes on a new child element; as with SaveSize, repeated
        /// calls with one name add extra children.
        /// </summary>
        public static void SavePoint(ref XmlDocument doc, ref XmlElement e, string sName, System.Drawing.Point point)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("X");
            attribute.Value = point.X.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Y");
            attribute.Value = point.Y.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static System.Drawing.Point LoadPoint(XmlElement e, string sName, System.Drawing.Point nDefault, bool logEventIfNotPresent)
        {
            System.Drawing.Point result = nDefault;
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                int x; bool isX = int.TryParse(child.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                int y; bool isY = int.TryParse(child.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                // A partly readable child, such as X="3" with Y="a", returns the whole default
                // point.
                if (isX && isY)
                {
                    result = new System.Drawing.Point(x, y);
                }
                else
                {
                }
            }
            return result;
        }

        public static System.Drawing.Point LoadPoint(XmlElement e, string sName, System.Drawing.Point nDefault)
        {
            return LoadPoint(e, sName, nDefault, true);
        }
        #endregion

        #region PointF

        /// <summary>
        /// Uses the same X/Y child layout as SavePoint, so an integer point saved there also loads
        /// here as floats.
        /// </summary>
        public static void SavePointF(ref XmlDocument doc, ref XmlElement e, string sName, System.Drawing.PointF point)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("X");
            attribute.Value = point.X.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Y");
            attribute.Value = point.Y.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static System.Drawing.PointF LoadPointF(XmlElement e, string sName, System.Drawing.PointF nDefault, bool logEventIfNotPresent)
        {
            System.Drawing.PointF result = nDefault;
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                float x; bool isX = float.TryParse(child.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                float y; bool isY = float.TryParse(child.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                if (isX && isY)
                {
                    result = new System.Drawing.PointF(x, y);
                }
                else
                {
                }
            }
            return result;
        }

        public static System.Drawing.PointF LoadPointF(XmlElement e, string sName, System.Drawing.PointF nDefault)
        {
            return LoadPointF(e, sName, nDefault, true);
        }
        #endregion

        #region Point2F

        /// <summary>
        /// Writes the same X/Y child layout as SavePointF, so a child written by either method can
        /// be read by LoadPointF or LoadPoint2F.
        /// </summary>
        public static void SavePoint2F(ref XmlDocument doc, ref XmlElement e, string sName, SharpDX.Vector2 point)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("X");
            attribute.Value = point.X.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Y");
            attribute.Value = point.Y.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static SharpDX.Vector2 LoadPoint2F(XmlElement e, string sName, SharpDX.Vector2 nDefault, bool logEventIfNotPresent)
        {
            SharpDX.Vector2 result = nDefault;
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                float x; bool isX = float.TryParse(child.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                float y; bool isY = float.TryParse(child.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                // Both coordinates must parse; otherwise the default vector is returned unchanged.
                if (isX && isY)
                {
                    result = new SharpDX.Vector2(x, y);
                }
                else
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Named LoadPointF but returns a Vector2: a Vector2 default selects this overload over the
        /// System.Drawing.PointF one, and it delegates to LoadPoint2F.
        /// </summary>
        public static SharpDX.Vector2 LoadPointF(XmlElement e, string sName, SharpDX.Vector2 nDefault)
        {
            return LoadPoint2F(e, sName, nDefault, true);
        }
        #endregion

        #region Point2D

        /// <summary>
        /// Follows the same X/Y child-element layout as the other point savers, formatting each
        /// coordinate with "R" in the invariant culture.
        /// </summary>
        public static void SavePoint2D(ref XmlDocument doc, ref XmlElement e, string sName, Point2D point)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("X");
            attribute.Value = point.X.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Y");
            attribute.Value = point.Y.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static Point2D LoadPoint2D(XmlElement e, string sName, Point2D nDefault, bool logEventIfNotPresent)
        {
            Point2D result = nDefault;
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                float x; bool isX = float.TryParse(child.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                float y; bool isY = float.TryParse(child.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                if (isX && isY)
                {
                    // The parsed floats are passed to the Point2D constructor only after both X
                    // and Y parse.
                    result = new Point2D(x, y);
                }
                else
                {
                }
            }
            return result;
        }

        /// <summary>
        /// A Point2D default selects this LoadPointF overload, which delegates to LoadPoint2D.
        /// </summary>
        public static Point2D LoadPointF(XmlElement e, string sName, Point2D nDefault)
        {
            return LoadPoint2D(e, sName, nDefault, true);
        }
        #endregion

        /// <summary>
        /// Looks only for a child element, as written by the compound savers. A scalar stored as an
        /// attribute of the same name reports false, and a child with no attributes also counts as
        /// absent.
        /// </summary>
        public static bool IsPresent(XmlElement e, string sName)
        {
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null && child.Attributes.Count > 0)
                return true;
            else
                return false;
        }

        #region RectF

        /// <summary>
        /// Stores edges, not width and height, so the loader must subtract to rebuild the size.
        /// </summary>
        public static void SaveRectF(ref XmlDocument doc, ref XmlElement e, string sName, SharpDX.RectangleF rect)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("Left");
            attribute.Value = rect.Left.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Top");
            attribute.Value = rect.Top.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Right");
            attribute.Value = rect.Right.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("Bottom");
            attribute.Value = rect.Bottom.ToString("R", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static SharpDX.RectangleF LoadRectF(XmlElement e, string sName, SharpDX.RectangleF nDefault, bool logEventIfNotPresent)
        {
            SharpDX.RectangleF result = nDefault;
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                float l; bool isL = float.TryParse(child.Attributes["Left"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out l);
                float t; bool isT = float.TryParse(child.Attributes["Top"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out t);
                float r; bool isR = float.TryParse(child.Attributes["Right"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out r);
                float b; bool isB = float.TryParse(child.Attributes["Bottom"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out b);

                if (isL && isT && isR && isB)
                {
                    // The RectangleF constructor takes x, y, width and height: Left 10, Top 20,
                    // Right 110, Bottom 70 gives RectangleF(10, 20, 100, 50). Right less than Left
                    // gives a negative width.
                    result = new SharpDX.RectangleF(l, t, r - l, b - t);
                }
                else
                {
                }
            }
            return result;
        }

        public static SharpDX.RectangleF LoadRectF(XmlElement e, string sName, SharpDX.RectangleF nDefault)
        {
            return LoadRectF(e, sName, nDefault, true);
        }
        #endregion RectF

        #region Color (aRGB)

        /// <summary>
        /// Each channel is a byte written as decimal text from 0 to 255, with alpha stored
        /// alongside red, green and blue.
        /// </summary>
        public static void SaveColor(ref XmlDocument doc, ref XmlElement e, string sName, System.Drawing.Color color)
        {
            XmlElement child;
            child = doc.CreateElement(sName);
            e.AppendChild(child);
            XmlAttribute attribute;
            attribute = doc.CreateAttribute("A");
            attribute.Value = color.A.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("R");
            attribute.Value = color.R.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("G");
            attribute.Value = color.G.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
            attribute = doc.CreateAttribute("B");
            attribute.Value = color.B.ToString("D", CultureInfo.InvariantCulture);
            child.Attributes.Append(attribute);
        }

        public static System.Drawing.Color LoadColor(XmlElement e, string sName, System.Drawing.Color nDefault, bool logEventIfNotPresent)
        {
            System.Drawing.Color result = nDefault;
            XmlElement child = e.SelectSingleNode(sName) as XmlElement;
            if (child != null)
            {
                // Channels are parsed as int, so hand-edited text such as "300" parses
                // successfully, and Color.FromArgb then throws ArgumentException instead of the
                // method returning the default.
                int a; bool isA = int.TryParse(child.Attributes["A"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out a);
                int r; bool isR = int.TryParse(child.Attributes["R"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out r);
                int g; bool isG = int.TryParse(child.Attributes["G"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out g);
                int b; bool isB = int.TryParse(child.Attributes["B"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out b);

                if (isA && isR && isG && isB)
                {
                    // FromArgb gives an unnamed colour, so a saved Color.Red loads with the same
                    // channels but compares unequal to Color.Red, because Color equality also
                    // checks the name.
                    result = System.Drawing.Color.FromArgb(a,r,g,b);
                }
                else
                {

                }
            }
            return result;
        }

        public static System.Drawing.Color LoadColor(XmlElement e, string sName, System.Drawing.Color nDefault)
        {
            return LoadColor(e, sName, nDefault, true);
        }
        #endregion Color (aRGB)

        #region Generic Attribute Types.


        /// <summary>
        /// Generic enum integer loader... Allow flexibility in reading enum index values from XML into an existing enumeration.
        /// </summary>
        public static T LoadEnumAttribute<T>(XmlElement e, String sName, out bool bPresent)
            where T : struct
        {
            bPresent = false;
            // new T() is the zero value of T, which is returned when the attribute is missing;
            // bPresent is true only when the attribute exists and EnumSupport.TryParse succeeds.
            T attrib = new T();
            if (e.Attributes[sName] != null)
            {
                bPresent = EnumSupport.TryParse(e.Attributes[sName].Value, out attrib);
            }
            return attrib;
        }

        public static int LoadInt32Attribute(XmlElement e, String sName, out bool bPresent)
        {
            // -1 is returned only when the attribute is missing; if it is present but unparsable,
            // Int32.TryParse has already set the value to 0, so callers must check bPresent. No
            // culture is passed, so the current culture's rules apply.
            int attrib = -1;
            bPresent = false;
            if (e.Attributes[sName] != null)
            {
                bPresent = Int32.TryParse(e.Attributes[sName].Value, out attrib);
            }
            return attrib;
        }

        public static double LoadDoubleAttribute(XmlElement e, String sName, out bool bPresent)
        {
            // NaN comes back only for a missing attribute; a failed parse leaves 0. Parsing uses
            // the invariant culture and the default float styles, so text saved by the
            // invariant savers above reads back the same under any locale.
            double attrib = double.NaN;
            bPresent = false;
            if (e.Attributes[sName] != null)
            {
                bPresent = double.TryParse(e.Attributes[sName].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out attrib);
            }
            return attrib;
        }


        public static bool LoadBoolAttribute(XmlElement e, String sName, out bool bPresent)
        {
            // false is returned both for a missing attribute and for unparsable text, so only
            // bPresent tells those cases apart from a stored false.
            bool attrib = false;
            bPresent = false;
            if (e.Attributes[sName] != null)
            {
                bPresent = bool.TryParse(e.Attributes[sName].Value, out attrib);
            }
            return attrib;
        }

        /// <summary>
        /// True when the element carries an attribute of that name, whatever its value.
        /// </summary>
        public static bool IsAttributePresent(XmlElement e, string sName)
        {
            return e != null && e.HasAttribute(sName);
        }


        public static string LoadStringAttribute(XmlElement e, String sName, out bool bPresent)
        {
            string attrib = string.Empty;
            bPresent = false;
            if (e.Attributes[sName] != null)
            {
                attrib = e.Attributes[sName].Value;
                // An attribute that exists but is empty returns an empty string with bPresent
                // false, the same result as a missing attribute.
                bPresent = !string.IsNullOrEmpty(attrib);
            }
            return attrib;
        }


        #endregion

    }
}

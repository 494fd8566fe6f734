/*
 * Converts between enum members and the text of their Description attributes by reflecting over
 * the enum type's fields on every call, with nothing cached. Lookups go both ways: from a label to
 * a member, from a member (including combined flag values) to a comma-joined label, and from an
 * enum type to all its labels. TryParse matches raw member names instead.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UI
{
    public class Conversion
    {

        public static Enum GetEnumFromDescriptionAttribute(Type enumType, string sDescription)
        {
            Enum enConversion = null;
            try
            {
                // A null or empty description is matched as the literal "Unknown", so a member
                // described "Unknown" is returned for blank input.
                if (string.IsNullOrEmpty(sDescription))
                    sDescription = "Unknown";

                foreach (System.Reflection.FieldInfo oFieldInfo in enumType.GetFields())
                {
                    System.ComponentModel.DescriptionAttribute[] arrDescs = (System.ComponentModel.DescriptionAttribute[])oFieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    // The Literal test skips the instance value__ field that GetFields also
                    // returns. Only the first Description on each member is compared,
                    // case-sensitively.
                    if ((arrDescs.Length > 0) && (oFieldInfo.Attributes & System.Reflection.FieldAttributes.Literal) == System.Reflection.FieldAttributes.Literal)
                    {
                        if (arrDescs[0].Description.ToString().Equals(sDescription))
                        {
                            enConversion = (Enum)Enum.Parse(enumType, oFieldInfo.Name);
                            break;
                        }
                    }
                }

            }
            catch
            {
                // Any reflection or parse failure gives null, the same as finding no match.
                enConversion = null;
            }


            return enConversion;
        }

        public static bool TryParse<T>(string value, out T result) where T : struct
        {
            result = default(T);
            // IsDefined only accepts an exact, case-sensitive single member name, so a combined
            // name such as "A, B" returns false.
            if (Enum.IsDefined(typeof(T), value))
            {
                result = (T)Enum.Parse(typeof(T), value, false);
                return true;
            }
            return false;
        }

        public static string[] GetDescriptionAttributesFromEnumType(Type enumType)
        {
            List<string> lstRtn = new List<string>();
            foreach (System.Reflection.FieldInfo fieldInfo in enumType.GetFields())
            {
                System.ComponentModel.DescriptionAttribute[] arrDescs = (System.ComponentModel.DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if ((arrDescs.Length > 0))
                {
                    lstRtn.Add(arrDescs[0].Description.ToString());
                }
            }
            return lstRtn.ToArray();
        }

        public static string GetDescriptionAttributeFromEnumValue(System.Enum enumValue)
        {
            string sRtn = "";

            // Flag combinations print as "A, B", so each name is looked up on its own. For
            // example, Read|Write described "R" and "W" gives "R, W". Members without a
            // Description are skipped, which can leave the result empty.
            string[] arrValues = enumValue.ToString().Split(new string[] { "," }, StringSplitOptions.None);
            foreach (string sValue in arrValues)
            {
                string sTrim = sValue.Trim();
                System.Reflection.FieldInfo oField = enumValue.GetType().GetField(sTrim.ToString());
                if (oField == null)
                    continue;
                System.ComponentModel.DescriptionAttribute[] arrDescs = (System.ComponentModel.DescriptionAttribute[])oField.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if ((arrDescs.Length > 0))
                {
                    string sDescription = arrDescs[0].Description.ToString();
                    if (sRtn.Length > 0)
                    {
                        sRtn = sRtn + ", " + sDescription;
                    }
                    else
                    {
                        sRtn = sDescription;
                    }
                }
            }
            return sRtn;
        }
    }
}

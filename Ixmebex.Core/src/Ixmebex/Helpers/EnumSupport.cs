/*
 * Converts enum values to and from the text of their Description attributes, which is what the
 * screens show. A value without a Description is shown by its name. Descriptions are listed in
 * the order the values are declared. A value with several names (the other names callers use) is
 * shown, and listed once, by the first name declared for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Ixmebex.Helpers
{
    public static class EnumSupport
    {
        public static string GetDescriptionAttributeFromEnumValue(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            FieldInfo field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => value.Equals(f.GetValue(null)));
            return field != null ? GetDescription(field) : value.ToString();
        }

        /// <summary>
        /// The value whose description (or, failing that, name) equals the text, or null when
        /// none does.
        /// </summary>
        public static Enum GetEnumFromDescriptionAttribute(Type enumType, string sDescription)
        {
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (GetDescription(field) == sDescription)
                {
                    return (Enum)field.GetValue(null);
                }
            }
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.Name == sDescription)
                {
                    return (Enum)field.GetValue(null);
                }
            }
            return null;
        }

        public static string[] GetDescriptionAttributesFromEnumType(Type enumType)
        {
            return enumType.GetFields(BindingFlags.Public | BindingFlags.Static).GroupBy(f => f.GetValue(null)).Select(g => GetDescription(g.First())).ToArray();
        }

        public static string[] GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(Type enumType, string sUnwanted)
        {
            return GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(enumType, new List<string> { sUnwanted });
        }

        public static string[] GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(Type enumType, List<string> unwanted)
        {
            return GetDescriptionAttributesFromEnumType(enumType).Where(s => !unwanted.Contains(s)).ToArray();
        }

        /// <summary>
        /// Parses an enum name or number; on failure the out value is the enum's default.
        /// </summary>
        public static bool TryParse<T>(string sValue, out T value) where T : struct
        {
            return Enum.TryParse(sValue, out value);
        }

        private static string GetDescription(FieldInfo field)
        {
            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : field.Name;
        }
    }
}

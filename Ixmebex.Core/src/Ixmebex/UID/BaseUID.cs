/*
 * Root of every UID: a 64-bit value whose class says what kind of object it names. Two UIDs are
 * equal when their values are equal, whatever their classes, so a frame stored under a
 * BeaconDeviceUID is found again with a ReferenceFrameUID of the same value, and == compares
 * values too. A new UID draws a random value; persisted ones are rebuilt from their value. The
 * statics map between UID classes and their XML form <Name Value="123" Type="Ixmebex.UID.X"/>
 * (a null UID is written with Value -1), their user-friendly names ("Beacon", "Ship", ...), and
 * the type hash codes the logger stores next to each value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Ixmebex.UID
{
    [Serializable]
    public abstract class BaseUID
    {
        /// <summary>
        /// Value written to XML in place of a null UID.
        /// </summary>
        private const long NullXmlValue = -1;

        private long m_Value;

        private static readonly object m_TypesLock = new object();
        private static List<Type> m_UIDTypes = new List<Type>();
        private static int m_ScannedAssemblyCount;

        protected BaseUID() : this(RandomNumberSingleton.NewInt64)
        {
        }

        protected BaseUID(long nValue)
        {
            m_Value = nValue;
        }

        /// <summary>
        /// Every UIDType asks for a new unique value.
        /// </summary>
        protected BaseUID(UIDType tUID) : this()
        {
        }

        public long Value
        {
            get { return m_Value; }
        }

        public string ValueAsBase64String()
        {
            return RandomNumberSingleton.ToBase64(m_Value);
        }

        /// <summary>
        /// Hash of the class name, the same for every instance of a class; the logger stores it as
        /// the UID's type code, and GenerateUIDFromHashCode maps it back.
        /// </summary>
        public virtual int GetStaticHashCode()
        {
            return GetType().ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            BaseUID other = obj as BaseUID;
            return !ReferenceEquals(other, null) && other.m_Value == m_Value;
        }

        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        public override string ToString()
        {
            return $"{GetType().Name}: {ValueAsBase64String()}";
        }

        public static bool operator ==(BaseUID left, BaseUID right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }
            return left.m_Value == right.m_Value;
        }

        public static bool operator !=(BaseUID left, BaseUID right)
        {
            return !(left == right);
        }

        #region Text and XML forms

        /// <summary>
        /// Decodes the Base64 form of ValueAsBase64String. On failure false is returned and
        /// nValue is left unchanged.
        /// </summary>
        public static bool TryParse_Base64StringToInt64(string sBase64, ref long nValue)
        {
            if (string.IsNullOrEmpty(sBase64))
            {
                return false;
            }
            try
            {
                byte[] bytes = Convert.FromBase64String(sBase64);
                if (bytes.Length != sizeof(long))
                {
                    return false;
                }
                nValue = BitConverter.ToInt64(bytes, 0);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends &lt;sName Value="..." Type="full class name"/&gt; to parent; a null uid is
        /// written with Value -1 and an empty Type.
        /// </summary>
        public static void SaveUIDToXML(ref XmlDocument doc, ref XmlElement parent, string sName, BaseUID uid)
        {
            XmlElement element = doc.CreateElement(sName);
            long nValue = ReferenceEquals(uid, null) ? NullXmlValue : uid.Value;
            element.SetAttribute("Value", nValue.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("Type", ReferenceEquals(uid, null) ? string.Empty : uid.GetType().FullName);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Reads the first child element of parent called sName; null when it is missing.
        /// </summary>
        public static BaseUID LoadUIDFromXML(XmlElement parent, string sName)
        {
            if (parent != null)
            {
                foreach (XmlNode node in parent.ChildNodes)
                {
                    if (node is XmlElement element && element.Name == sName)
                    {
                        return GenerateUIDFromXML(element);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the UID an element written by SaveUIDToXML holds. Null for a null element, a
        /// written null UID, an unparsable value or an unknown class.
        /// </summary>
        public static BaseUID GenerateUIDFromXML(XmlElement element)
        {
            if (element == null)
            {
                return null;
            }
            long nValue;
            if (!long.TryParse(element.GetAttribute("Value"), NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue) ||
                nValue == NullXmlValue)
            {
                return null;
            }
            return CreateUID(GenerateTypeFromName(element.GetAttribute("Type")), nValue);
        }

        /// <summary>
        /// Builds a UID of the class named by its full name from a Base64 value. Null for an
        /// unknown class; a value that is not Base64 throws FormatException.
        /// </summary>
        public static BaseUID GenerateUIDFromNameValuePair(string sFullTypeName, string sBase64Value)
        {
            Type type = GenerateTypeFromName(sFullTypeName);
            if (type == null)
            {
                return null;
            }
            long nValue = 0;
            if (!TryParse_Base64StringToInt64(sBase64Value, ref nValue))
            {
                throw new FormatException($"UID value \"{sBase64Value}\" is not a Base64 UID");
            }
            return CreateUID(type, nValue);
        }

        /// <summary>
        /// Builds a UID of the class whose GetStaticHashCode equals nTypeHashCode, or null when no
        /// loaded UID class has that hash.
        /// </summary>
        public static BaseUID GenerateUIDFromHashCode(int nTypeHashCode, long nValue)
        {
            return CreateUID(FindUIDType(t => t.ToString().GetHashCode() == nTypeHashCode), nValue);
        }

        #endregion

        #region Type names

        /// <summary>
        /// The UID class with this full name, e.g. "Ixmebex.UID.BeaconDeviceUID"; null if unknown.
        /// </summary>
        public static Type GenerateTypeFromName(string sFullTypeName)
        {
            if (string.IsNullOrEmpty(sFullTypeName))
            {
                return null;
            }
            return FindUIDType(t => t.FullName == sFullTypeName);
        }

        /// <summary>
        /// The name shown to users for a UID class: its own static Name when it declares one,
        /// otherwise the class name without its ReferenceFrameUID, DeviceUID or UID ending, so
        /// ShipReferenceFrameUID gives "Ship" and ERA_DeviceUID gives "ERA".
        /// </summary>
        public static string GenerateUserFriendlyReferenceFrameName(Type uidType)
        {
            PropertyInfo nameProperty = uidType.GetProperty("Name", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (nameProperty != null && nameProperty.PropertyType == typeof(string))
            {
                return (string)nameProperty.GetValue(null, null);
            }

            string name = uidType.Name;
            foreach (string suffix in new[] { "ReferenceFrameUID", "DeviceUID", "UID" })
            {
                if (name.Length > suffix.Length && name.EndsWith(suffix, StringComparison.Ordinal))
                {
                    name = name.Substring(0, name.Length - suffix.Length);
                    break;
                }
            }
            return name.TrimEnd('_');
        }

        /// <summary>
        /// The UID class whose user-friendly name is sName; null if none.
        /// </summary>
        public static Type GenerateTypeFromUserFriendlyName(string sName)
        {
            if (string.IsNullOrEmpty(sName))
            {
                return null;
            }
            return FindUIDType(t => GenerateUserFriendlyReferenceFrameName(t) == sName);
        }

        /// <summary>
        /// Full class name for a user-friendly name, e.g. "Beacon" gives
        /// "Ixmebex.UID.BeaconDeviceUID"; null if the name is unknown.
        /// </summary>
        public static string GenerateFullUIDNameTypeFromUserFriendlyName(string sName)
        {
            return GenerateTypeFromUserFriendlyName(sName)?.FullName;
        }

        /// <summary>
        /// A new UID of a reference frame class; the world frame class gives the world UID.
        /// </summary>
        public static ReferenceFrameUID GenerateReferenceFrameUID(Type referenceFrameUIDType)
        {
            return (ReferenceFrameUID)Activator.CreateInstance(referenceFrameUIDType, true);
        }

        /// <summary>
        /// A device frame is named by its device's UID, so a frame class that is a device class is
        /// its own device class; any other frame class has none and gives null.
        /// </summary>
        public static Type GetDeviceUIDTypeFromReferenceFrameUIDType(Type referenceFrameUIDType)
        {
            if (referenceFrameUIDType != null && typeof(DeviceUID).IsAssignableFrom(referenceFrameUIDType))
            {
                return referenceFrameUIDType;
            }
            return null;
        }

        /// <summary>
        /// Every loaded, creatable UID class that is baseType or derives from it.
        /// </summary>
        protected static List<Type> GetUIDTypesDerivedFrom(Type baseType)
        {
            return GetUIDTypes().FindAll(t => baseType.IsAssignableFrom(t));
        }

        #endregion

        #region Helpers

        private static BaseUID CreateUID(Type type, long nValue)
        {
            if (type == null)
            {
                return null;
            }
            BaseUID uid = (BaseUID)Activator.CreateInstance(type, true);
            uid.m_Value = nValue;
            return uid;
        }

        /// <summary>
        /// Looks in the classes known so far, and once more after a rescan if assemblies (for
        /// instance device plug-ins with their own UID classes) have been loaded since.
        /// </summary>
        private static Type FindUIDType(Predicate<Type> match)
        {
            lock (m_TypesLock)
            {
                Type found = m_UIDTypes.Find(match);
                if (found == null && AppDomain.CurrentDomain.GetAssemblies().Length != m_ScannedAssemblyCount)
                {
                    ScanAssemblies();
                    found = m_UIDTypes.Find(match);
                }
                return found;
            }
        }

        private static List<Type> GetUIDTypes()
        {
            lock (m_TypesLock)
            {
                if (AppDomain.CurrentDomain.GetAssemblies().Length != m_ScannedAssemblyCount)
                {
                    ScanAssemblies();
                }
                return new List<Type>(m_UIDTypes);
            }
        }

        private static void ScanAssemblies()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            List<Type> uidTypes = new List<Type>();
            foreach (Assembly assembly in assemblies)
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    try
                    {
                        if (type != null && !type.IsAbstract && typeof(BaseUID).IsAssignableFrom(type))
                        {
                            uidTypes.Add(type);
                        }
                    }
                    catch (TypeLoadException)
                    {
                        // A type whose base class cannot load (a WPF control under Mono) is no UID.
                    }
                }
            }
            m_UIDTypes = uidTypes;
            m_ScannedAssemblyCount = assemblies.Length;
        }

        #endregion
    }
}

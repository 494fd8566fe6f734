/*
 * Writes and reads a UID as a pair of XML attributes: a user-friendly type name and the UID value
 * as base64. Replies and incoming commands use this same short form. Loading returns null when the
 * element or either attribute is missing.
 */
using System;
using Ixmebex.UID;
using System.Xml;

namespace Ixmebex.RemoteControl
{
    public static class RCHelpers
    {
        public static void SaveUIDToXMLUsingShortForm(ref XmlDocument doc, ref XmlElement parent, BaseUID uid)
        {
            XmlAttribute at;
            // A null UID still produces both attributes, with type Unknown and UID -1, so a reply
            // element always carries the pair.
            if (uid == null)
            {
                at = doc.CreateAttribute(XmlLabels.Type);
                at.Value = "Unknown";
                parent.Attributes.Append(at);
                at = doc.CreateAttribute(XmlLabels.UID);
                at.Value = (-1).ToString();
                parent.Attributes.Append(at);
                return;
            }

            at = doc.CreateAttribute(XmlLabels.Type);
            at.Value = BaseUID.GenerateUserFriendlyReferenceFrameName(uid.GetType());
            parent.Attributes.Append(at);

            at = doc.CreateAttribute(XmlLabels.UID);
            at.Value = uid.ValueAsBase64String();
            parent.Attributes.Append(at);
        }

        public static BaseUID LoadUIDFromXMLUsingShortForm(XmlElement parent)
        {
            BaseUID UID = null;
            if (parent == null || parent.Attributes[XmlLabels.Type] == null || parent.Attributes[XmlLabels.UID] == null)
                return UID;

            string name = BaseUID.GenerateFullUIDNameTypeFromUserFriendlyName(parent.Attributes[XmlLabels.Type].Value);
            UID = BaseUID.GenerateUIDFromNameValuePair(name, parent.Attributes[XmlLabels.UID].Value);
            return UID;
        }
    }
}

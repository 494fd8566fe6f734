/*
 * Keeps the main window's own UI settings in one XML file under the product's common Config
 * folder: the menu states with the product variant they were defaulted for and the hash of the
 * key settings they were built under, and one element per form (its position, size and layout).
 * Callers edit the document through XMLDocument and the element helpers; Save writes it out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.Security;
using Ixmebex.UID;

namespace Ixmebex.UI
{
    public class UIPersistence
    {
        private const string ROOT = "UIPersistence";
        private const string MENUS = "MainUIMenus";
        private const string FORMS = "Forms";

        private string m_sFilePath;

        public XmlDocument XMLDocument { get; private set; } = NewDocument();

        public void Initialize(string sInstallName)
        {
            m_sFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                       "Ixmebex", sInstallName, "Config", "UIPersistence.xml");
        }

        /// <summary>
        /// A missing or unreadable file leaves an empty document, so every setting reads as unset.
        /// </summary>
        public void LoadUISettings()
        {
            XMLDocument = NewDocument();
            try
            {
                if (File.Exists(m_sFilePath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(m_sFilePath);
                    if (doc.DocumentElement != null && doc.DocumentElement.Name == ROOT)
                    {
                        XMLDocument = doc;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_sFilePath));
            XMLDocument.Save(m_sFilePath);
        }

        public XmlElement GetFormElement(Form form)
        {
            return Section(FORMS)[form.Name];
        }

        /// <summary>
        /// Replaces the stored element of the same name, recording the job it was saved under.
        /// </summary>
        public void SaveFormElement(ref XmlElement formElement, DataObjectUID jobUID)
        {
            XmlElement forms = Section(FORMS);
            XmlElement element = (XmlElement)XMLDocument.ImportNode(formElement, true);
            element.SetAttribute("Job", jobUID == null ? "" : jobUID.Value.ToString());
            XmlElement old = forms[element.Name];
            if (old != null)
            {
                forms.ReplaceChild(element, old);
            }
            else
            {
                forms.AppendChild(element);
            }
        }

        public List<XmlElement> GetMainUIMenuElements()
        {
            List<XmlElement> elements = new List<XmlElement>();
            foreach (XmlNode node in Section(MENUS).ChildNodes)
            {
                if (node is XmlElement element)
                {
                    elements.Add(element);
                }
            }
            return elements;
        }

        public void SaveMenuStates(ref List<XmlElement> menuElements)
        {
            XmlElement menus = Section(MENUS);
            while (menus.HasChildNodes)
            {
                menus.RemoveChild(menus.FirstChild);
            }
            foreach (XmlElement element in menuElements)
            {
                menus.AppendChild(XMLDocument.ImportNode(element, true));
            }
        }

        public eDeNovoProductType GetDefaultedMenuProductVariant()
        {
            eDeNovoProductType eType;
            return Enum.TryParse(Section(MENUS).GetAttribute("DefaultedProductVariant"), out eType) ? eType : eDeNovoProductType.Undefined;
        }

        public void SetDefaultedMenuProductVariant(eDeNovoProductType eType)
        {
            Section(MENUS).SetAttribute("DefaultedProductVariant", eType.ToString());
        }

        /// <summary>
        /// Zero when no hash was stored.
        /// </summary>
        public int GetDongleSettingsHashCode()
        {
            int nHash;
            return int.TryParse(Section(MENUS).GetAttribute("DongleSettingsHashCode"), out nHash) ? nHash : 0;
        }

        public void SetDongleSettingsHashCode(int nHash)
        {
            Section(MENUS).SetAttribute("DongleSettingsHashCode", nHash.ToString());
        }

        private XmlElement Section(string sName)
        {
            XmlElement section = XMLDocument.DocumentElement[sName];
            if (section == null)
            {
                section = XMLDocument.CreateElement(sName);
                XMLDocument.DocumentElement.AppendChild(section);
            }
            return section;
        }

        private static XmlDocument NewDocument()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement(ROOT));
            return doc;
        }
    }
}

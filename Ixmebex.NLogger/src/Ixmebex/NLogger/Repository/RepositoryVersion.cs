/*
 * Holds the schema product, version, issue and three dates of a stored database, saves them to and
 * loads them from attributes of one XML element, and offers a static comparison of dotted version
 * strings. Dates are written and parsed with the same en-GB culture so day and month keep their
 * order across a save and load. Load and Save log exceptions and swallow them, as RepositoryStats
 * does.
 */
using Ixmebex.Helpers;
using System;
using System.Globalization;
using System.Xml;

namespace Ixmebex.NLogger.Repository
{
  [Serializable]
  public class RepositoryVersion : EverlastingMarshalByRefObject, IRepositoryVersion
  {
    private string m_SchemaProduct;
    private string m_SchemaVersion;
    private string m_SchemaIssue;
    /// <summary>
    /// DateTime.MinValue marks a date that has not been set; the parameterless constructor assigns
    /// the same value again.
    /// </summary>
    private DateTime m_SchemaDate = System.DateTime.MinValue;
    private DateTime m_CreationDate = System.DateTime.MinValue;
    private DateTime m_UpgradeDate = System.DateTime.MinValue;

    /// <summary>
    /// The fallback texts passed in Load for product and version differ from these defaults, so
    /// loading an element that lacks them does not reproduce a freshly constructed object.
    /// </summary>
    public RepositoryVersion()
    {
      SchemaProduct = "DeNovo";
      SchemaVersion = "1.01.00";
      SchemaIssue = "A";
      SchemaDate = System.DateTime.MinValue;
      CreationDate = System.DateTime.MinValue;
      UpgradeDate = System.DateTime.MinValue;
    }

    public RepositoryVersion(string product, string version, string issue, DateTime schemadate, DateTime creationdate, DateTime upgradedate)
    {
      SchemaProduct = product;
      SchemaVersion = version;
      SchemaIssue = issue;
      SchemaDate = schemadate;
      CreationDate = creationdate;
      UpgradeDate = upgradedate;
    }

    /// <summary>
    /// A null source leaves the strings null and the dates at DateTime.MinValue from the field
    /// initialisers.
    /// </summary>
    public RepositoryVersion(IRepositoryVersion copy)
    {
      if (copy != null)
      {
        SchemaProduct = copy.SchemaProduct;
        SchemaVersion = copy.SchemaVersion;
        SchemaIssue = copy.SchemaIssue;
        SchemaDate = copy.SchemaDate;
        CreationDate = copy.CreationDate;
        UpgradeDate = copy.UpgradeDate;
      }
    }

    public virtual string SchemaProduct
    {
      get { return m_SchemaProduct; }
      set { m_SchemaProduct = value; }
    }

    public virtual string SchemaVersion
    {
      get { return m_SchemaVersion; }
      set { m_SchemaVersion = value; }
    }

    public virtual string SchemaIssue
    {
      get { return m_SchemaIssue; }
      set { m_SchemaIssue = value; }
    }

    public virtual DateTime SchemaDate
    {
      get { return m_SchemaDate; }
      set { m_SchemaDate = value; }
    }

    public virtual DateTime CreationDate
    {
      get { return m_CreationDate; }
      set { m_CreationDate = value; }
    }

    public virtual DateTime UpgradeDate
    {
      get { return m_UpgradeDate; }
      set { m_UpgradeDate = value; }
    }

    /// <summary>
    /// Compares sVersion against sReference part by part as integers. It returns 1 if sVersion is
    /// higher, -1 if lower, and 0 if equal or if a part is not a number. It returns 4, 3 or 2 when
    /// both, only sReference, or only sVersion are null or empty, so a caller testing for "greater
    /// than zero" must exclude 2 to 4. Because parts are parsed as numbers, "1.01" equals "1.1".
    /// </summary>
    public static int CompareVersionNumbers(string sReference, string sVersion)
    {
      int nResult = 0;

      try
      {
        if ((!string.IsNullOrEmpty(sReference)) && (!string.IsNullOrEmpty(sVersion)))
        {
          char[] cSeparator = new char[1];
          cSeparator[0] = '.';
          string[] sReferences = sReference.Split(cSeparator);
          string[] sDBNumbers = sVersion.Split(cSeparator);
          bool bComparisonComplete = false;

          // Only as many parts as sReference has are compared: a missing part in sVersion counts
          // as 0, and extra parts are ignored. For "1.01.00" against "1.2", the first parts are 1
          // and 1 and the second 1 and 2, so the loop stops with 1; against "1.01" the third part
          // compares 0 with 0 and the result stays 0.
          for (int i = 0, nNumbers = sReferences.Length; (i < nNumbers) && (!bComparisonComplete); i++)
          {
            int iRef = 0;
            int iDBNum = 0;

            // Get the reference number
            iRef = Convert.ToInt32(sReferences[i]);

            // Get the database version number if a version number is supplied
            if (sDBNumbers.Length >= (i + 1))
            {
              iDBNum = Convert.ToInt32(sDBNumbers[i]);
            }

            // The first unequal part decides the result and ends the loop.
            if (iDBNum > iRef)
            {
              nResult = 1;
              bComparisonComplete = true;
            }
            else if (iDBNum < iRef)
            {
              nResult = -1;
              bComparisonComplete = true;
            }
          }
        }
        else if ((string.IsNullOrEmpty(sReference)) && (string.IsNullOrEmpty(sVersion)))
        {
          // Both strings empty
          nResult = 4;
        }
        else if (string.IsNullOrEmpty(sReference))
        {
          // Reference version not there, but database version is
          nResult = 3;
        }
        else if (string.IsNullOrEmpty(sVersion))
        {
          // Reference version exists, database version is missing
          nResult = 2;
        }
      }
      catch (Exception e)
      {
        // A parse failure always leaves nResult at 0, since a result is only set on the step that
        // ends the loop.
        WindowsEvent.Log(e, "[LOG]:[RepD] Unexpected exception thrown when comparing version numbers.", 0xC87F);
      }

      return nResult;
    }


    #region IRepositoryVersion Members

    /// <summary>
    /// Reads the strings first, then parses the three dates with en-GB, the culture Save writes
    /// them in. A failure stops at that point, leaving values already read in place and any later
    /// dates unchanged.
    /// </summary>
    public virtual void Load(XmlElement e)
    {
      try
      {
        SchemaProduct = XMLHelper.LoadAttribute(e, "Product", "Marksman");
        SchemaVersion = XMLHelper.LoadAttribute(e, "Version", "1.0");
        SchemaIssue = XMLHelper.LoadAttribute(e, "Issue", "A");

        CultureInfo standard = new CultureInfo("en-GB");
        SchemaDate = Convert.ToDateTime(XMLHelper.LoadAttribute(e, "SchemaDate", ""), standard);
        CreationDate = Convert.ToDateTime(XMLHelper.LoadAttribute(e, "CreationDate", ""), standard);
        UpgradeDate = Convert.ToDateTime(XMLHelper.LoadAttribute(e, "UpgradeDate", ""), standard);
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when loading Repository Version from xml.", 0xC87E);

      }
    }

    /// <summary>
    /// The dates are written in the en-GB culture's default format so that Load can parse them back
    /// with the same culture.
    /// </summary>
    public virtual void Save(ref XmlDocument doc, ref XmlElement e)
    {
      try
      {
        XMLHelper.SaveAttribute(ref doc, ref e, "Product", SchemaProduct);
        XMLHelper.SaveAttribute(ref doc, ref e, "Version", SchemaVersion);
        XMLHelper.SaveAttribute(ref doc, ref e, "Issue", SchemaIssue);

        CultureInfo standard = new CultureInfo("en-GB");
        XMLHelper.SaveAttribute(ref doc, ref e, "SchemaDate", SchemaDate.ToString(standard));
        XMLHelper.SaveAttribute(ref doc, ref e, "CreationDate", CreationDate.ToString(standard));
        XMLHelper.SaveAttribute(ref doc, ref e, "UpgradeDate", UpgradeDate.ToString(standard));
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when saving Repository Version to xml.", 0xC9E0);
      }
    }

    #endregion
  }
}

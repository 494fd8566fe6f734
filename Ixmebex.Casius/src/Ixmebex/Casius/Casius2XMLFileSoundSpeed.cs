/*
 * Keeps a project's sound speed settings and writes and reads them as a SoundSpeed XML element:
 * surface and average speeds with their errors, the method text, a use-automatic flag and an
 * optional named depth profile. CreateSoundSpeed nests the profile as a SoundSpeedProfile holding
 * Name and a SoundSpeedData element, and each SoundSpeedRecord appends its own Depth and
 * SoundSpeed child to that element. LoadSoundSpeed reads the first SoundSpeed element, then the
 * first profile and data elements, and passes the data element to
 * SoundSpeedRecord.LoadSoundSpeedRecords. Of the automatic values, only the UseAuto flag is
 * written; the rest exist only on the instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Helpers;
using System.Diagnostics;
using Ixmebex.Casius;

namespace Ixmebex.Casius
{
    public class Casius2XMLFileSoundSpeed
    {
        private double m_dSurfaceSoundSpeed;
        private double m_dSurfaceSoundSpeedError;
        private double m_dAverageSoundSpeed;
        private double m_dAverageSoundSpeedError;

        /// <summary>
        /// Starts empty, but LoadSoundSpeed can replace it with null, since null is the default it
        /// passes for Method.
        /// </summary>
        private string m_sSoundSpeedMethod = "";
        // These additional variables capture the automatic sound speed data for comparison.
        private double m_dSurfaceSoundSpeedAuto;
        private double m_dSurfaceSoundSpeedErrorAuto;
        private double m_dAverageSoundSpeedAuto;
        private double m_dAverageSoundSpeedErrorAuto;
        private bool m_bUseAutoSoundSpeed;

        // The chosen sound speed profile is stored in the project for QC/QA purposes
        private string m_sProfileName = string.Empty;
        /// <summary>
        /// Starts as an empty list; the SoundSpeedRecords setter and the loader replace it
        /// wholesale. The getter returns this live list, so a caller's edits change what the next
        /// save writes.
        /// </summary>
        private List<SoundSpeedRecord> m_SoundSpeedRecords = new List<SoundSpeedRecord>();

        public Casius2XMLFileSoundSpeed()
        {
        }

        /// <summary>
        /// Returns the SoundSpeed element unattached to doc, so the caller must append it.
        /// Exceptions are logged and swallowed, so a null or partly built element can come back.
        /// </summary>
        public XmlElement CreateSoundSpeed(XmlDocument doc)
        {
            XmlElement eSoundSpeed = null;
            try
            {
                eSoundSpeed = doc.CreateElement("SoundSpeed");
                if (eSoundSpeed != null)
                {
                    XMLHelper.SaveElement(
                        ref doc, ref eSoundSpeed, "SurfaceSoundSpeed", m_dSurfaceSoundSpeed);
                    XMLHelper.SaveElement(
                        ref doc, ref eSoundSpeed, "SurfaceSoundSpeedError", m_dSurfaceSoundSpeedError);
                    XMLHelper.SaveElement(
                        ref doc, ref eSoundSpeed, "AverageSoundSpeed", m_dAverageSoundSpeed);
                    XMLHelper.SaveElement(
                        ref doc, ref eSoundSpeed, "AverageSoundSpeedError", m_dAverageSoundSpeedError);
                    XMLHelper.SaveElement(ref doc, ref eSoundSpeed, "Method", m_sSoundSpeedMethod);
                    XMLHelper.SaveElement(ref doc, ref eSoundSpeed, "UseAuto", m_bUseAutoSoundSpeed);

                    // The profile is written only when at least one record exists. With an empty
                    // list the profile name is not saved either, so a reload leaves ProfileName at
                    // its empty default.
                    if (m_SoundSpeedRecords.Count > 0)
                    {
                        XmlElement eSoundSpeedProfile = doc.CreateElement("SoundSpeedProfile");
                        // The profile and data elements are attached before they are filled, so
                        // they stay in the tree even if a later record write throws.
                        eSoundSpeed.AppendChild(eSoundSpeedProfile);
                        XMLHelper.SaveElement(ref doc, ref eSoundSpeedProfile, "Name", m_sProfileName);

                        XmlElement eSoundSpeedData = doc.CreateElement("SoundSpeedData");
                        eSoundSpeedProfile.AppendChild(eSoundSpeedData);

                        // Records are written in list order; nothing sorts them by depth.
                        foreach (SoundSpeedRecord ssrec in m_SoundSpeedRecords)
                        {
                            ssrec.CreateSoundSpeedRecord(ref doc, eSoundSpeedData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return eSoundSpeed;
        }

        /// <summary>
        /// Always returns an instance. When element is null or holds no SoundSpeed element, the
        /// fields keep their constructor defaults (zeros, empty strings, an empty list) and a
        /// warning is logged. Only the first SoundSpeed element found at any depth is read.
        /// </summary>
        public static Casius2XMLFileSoundSpeed LoadSoundSpeed(XmlElement element)
        {
            Casius2XMLFileSoundSpeed soundspeed = new Casius2XMLFileSoundSpeed();

            bool bOk = false;
            if (element != null)
            {
                XmlNodeList soundspeedElements = element.GetElementsByTagName("SoundSpeed");
                if (soundspeedElements.Count > 0)
                {
                    XmlElement eSoundSpeed = soundspeedElements[0] as XmlElement;
                    if (eSoundSpeed != null)
                    {
                        soundspeed = new Casius2XMLFileSoundSpeed();
                        soundspeed.m_dSurfaceSoundSpeed = XMLHelper.LoadElement(
                            eSoundSpeed, "SurfaceSoundSpeed", Double.NaN, true);
                        soundspeed.m_dSurfaceSoundSpeedError = XMLHelper.LoadElement(
                            eSoundSpeed, "SurfaceSoundSpeedError", Double.NaN, true);
                        soundspeed.m_dAverageSoundSpeed = XMLHelper.LoadElement(
                            eSoundSpeed, "AverageSoundSpeed", Double.NaN, true);
                        soundspeed.m_dAverageSoundSpeedError = XMLHelper.LoadElement(
                            eSoundSpeed, "AverageSoundSpeedError", Double.NaN, true);
                        soundspeed.m_sSoundSpeedMethod = XMLHelper.LoadElement(
                            eSoundSpeed, "Method", null, true);
                        soundspeed.m_bUseAutoSoundSpeed = XMLHelper.LoadElement(
                            eSoundSpeed, "UseAuto", false, true);

                        // Takes the first SoundSpeedProfile, and then the first SoundSpeedData,
                        // that GetElementsByTagName returns from element in document order.
                        XmlNodeList proffileElements = element.GetElementsByTagName("SoundSpeedProfile");
                        if (proffileElements.Count > 0)
                        {
                            XmlElement eSoundSpeedProfile = proffileElements[0] as XmlElement;
                            if (eSoundSpeedProfile != null)
                            {
                                soundspeed.m_sProfileName = XMLHelper.LoadElement(
                                    eSoundSpeedProfile, "Name", null, true);

                                XmlNodeList dataElements = element.GetElementsByTagName("SoundSpeedData");
                                if (dataElements.Count > 0)
                                {
                                    XmlElement eSoundSpeedData = dataElements[0] as XmlElement;
                                    if (eSoundSpeedData != null)
                                    {
                                        // Replaces the list. If the data element holds no
                                        // SoundSpeedRecord children, the loader returns an empty
                                        // list and logs its own warning.
                                        soundspeed.m_SoundSpeedRecords = SoundSpeedRecord.LoadSoundSpeedRecords(eSoundSpeedData);
                                    }
                                }
                            }
                        }

                        // Success is recorded once a SoundSpeed element was read, whether or not a
                        // profile was present.
                        bOk = true;
                    }
                }
            }
            if (bOk == false)
            {
                WindowsEvent.Log("CasiusXMLFileGPSs.LoadGNSSs Failed", EventLogEntryType.Warning);
            }

            return soundspeed;
        }

        #region Properties

        public double SurfaceSoundSpeed
        {
            get { return m_dSurfaceSoundSpeed; }
            set { m_dSurfaceSoundSpeed = value; }
        }

        public double SurfaceSoundSpeedError
        {
            get { return m_dSurfaceSoundSpeedError; }
            set { m_dSurfaceSoundSpeedError = value; }
        }

        public double AverageSoundSpeed
        {
            get { return m_dAverageSoundSpeed; }
            set { m_dAverageSoundSpeed = value; }
        }

        public double AverageSoundSpeedError
        {
            get { return m_dAverageSoundSpeedError; }
            set { m_dAverageSoundSpeedError = value; }
        }

        public string SoundSpeedMethod
        {
            get { return m_sSoundSpeedMethod; }
            set { m_sSoundSpeedMethod = value; }
        }

        public string ProfileName
        {
            get { return m_sProfileName; }
            set { m_sProfileName = value; }
        }

        /// <summary>
        /// The setter stores the given list reference as is; later saves iterate it and read its
        /// Count.
        /// </summary>
        public List<SoundSpeedRecord> SoundSpeedRecords
        {
            get { return m_SoundSpeedRecords; }
            set { m_SoundSpeedRecords = value; }
        }


        // These additional properties expose the automatic sound speed data for comparison.
        public double SurfaceSoundSpeedAuto
        {
            get { return m_dSurfaceSoundSpeedAuto; }
            set { m_dSurfaceSoundSpeedAuto = value; }
        }

        public double SurfaceSoundSpeedErrorAuto
        {
            get { return m_dSurfaceSoundSpeedErrorAuto; }
            set { m_dSurfaceSoundSpeedErrorAuto = value; }
        }

        public double AverageSoundSpeedAuto
        {
            get { return m_dAverageSoundSpeedAuto; }
            set { m_dAverageSoundSpeedAuto = value; }
        }

        public double AverageSoundSpeedErrorAuto
        {
            get { return m_dAverageSoundSpeedErrorAuto; }
            set { m_dAverageSoundSpeedErrorAuto = value; }
        }

        /// <summary>
        /// Saved as UseAuto and restored on load, unlike the four Auto values above, which are kept
        /// only on the instance.
        /// </summary>
        public bool UseAutoSoundSpeed
        {
            get { return m_bUseAutoSoundSpeed; }
            set { m_bUseAutoSoundSpeed = value; }
        }

        #endregion

        /// <summary>
        /// The object initializer runs inside the class, so it can assign the private fields of the
        /// new instance directly.
        /// </summary>
        public Casius2XMLFileSoundSpeed Clone()
        {
            return new Casius2XMLFileSoundSpeed()
            {
                m_dSurfaceSoundSpeed = this.m_dSurfaceSoundSpeed,
                m_dSurfaceSoundSpeedError = this.m_dSurfaceSoundSpeedError,
                m_dAverageSoundSpeed = this.m_dAverageSoundSpeed,
                m_dAverageSoundSpeedError = this.m_dAverageSoundSpeedError,
                m_sSoundSpeedMethod = this.m_sSoundSpeedMethod,
                m_dSurfaceSoundSpeedAuto = this.m_dSurfaceSoundSpeedAuto,
                m_dSurfaceSoundSpeedErrorAuto = this.m_dSurfaceSoundSpeedErrorAuto,
                m_dAverageSoundSpeedAuto = this.m_dAverageSoundSpeedAuto,
                m_dAverageSoundSpeedErrorAuto = this.m_dAverageSoundSpeedErrorAuto,
                m_bUseAutoSoundSpeed = this.m_bUseAutoSoundSpeed,
                m_sProfileName = this.m_sProfileName,
                m_SoundSpeedRecords = this.m_SoundSpeedRecords == null
                    ? null
                    : new List<SoundSpeedRecord>(this.m_SoundSpeedRecords)
            };
        }
    }

    /// <summary>
    /// One depth and sound-speed pair of a profile. Its values are fixed at construction or load,
    /// since Depth and SoundSpeed have getters only.
    /// </summary>
    public class SoundSpeedRecord
    {
        private double m_dDepth;
        private double m_dSoundSpeed;

        public SoundSpeedRecord()
        {
        }

        public SoundSpeedRecord(double dDepth, double dSoundSpeed)
        {
            m_dDepth = dDepth;
            m_dSoundSpeed = dSoundSpeed;
        }

        #region Save/Load XML file

        /// <summary>
        /// Unlike the other savers, this one appends its element to the given parent itself instead
        /// of returning it, so the caller only supplies the SoundSpeedData element.
        /// </summary>
        internal void CreateSoundSpeedRecord(ref XmlDocument doc, XmlElement eSoundSpeedData)
        {
            XmlElement eSoundSpeedRecord = doc.CreateElement("SoundSpeedRecord");
            XMLHelper.SaveElement(ref doc, ref eSoundSpeedRecord, "Depth", this.Depth);
            XMLHelper.SaveElement(ref doc, ref eSoundSpeedRecord, "SoundSpeed", this.SoundSpeed);
            eSoundSpeedData.AppendChild(eSoundSpeedRecord);
        }

        /// <summary>
        /// Reads every SoundSpeedRecord at any depth below the data element, in document order,
        /// with NaN passed as the default for Depth and SoundSpeed. With a null element or no
        /// records, it logs a warning and returns an empty list, never null.
        /// </summary>
        internal static List<SoundSpeedRecord> LoadSoundSpeedRecords(XmlElement eSoundSpeedData)
        {
            List<SoundSpeedRecord> records = new List<SoundSpeedRecord>();

            bool bOk = false;
            if (eSoundSpeedData != null)
            {
                foreach (object obj in eSoundSpeedData.GetElementsByTagName("SoundSpeedRecord"))
                {
                    XmlElement eSoundSpeedRecord = obj as XmlElement;
                    if (eSoundSpeedRecord != null)
                    {
                        SoundSpeedRecord record = new SoundSpeedRecord();
                        record.m_dDepth = XMLHelper.LoadElement(eSoundSpeedRecord,
                                                                "Depth",
                                                                Double.NaN, true);
                        record.m_dSoundSpeed = XMLHelper.LoadElement(eSoundSpeedRecord,
                                                                     "SoundSpeed",
                                                                     Double.NaN, true);
                        records.Add(record);
                        bOk = true;
                    }
                }
            }

            if (bOk == false)
            {
                WindowsEvent.Log("SoundSpeedRecord.LoadSoundSpeedRecords Failed",
                                 EventLogEntryType.Warning);
            }

            return records;
        }

        #endregion

        #region Properties

        public double Depth
        {
            get { return m_dDepth; }
        }

        public double SoundSpeed
        {
            get { return m_dSoundSpeed; }
        }

        #endregion
    }
}

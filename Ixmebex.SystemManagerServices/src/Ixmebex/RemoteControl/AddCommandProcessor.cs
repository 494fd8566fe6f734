/*
 * Handles the "add" part of a remote control request. It walks the Job element, saves each sound
 * speed profile it finds as a ".pro" file, and creates each requested beacon. For a beacon, the
 * request first passes the count, type and parameter checks, then an address-info and setup record
 * is built and handed to the reference frame manager. The code waits for the new device, applies
 * the remaining settings to it, and writes the device's actual properties back into the reply. The
 * created beacon's UID and address are kept in fields shared between these steps and the
 * property-changed handler, so one add must finish before the next starts. Errors are added as
 * Error elements under the caller's error element.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Ixmebex.Helpers;
using Ixmebex.UID;

using Ixmebex.SystemManager;
using Ixmebex.NReferenceFrame;
using Ixmebex.Environmental;
using DeviceManager.Interface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.ApplicationSettings;
using Ixmebex.RemoteControl;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Geodesy;
using System.Threading;
using System.Collections.ObjectModel;


namespace Ixmebex.RemoteControl
{
    /// <summary>
    /// Holds state only between Subscribe and UnSubscribe. ProcessCommand is the single entry
    /// point, and every private method writes into the reply document passed down from it.
    /// </summary>
    public class AddCommandProcessor
    {
        /// <summary>
        /// Manual-reset event, initially unsignalled. DevicePropertyChangedHandler sets it when a
        /// property update arrives for the beacon address being added, and ProcessPropertiesCommand
        /// waits on it and then resets it.
        /// </summary>
        EventWaitHandle m_BeaconPropertiesAvailableEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        //The event handler DevicePropertyChangedHandler will inspect the DevicePropertyUpdateEventArgs to see if it relates to the beacon being newly created
        //When it does, the addresses will tally so we tell ProcessPropertiesCommand that it is proper to return the newly created beacon
        int m_nBeaconCreatedAddress = -1;
        /// <summary>
        /// Source of devices, device lists, the acoustic configuration engine and the
        /// property-changed subscription; assigned only in Subscribe.
        /// </summary>
        IDeviceProvider m_DeviceManagerCore;
        /// <summary>
        /// Used to create beacons, look up their reference frames by UID and delete them
        /// recursively.
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// Stored by Subscribe; the add path never reads it.
        /// </summary>
        IJobFileManager m_JobFileManager;
        /// <summary>
        /// UID given to the beacon currently being added. CreateBeacon, ConfigureNewBeacon, the
        /// reply builder and DeleteHalfBakedBeacon all find the new beacon through this field.
        /// </summary>
        ReferenceFrameUID m_CreatedBeaconUID;
        /// <summary>
        /// Stored by Subscribe; the add path never reads it.
        /// </summary>
        IEnvironmentalManager m_EnvironmentalManagerInterface;
        /// <summary>
        /// Must be set before ProcessCommand runs, because it supplies the RCDEnabled switch and
        /// every LogUserTransaction call.
        /// </summary>
        public RemoteControl RemoteControl { get; set; }
        /// <summary>
        /// Must be called before ProcessCommand: it fills the fields that all later methods
        /// dereference and hooks the handler that signals the beacon-properties event.
        /// </summary>
        public void Subscribe(IReferenceFrameManager iRFM, IDeviceProvider deviceManagerCore, IJobFileManager iJFM, IEnvironmentalManager em)
        {
            m_ReferenceFrameManager = iRFM;
            m_DeviceManagerCore = deviceManagerCore;
            m_JobFileManager = iJFM;
            m_EnvironmentalManagerInterface = em;

            // Without this subscription the event at 41 is never set, so every beacon add would
            // wait its full timeout.
            m_DeviceManagerCore.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
        }

        /// <summary>
        /// Detaches the same handler instance that Subscribe registered; the device provider must
        /// already have been set by Subscribe.
        /// </summary>
        public void UnSubscribe()
        {
            m_DeviceManagerCore.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
        }



        /// <summary>
        /// Dispatches only children named Job; all other children are ignored. Any exception is
        /// logged and swallowed, so the client still gets whatever reply content was written before
        /// the failure.
        /// </summary>
        public void ProcessCommand(XmlElement addCommand, XmlDocument returnDoc, XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {
                // An empty add command produces no reply content at all, not even a Job element.
                if (addCommand.ChildNodes.Count > 0)
                {
                    foreach (XmlElement xmlDataElement in System.Linq.Enumerable.OfType<XmlElement>(addCommand.ChildNodes))
                    {
                        if (xmlDataElement.Name == XmlLabels.Job)
                        {
                            ProcessJobCommand(xmlDataElement, returnDoc, returnSynchStatus, returnErrors);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Exceptions never propagate to the caller; they are only written to the Windows
                // event log.
                WindowsEvent.Log(Ex);
            }
        }

        /// <summary>
        /// Adds a Job node to the sync status, then sends Objects children to beacon creation and
        /// Environmental children to profile saving. Both kinds may appear several times and are
        /// handled in document order.
        /// </summary>
        private void ProcessJobCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {
                // The Job node is appended before the enabled check, so the reply holds an empty
                // Job element even when the command is refused.
                XmlElement d = returnDoc.CreateElement(XmlLabels.Job);
                returnSynchStatus.AppendChild(d);

                // When remote control is disabled, the whole job section is rejected with a single
                // syntax error and nothing is created.
                if (!RemoteControl.RCDEnabled)
                {
                    string description = " Remote Control is currently disabled. The job state cannot be changed.";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                    return;
                }

                // Children with other names are skipped silently.
                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement xmlDataElement in sectionOfInterest.ChildNodes)
                    {
                        if (xmlDataElement.Name == XmlLabels.Objects)
                        {
                            ProcessJobObjectsCommand(xmlDataElement, returnDoc, d, returnErrors);
                        }
                        else if (xmlDataElement.Name == XmlLabels.Environmental)
                        {
                            // The Job reply element is passed down so that the Environmental
                            // result nests under it.
                            ProcessAddEnvironmentalCommand(xmlDataElement, returnDoc, d, returnErrors);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }
        }

        /// <summary>
        /// Each child must carry both a file name and the profile data. The data is split on
        /// semicolons into lines and written to "&lt;name&gt;.pro" in the configured profiles
        /// folder, and the file name and folder are reported back.
        /// </summary>
        private void ProcessAddEnvironmentalCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement job, XmlElement returnErrors)
        {
            try
            {
                // The Environmental reply element is added even if nothing is saved.
                XmlElement environmentalElement = returnDoc.CreateElement(XmlLabels.Environmental);
                job.AppendChild(environmentalElement);

                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement xmlDataElement in sectionOfInterest.ChildNodes)
                    {
                        // Each entry writes its FileName and Location attributes into its own
                        // SoundSpeedProfile element.
                        XmlElement e = returnDoc.CreateElement(XmlLabels.SoundSpeedProfile);
                        // These flags are reset on every entry, so a missing attribute on one
                        // entry never borrows the previous entry's value.
                        bool speedProfileTableNameSpecified = false;
                        bool speedProfileDataSpecified = false;
                        string speedProfileTableName = XMLHelper.LoadStringAttribute(xmlDataElement, XmlLabels.FileName, out speedProfileTableNameSpecified);
                        string speedProfileData = XMLHelper.LoadStringAttribute(xmlDataElement, XmlLabels.SoundSpeedProfileData, out speedProfileDataSpecified);

                        // An entry lacking either attribute gets the missing-properties error in
                        // the else branch below and writes nothing.
                        if (speedProfileTableNameSpecified && speedProfileDataSpecified)
                        {
                            // If the settings cannot be opened, nothing is written and no error is
                            // reported; the entry's element stays empty and is not appended.
                            ApplicationSerializer settings = ApplicationSerializer.Open(false);
                            if (settings != null)
                            {
                                string fullPath = settings.GetSettingsData("Paths", "SoundSpeedProfiles");

                                string path;
                                // A setting that contains a drive separator such as "C:\" or a UNC
                                // prefix "\\" is used as an absolute folder. Any other value is
                                // appended as text to the public folder path.
                                if ((fullPath.Contains(":\\") || fullPath.Contains("\\\\")))
                                {
                                    path = fullPath;
                                }
                                else
                                {
                                    // This is plain string concatenation, so the setting must
                                    // supply its own leading separator to form a valid subfolder
                                    // path.
                                    path = FolderHelper.GetPublicFolderPath();
                                    path += fullPath;
                                }
                                // Creates the whole folder chain when it is missing, so the first
                                // profile save works on a fresh install.
                                if (Directory.Exists(path) == false)
                                {
                                    Directory.CreateDirectory(path);
                                }

                                // The client's name is used verbatim as part of the path; the
                                // prefix check below decides whether the resolved result is kept.
                                string profileFilePath = path + "\\" + speedProfileTableName + ".pro";
                                // Normalises the folder and forces exactly one trailing separator.
                                // Example: "C:\Data\Profiles\" becomes "C:\Data\Profiles\", and a
                                // sibling such as "C:\Data\Profiles2\x.pro" then fails the prefix
                                // test below.
                                string baseFolderFullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                                string profileFileFullPath = Path.GetFullPath(profileFilePath);

                                // The file is written only if its resolved path stays inside the
                                // profiles folder. Example: with the folder "C:\Data\Profiles" and
                                // the name "..\other", the file resolves to "C:\Data\other.pro",
                                // which does not start with "C:\Data\Profiles\", so the error in
                                // the else branch is returned instead.
                                if (profileFileFullPath.StartsWith(baseFolderFullPath, StringComparison.OrdinalIgnoreCase))
                                {
                                    // StreamWriter with a path overwrites any existing file of the
                                    // same name; the using block closes it before the reply is
                                    // written.
                                    using (StreamWriter sw = new StreamWriter(profileFileFullPath))
                                    {
                                        // Example: the data "1500,0;1498,10;;" gives two lines,
                                        // "1500,0" and "1498,10". The empty pieces from the
                                        // doubled and trailing semicolons are dropped.
                                        foreach (string sspr in speedProfileData.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                                        {
                                            sw.WriteLine(sspr);
                                        }
                                    }

                                    // The reply reports the name with the ".pro" extension added
                                    // and the folder as resolved above from the setting, not the
                                    // normalised full path.
                                    XMLHelper.SaveAttribute(ref returnDoc, ref e, XmlLabels.FileName, speedProfileTableName + ".pro");
                                    XMLHelper.SaveAttribute(ref returnDoc, ref e, XmlLabels.Location, path);
                                }
                                else
                                {
                                    // Reported when the resolved file path falls outside the
                                    // profiles folder; in that case no file is written.
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, "Command property " + XmlLabels.FileName + " is incorrectly specified.");
                                }
                            }

                            // Appends the entry's element only once it holds data.
                            if (e.ChildNodes.Count > 0 || e.Attributes.Count > 0)
                            {
                                environmentalElement.AppendChild(e);
                            }
                        }
                        else
                        {
                            // Raised once for each entry that lacks either required attribute.
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, "Command properties " + XmlLabels.FileName + " or " + XmlLabels.SoundSpeedProfileData + " are missing or incorrectly specified.");
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }
        }

        /// <summary>
        /// For each child whose type names a beacon UID, enforces the beacon count limit and the
        /// supported device type, then delegates to ProcessJobObjectCommand. Children of any other
        /// type are skipped without a reply.
        /// </summary>
        private void ProcessJobObjectsCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement job, XmlElement returnErrors)
        {
            try
            {
                // The Objects reply element is added before any object is processed, so it exists
                // even when every object fails.
                XmlElement d = returnDoc.CreateElement(XmlLabels.Objects);
                job.AppendChild(d);

                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement xmlDataElement in sectionOfInterest.ChildNodes)
                    {
                        // Each object has its own try block, so an exception while adding one
                        // beacon is logged and the loop continues with the next.
                        try
                        {
                            // The Type attribute defaults to "Unknown" when absent, and that value
                            // only matters through whatever type the UID factory maps it to.
                            Type uidType = BaseUID.GenerateTypeFromUserFriendlyName(XMLHelper.LoadAttribute(xmlDataElement, XmlLabels.Type, "Unknown", false));
                            // Exact type comparison: only objects whose friendly type resolves to
                            // BeaconDeviceUID itself are handled.
                            if (uidType == (typeof(BeaconDeviceUID)))
                            {
                                //Don't allow more than the max number of beacons to be added

                                if (!m_DeviceManagerCore.CheckMaxNbOfBeacons(false))
                                {

                                    //Determine the type of object being added, no point in adding the object for statistics purposes if it is not permitted
                                    string sRequiredDeviceTypeName = string.Empty;
                                    // The DeviceType search stops at the first Properties child.
                                    // If there is none, the flag stays false and the not-permitted
                                    // error below is raised with an empty type name.
                                    bool bDeviceTypeSpecified = false;
                                    bool bStatisticsFlag = false;
                                    // Only the first Properties child is consulted here, matching
                                    // the one ProcessJobObjectCommand will later use.
                                    foreach (XmlElement xmlDataElement2 in xmlDataElement.ChildNodes)
                                    {
                                        if (xmlDataElement2.Name == XmlLabels.Properties)
                                        {
                                            sRequiredDeviceTypeName = XMLHelper.LoadStringAttribute(xmlDataElement2, XmlLabels.DeviceType, out bDeviceTypeSpecified);
                                            bStatisticsFlag = m_DeviceManagerCore.IsBeaconSupported(sRequiredDeviceTypeName);
                                            break;
                                        }
                                    }

                                    // A supported type moves on to creation. A false result logs
                                    // the failure, but the detailed errors were already added
                                    // deeper in the call chain.
                                    if (bStatisticsFlag)
                                    {
                                        if (!ProcessJobObjectCommand(xmlDataElement, returnDoc, d, returnErrors))
                                        {
                                            RemoteControl.LogUserTransaction("ADD OBJECT " + XmlLabels.SyntaxError + returnErrors.InnerXml);
                                        }
                                    }
                                    else
                                    {
                                        // Also covers a DeviceType attribute that is absent, since
                                        // IsBeaconSupported is then asked about an empty name.
                                        string description = sRequiredDeviceTypeName + " beacons are either obsolete or not permitted by your Security Key.";
                                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.OperationError, description);
                                        RemoteControl.LogUserTransaction("ADD OBJECT " + XmlLabels.OperationError + description);
                                    }
                                }
                                else
                                {
                                    // Reached when CheckMaxNbOfBeacons reports the limit; the
                                    // message quotes the product maximum so the client knows the
                                    // cap.
                                    string description = "Beacon could not be added. The application is limited to a maximum of " + ProductSettings.MaximumNumberOfBeaconsSupported().ToString() + " beacons.";
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.OperationError, description);
                                    RemoteControl.LogUserTransaction("ADD OBJECT " + XmlLabels.OperationError + description);
                                }
                            }
                        }
                        catch (Exception Ex)
                        {
                            WindowsEvent.Log(Ex);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }
        }

        /// <summary>
        /// Creates an Object reply element and passes the first Properties child to
        /// ProcessPropertiesCommand. Returns false when there is no such child or an exception
        /// occurs.
        /// </summary>
        private bool ProcessJobObjectCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objects, XmlElement returnErrors)
        {
            bool bSuccess = false;

            try
            {
                // Appended up front, so a failed add still leaves an empty Object element in the
                // reply.
                XmlElement d = returnDoc.CreateElement(XmlLabels.Object);
                objects.AppendChild(d);

                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement xmlDataElement in sectionOfInterest.ChildNodes)
                    {
                        if (xmlDataElement.Name == XmlLabels.Properties)
                        {
                            // Only the first Properties child is used; the break skips any others.
                            bSuccess = ProcessPropertiesCommand(xmlDataElement, returnDoc, d, returnErrors);
                            break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }

            // Stays false unless ProcessPropertiesCommand ran and reported success.
            return bSuccess;
        }

        /// <summary>
        /// Looks up the concrete beacon class registered under a display name. The match is exact
        /// and case-sensitive, the first match wins, and null is returned when nothing matches or
        /// when listing fails.
        /// </summary>
        private Type GetBeaconSubTypeFromName(string sRequiredDeviceSubTypeName)
        {
            Type requiredAdvancedDeviceSubType = null;
            try
            {
                // Only device types registered for beacon UIDs are searched.
                foreach (DeviceTypeInformation deviceInformation in m_DeviceManagerCore.GetAvailableDeviceForType(typeof(BeaconDeviceUID)))
                {
                    if (deviceInformation.Name == sRequiredDeviceSubTypeName)
                    {
                        requiredAdvancedDeviceSubType = deviceInformation.Type;
                        break;
                    }
                }
            }
            catch { }

            return requiredAdvancedDeviceSubType;
        }

        //Returns -1 for invalid channel, useful for producing error messages
        private ChannelEnumerate GetChannelEnumerateFromString(string sChannelEnumerate)
        {
            // A value of -1 is the "not found" sentinel that callers compare against when they
            // resolve the interrogate and reply channels. It is also returned when the lookup
            // throws.
            ChannelEnumerate channelEnumerate = (ChannelEnumerate)(-1);
            try
            {
                // Matches the text against the enum's description attributes, not its member
                // names, so clients must send the description text.
                Enum returnEnum = EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), sChannelEnumerate);
                if (returnEnum != null)
                {
                    channelEnumerate = (ChannelEnumerate)returnEnum;
                }

            }
            catch { }

            return channelEnumerate;
        }

        /// <summary>
        /// Returns the first address entry in the property set's available list whose numeric value
        /// equals the number, or null when none matches.
        /// </summary>
        private Beacon_Address GetBeaconAddressStructureFromNumber(BeaconProperties currentBeaconProperties, int nAddressNumber)
        {
            Beacon_Address beaconAddressStructure = null;
            foreach (Beacon_Address addressStructure in currentBeaconProperties.AvailableAddresses)
            {
                if (addressStructure.Value == nAddressNumber)
                {
                    beaconAddressStructure = addressStructure;
                    break;
                }
            }
            return beaconAddressStructure;
        }

        /// <summary>
        /// Linear scan over all existing beacons. It returns true when no current beacon uses the
        /// number, including when there are no beacons at all.
        /// </summary>
        private bool IsAddressAvailable(int nAddress)
        {
            bool bResult = true;
            // Every beacon registered with the device manager counts, whatever its type, so the
            // same number cannot be reused across beacon kinds.
            foreach (IBeacon beacon in m_DeviceManagerCore.GetDeviceListByType<IBeacon>())
            {
                if (beacon.Address.Value == nAddress)
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Accepts a five-character number whose second and third digits form a value from 0 to 15
        /// and whose last two digits form a value from 1 to 95. Example: "10325" gives 03, which is
        /// at most 15, and 25, which is between 1 and 95, so it is valid; "11625" fails on 16 and
        /// "10300" fails on 00.
        /// </summary>
        private bool IsNodalAddressValid(string address)
        {
            //Must be 5 chars, e.g. 10325
            bool bResult = false;
            // A length check alone lets "1032" and "103250" fail before any parsing.
            if (address.Length == 5)
            {
                ushort usValue = 0;
                // The whole string must fit an unsigned 16-bit value, so five-digit values above
                // 65535 are rejected here.
                if (ushort.TryParse(address, out usValue) == true)
                {
                    // Characters at index 1 and 2, e.g. "03" in "10325". Because the whole string
                    // already parsed above, this substring is also numeric.
                    if (ushort.Parse(address.Substring(1, 2)) <= 15)
                    {
                        // The last two decimal digits, e.g. 10325 % 100 = 25.
                        int nRemaining = usValue % 100;
                        if (nRemaining > 0 && nRemaining <= 95)
                        {
                            bResult = true;
                        }
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Validates and creates one beacon from a Properties element and then fills the reply. It
        /// resolves the device type, derives the address, signal type, band and channels, calls
        /// CreateBeacon, waits for the new beacon's properties and reports the device's actual
        /// settings. On failure after creation it deletes the partly created beacon. It returns
        /// true only when creation and configuration both succeeded.
        /// </summary>
        private bool ProcessPropertiesCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objct, XmlElement returnErrors)
        {
            bool bSuccess = false;

            string sName = string.Empty;

            bool bDeviceType = false;
            bool bTAT = false;
            bool bBeaconAddress = false;
            bool bBeaconInterrogate = false;
            bool bBeaconReply = false;
            bool bSensorDepthEnabled = false;
            bool bManualDepthSpecified = false;
            bool bTelegramIndexSpecified = false; //was applicable to 4G beacons
            // Stays -1 when the address is absent or not numeric; that value then appears in error
            // text.
            int nSpecifiedAddress = -1;
            int nRCClientIndex = -1;
            string sDeviceType = string.Empty;
            double dTAT = -1;
            string sBeaconAddress = string.Empty;
            string sBeaconInterrogate = string.Empty;
            string sBeaconReply = string.Empty;
            Type requiredDeviceSubType = null;
            // Initial operating range stored in the setup record; the comment where it is stored
            // notes it is replaced after the object exists.
            double dOperatingRange = 7000;
            bool bAtLeastOneError = false;

            string sBeaconErrors = "";

            // With no DeviceType the sub-type stays null, and the later "DeviceType not specified"
            // branch reports the missing attribute.
            sDeviceType = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.DeviceType, out bDeviceType);
            if (bDeviceType)
            {
                requiredDeviceSubType = GetBeaconSubTypeFromName(sDeviceType);
            }

            // Runs the engine-based checks on address, channels and TAT before anything is
            // created; each failing check has already added its own error.
            bool beaconParamsOkay = CheckBeaconParameters(sectionOfInterest, returnDoc, returnErrors);

            //We don't need telegram checks for SST 6G, and there will be an exception in the backend, which will result in an unsuccessfull beacon add
            if (beaconParamsOkay == false && requiredDeviceSubType != typeof(SST6))
            {
                // For every type except SST6 a failed parameter check stops the add here, before
                // the try block and before any beacon exists.
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, sBeaconErrors);
                return false;
            }

            try
            {
                // Filled only on success and appended to the Object element after the add.
                XmlElement properties = returnDoc.CreateElement(XmlLabels.Properties);
                bool bIsAddressAvailable = false;
                m_CreatedBeaconUID = null;
                //Always expected to add a beacon device

                if (bDeviceType)
                {
                    // TAT is read as a number; its "specified" flag decides later whether -1 is
                    // passed instead.
                    dTAT = XMLHelper.LoadDoubleAttribute(sectionOfInterest, XmlLabels.TAT, out bTAT);
                    sBeaconAddress = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.BeaconAddress, out bBeaconAddress);

                    // Address normalisation for every type except SST, OBC and LRT, whose
                    // addresses are left exactly as sent.
                    if (requiredDeviceSubType != typeof(SST) && requiredDeviceSubType != typeof(OBC) && requiredDeviceSubType != typeof(LRT))
                    {
                        // Non-SST6 addresses are left-padded to four characters, e.g. "25" becomes
                        // "0025". The parsed address number is still 25, but the padded text is
                        // used in the "IRS" label and the log. For SST6 the address flag becomes
                        // the nodal-format result, so a badly formed nodal address falls through
                        // to the address error below.
                        if (requiredDeviceSubType != typeof(SST6))
                            sBeaconAddress = FormatToLength4WithLeadingZeros(sBeaconAddress);
                        else
                            bBeaconAddress = IsNodalAddressValid(sBeaconAddress);
                    }

                    // Both channel strings are optional; their presence flags decide which
                    // combination is accepted below.
                    sBeaconInterrogate = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.BeaconInterrogate, out bBeaconInterrogate);
                    sBeaconReply = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.BeaconReply, out bBeaconReply);

                    bool bNamePrefixSpecified = false;
                    // The prefix is copied into the setup record only when the attribute was
                    // present.
                    string sBeaconNamePrefix = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.BeaconNamePrefix, out bNamePrefixSpecified);

                    bool bChannelEnumerateInterrogateValid = false;
                    bool bChannelEnumerateReplyValid = false;

                    // SST6 channels and TAT are derived from the address below, so their
                    // flags are forced on regardless of the request.
                    if (requiredDeviceSubType == typeof(SST6))
                    {
                        bBeaconInterrogate = true;
                        bBeaconReply = true;
                        bTAT = true;
                    }

                    // Setup record consumed by CreateBeacons; a beacon added this way is never
                    // attached to a vehicle.
                    DM_BeaconSetupInformation beaconSetupInfo = new DM_BeaconSetupInformation();

                    beaconSetupInfo.BeaconType = requiredDeviceSubType;
                    beaconSetupInfo.BeaconTypeName = sDeviceType;
                    beaconSetupInfo.IsAttachedToVehicle = false;
                    beaconSetupInfo.OperatingRange = dOperatingRange; //Needs to be overridden after object created

                    // The first transceiver in the list supplies the UID; with no transceivers the
                    // setup record carries null.
                    List<ITransceiver> transceivers = m_DeviceManagerCore.GetDeviceListByType<ITransceiver>();
                    beaconSetupInfo.TransceiverUID = transceivers.Count > 0 ? transceivers[0].GetTransceiverUID() : null;

                    DM_BeaconAddressInfo ainfo = null;

                    if (bNamePrefixSpecified)
                    {
                        beaconSetupInfo.BeaconNamePrefix = sBeaconNamePrefix;
                    }

                    // Derives SST6 channels from the nodal address. Example: "10325" gives 10325 %
                    // 10000 = 325, so interrogate is "UIS 0325", and 325 % 100 = 25, so reply is
                    // "GRS 25". TAT is fixed at 320.
                    if (requiredDeviceSubType == typeof(SST6))
                    {
                        // int.Parse is reached only for SST6, whose address has already been
                        // checked as five digits by IsNodalAddressValid.
                        int nUIS = int.Parse(sBeaconAddress) % 10000;
                        int nGRS = nUIS % 100;
                        sBeaconInterrogate = String.Format("UIS {0:0000}", nUIS);
                        sBeaconReply = String.Format("GRS {0:00}", nGRS);
                        dTAT = 320; //GeoSAT compatibility mode
                    }

                    // Any non-numeric text fails TryParse and, like an absent or invalid nodal
                    // address, goes to the address error below.
                    if (bBeaconAddress && Int32.TryParse(sBeaconAddress, out nSpecifiedAddress))
                    {
                        // The availability result is kept outside this block because the failure
                        // path after the add uses it to decide whether to delete a created beacon.
                        bIsAddressAvailable = IsAddressAvailable(nSpecifiedAddress);
                        bool bAddressValid = DM_BeaconSetupInformation.IsAddressValid(requiredDeviceSubType, nSpecifiedAddress);
                        // A beacon proceeds when its address is both free and valid for the type.
                        // Types the engine classes as SST or OBC proceed even when the address is
                        // taken or invalid.
                        if ((bIsAddressAvailable && bAddressValid) || (m_DeviceManagerCore.GetAcousticConfigurationEngine().IsSSTBeacon(requiredDeviceSubType)) || (m_DeviceManagerCore.GetAcousticConfigurationEngine().IsOBCBeacon(requiredDeviceSubType)))
                        {
                            // Starting signal type and band; each branch below overrides one or
                            // both according to the beacon kind.
                            SignalType addBeaconSignalType = SignalType.None;
                            Frequency_Band addBeaconFrequencyBand = Frequency_Band.MF;

                            // 6G beacons: RT_6_6000 gets fixed values, and any other 6G type takes
                            // its band from a transceiver and its signal type from the address.
                            if (m_DeviceManagerCore.GetAcousticConfigurationEngine().Is6GBeacon(requiredDeviceSubType) == true)
                            {
                                if (requiredDeviceSubType == typeof(RT_6_6000))
                                {
                                    addBeaconSignalType = SignalType.Wideband2;
                                    addBeaconFrequencyBand = Frequency_Band.LMF;
                                }
                                else
                                {
                                    // Picks the first device whose UID type is exactly
                                    // TransceiverDeviceUID; devices with derived UID types are
                                    // skipped.
                                    ITransceiver tr = null;
                                    foreach (IDevice device in m_DeviceManagerCore.GetDevicesByType(typeof(TransceiverDeviceUID)))
                                    {
                                        if (device.UID.GetType().Equals(typeof(TransceiverDeviceUID)))
                                        {
                                            tr = device as ITransceiver;
                                            break;
                                        }
                                    }

                                    // With no matching transceiver the band stays at its starting
                                    // value, MF.
                                    if (tr != null)
                                        addBeaconFrequencyBand = tr.TransceiverBand;

                                    // Signal type depends on both the sub-type and the numeric
                                    // address, so the same address can map differently on
                                    // different 6G models.
                                    addBeaconSignalType = DM_BeaconSetupInformation.GetSignalTypeFromAddress(requiredDeviceSubType, nSpecifiedAddress);
                                }
                            }//4G and SST Beacon
                            else if (requiredDeviceSubType == typeof(SST))
                            {
                                // SST keeps the starting band and changes only the signal type.
                                addBeaconSignalType = SignalType.SST;
                            }//OBC and LRT Beacon OEM integrator PoC
                            else if (requiredDeviceSubType == typeof(OBC) || requiredDeviceSubType == typeof(LRT))
                            {
                                // OBC and LRT share one signal type and one band.
                                addBeaconSignalType = SignalType.VLCT;
                                addBeaconFrequencyBand = Frequency_Band.HF;
                            }//SST 6G
                            else if (requiredDeviceSubType == typeof(SST6))
                            {
                                // SST6 keeps the starting band and changes only the signal type.
                                addBeaconSignalType = SignalType.Nodal;
                            }

                            // Each family gets its own address label prefix: "URS" with the
                            // four-digit remainder for SST6, "SST Int", "Int", or "IRS" for all
                            // others. The band is then set again on the address info.
                            if (requiredDeviceSubType == typeof(SST6))
                            {
                                // Example: "10325" gives "0325", so the label is "URS 0325",
                                // matching the "UIS 0325" interrogate string derived above.
                                String sUISNum = String.Format("{0:0000}", (UInt16.Parse(sBeaconAddress) % 10000));
                                ainfo = new DM_BeaconAddressInfo("URS " + sUISNum, addBeaconSignalType, addBeaconFrequencyBand, "", "", DM_BeaconStatus.Unused, CompattDataReplyType.HighDataRate);
                                ainfo.FrequencyBand = addBeaconFrequencyBand;
                            }
                            else if (requiredDeviceSubType == typeof(SST))
                            {
                                ainfo = new DM_BeaconAddressInfo("SST Int " + sBeaconAddress, addBeaconSignalType, addBeaconFrequencyBand, "", "", DM_BeaconStatus.Unused, CompattDataReplyType.HighDataRate);
                                ainfo.FrequencyBand = addBeaconFrequencyBand;
                            }
                            else if (requiredDeviceSubType == typeof(OBC) || requiredDeviceSubType == typeof(LRT))
                            {
                                ainfo = new DM_BeaconAddressInfo("Int " + sBeaconAddress, addBeaconSignalType, addBeaconFrequencyBand, "", "", DM_BeaconStatus.Unused, CompattDataReplyType.HighDataRate);
                                ainfo.FrequencyBand = addBeaconFrequencyBand;
                            }
                            else
                            {
                                ainfo = new DM_BeaconAddressInfo("IRS " + sBeaconAddress, addBeaconSignalType, addBeaconFrequencyBand, "", "", DM_BeaconStatus.Unused, CompattDataReplyType.HighDataRate);
                                ainfo.FrequencyBand = addBeaconFrequencyBand;
                            }

                            // A fresh UID is created here, so the beacon's identity is known
                            // before CreateBeacons runs; later steps locate the new device through
                            // it.
                            ainfo.UID = new BeaconDeviceUID();

                            m_CreatedBeaconUID = ainfo.UID; //Keep track of the newly added object so we can wait for it to become available later (assume the worst, no-one will be very silly with multithreaded add commands)

                            // SST, OBC and LRT carry their channel strings on the address info
                            // itself, in addition to the IChannel objects built below.
                            if (m_DeviceManagerCore.GetAcousticConfigurationEngine().IsSSTBeacon(requiredDeviceSubType) == true || m_DeviceManagerCore.GetAcousticConfigurationEngine().IsOBCBeacon(requiredDeviceSubType) == true || m_DeviceManagerCore.GetAcousticConfigurationEngine().IsLRTBeacon(requiredDeviceSubType) == true)
                            {
                                ainfo.InterrogateChannel = sBeaconInterrogate;
                                ainfo.ReplyChannel = sBeaconReply;
                            } //If they're not specified, the frequency chart class will provide default channels for us as required

                            // Sets the operating scenario. A given interrogate channel selects CIS
                            // or CatchAll, depending on the type and on whether a 6G channel
                            // string contains "CIS". No interrogate channel means CIS.
                            if (bBeaconInterrogate == true)
                            {
                                // For 6G the scenario follows the channel text: any interrogate
                                // string containing "CIS" selects CIS, otherwise CatchAll.
                                if (m_DeviceManagerCore.GetAcousticConfigurationEngine().Is6GBeacon(requiredDeviceSubType) == true)
                                {
                                    if (sBeaconInterrogate.Contains("CIS"))//Configurable Interrogate Signal
                                        beaconSetupInfo.OperatingScenario = DM_BeaconScenario.CIS;
                                    else
                                        beaconSetupInfo.OperatingScenario = DM_BeaconScenario.CatchAll;
                                } //Specified interrogation 6G channels and address
                                else if (requiredDeviceSubType == typeof(SST6))
                                {
                                    // SST6 always gets CatchAll, because its interrogate flag is
                                    // forced on above.
                                    beaconSetupInfo.OperatingScenario = DM_BeaconScenario.CatchAll;
                                }
                                else
                                {
                                    beaconSetupInfo.OperatingScenario = DM_BeaconScenario.CIS; //Specified interrogation SST and 5G channels and address
                                }
                            }
                            else
                            {
                                beaconSetupInfo.OperatingScenario = DM_BeaconScenario.CIS; //Selected Beacons, ie. no interrogation or reply channels specified
                            }

                            // Both stay null when not specified, and that is how they are passed
                            // to CreateBeacons.
                            IChannel interrogateChannel = null;
                            IChannel replyChannel = null;

                            if (bBeaconInterrogate == true)
                            {
                                // Converts the interrogate text through its enum description; an
                                // unknown text leaves the interrogate flag invalid and leads to
                                // the interrogate channel error below.
                                ChannelEnumerate ct = GetChannelEnumerateFromString(sBeaconInterrogate);

                                if (ct != (ChannelEnumerate)(-1))
                                {
                                    // RT_6_6000 resolves its interrogate channel in band HA, even
                                    // though its beacon band was set above.
                                    Frequency_Band useBand = addBeaconFrequencyBand;
                                    if (requiredDeviceSubType == typeof(RT_6_6000))
                                    {
                                        useBand = Frequency_Band.HA;
                                    }
                                    interrogateChannel = FrequencyChart.GetChannelFromEnum(ct, useBand);
                                    bChannelEnumerateInterrogateValid = true;
                                }
                            }

                            // Reply channels are resolved only once an interrogate channel is
                            // valid, so a reply given without an interrogate channel is never
                            // resolved.
                            if (bChannelEnumerateInterrogateValid)
                            {
                                // For 6G and SST6 the reply channel is computed from the
                                // interrogate channel and the numeric address; any reply text sent
                                // is ignored and the reply flag counts as valid.
                                if ((m_DeviceManagerCore.GetAcousticConfigurationEngine().Is6GBeacon(requiredDeviceSubType) == true) || (requiredDeviceSubType == typeof(SST6)))
                                {
                                    replyChannel = FrequencyChart.GetReplyChannelFromInterrogate(interrogateChannel, nSpecifiedAddress);
                                    bChannelEnumerateReplyValid = true;
                                }
                                else if ((m_DeviceManagerCore.GetAcousticConfigurationEngine().Is5GBeacon(requiredDeviceSubType) == true) || (m_DeviceManagerCore.GetAcousticConfigurationEngine().IsSSTBeacon(requiredDeviceSubType) == true) || (m_DeviceManagerCore.GetAcousticConfigurationEngine().IsOBCBeacon(requiredDeviceSubType) == true) || (m_DeviceManagerCore.GetAcousticConfigurationEngine().IsLRTBeacon(requiredDeviceSubType) == true))
                                {
                                    // For 5G, SST, OBC and LRT the reply channel comes from the
                                    // client's text and is looked up in the beacon's band.
                                    if (bBeaconReply)
                                    {
                                        ChannelEnumerate cr = GetChannelEnumerateFromString(sBeaconReply);
                                        if (cr != (ChannelEnumerate)(-1))
                                        {
                                            replyChannel = FrequencyChart.GetChannelFromEnum(cr, addBeaconFrequencyBand);
                                            bChannelEnumerateReplyValid = true;
                                        }
                                    }
                                }
                            }

                            if (!bTAT)
                                dTAT = -1;//Create() expects a negative value to denote not specified

                            // Accepted combinations: no channels at all; a valid interrogate
                            // channel with no reply; or valid interrogate and reply channels. A
                            // reply without an interrogate channel, or any invalid channel, goes
                            // to the channel errors below.
                            if ((bBeaconInterrogate == false && bBeaconReply == false) || (bBeaconInterrogate == true && bChannelEnumerateInterrogateValid == true && bBeaconReply == false) || (bBeaconInterrogate == true && bChannelEnumerateInterrogateValid == true && bBeaconReply == true && bChannelEnumerateReplyValid == true))
                            {
                                // CreateBeacon creates and configures the beacon, filling the ref
                                // flags and returning the frame's name for use in the reply and
                                // logs.
                                sName = CreateBeacon(sectionOfInterest, ref returnDoc, returnErrors, beaconSetupInfo, ainfo, interrogateChannel, replyChannel, dTAT, sName, ref bSuccess, ref bSensorDepthEnabled, ref bManualDepthSpecified, ref properties, ref nRCClientIndex, ref bTelegramIndexSpecified, ref bAtLeastOneError);
                                // The address is published for DevicePropertyChangedHandler, which
                                // sets the event when a beacon update carries this address.
                                m_nBeaconCreatedAddress = nSpecifiedAddress;

                                // Waits at most 5000 ms; the result is not checked, so a timeout
                                // still lets the reply be built from whatever properties exist.
                                m_BeaconPropertiesAvailableEvent.WaitOne(5000);

                                // Reset and the -1 sentinel together mean no later property update
                                // can signal for this address.
                                m_BeaconPropertiesAvailableEvent.Reset();
                                m_nBeaconCreatedAddress = -1;
                            }
                            else
                            {
                                // Each invalid channel adds its own error, followed by one summary
                                // log entry.
                                bSuccess = false;
                                if (bBeaconInterrogate == true && bChannelEnumerateInterrogateValid == false)
                                {
                                    string description = " Interrogate Channel was incorrectly specified for beacon: Address=" + nSpecifiedAddress.ToString();
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                                    RemoteControl.LogUserTransaction("ADD " + XmlLabels.SyntaxError + description);
                                }

                                if (bBeaconReply == true && bChannelEnumerateReplyValid == false)
                                {
                                    string description = " Reply Channel was incorrectly specified for beacon: Address=" + nSpecifiedAddress.ToString();
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                                    RemoteControl.LogUserTransaction("ADD " + XmlLabels.SyntaxError + description);
                                }

                                RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + "Invalid Interrogate/Reply Channels");
                            }
                        }
                        else
                        {
                            // Reached when the address is taken or invalid for a type not exempted
                            // as SST or OBC; both conditions may be reported together.
                            bSuccess = false;
                            if (!bIsAddressAvailable)
                            {
                                string description = " Beacon Address " + nSpecifiedAddress.ToString() + " already in use";
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                                RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + description);
                            }

                            // bAddressValid is declared inside the enclosing if block, so both
                            // checks here see the values computed for this beacon.
                            if (bAddressValid == false)
                            {
                                string description = " Beacon Address " + nSpecifiedAddress.ToString() + " is invalid";
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                                RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + description);
                            }
                        }
                    }
                    else
                    {
                        // Covers a missing or non-numeric address, and for SST6 a nodal address
                        // that failed IsNodalAddressValid; the message below is chosen to match.
                        bSuccess = false;
                        string description = (requiredDeviceSubType == typeof(SST6)) ? " Invalid Nodal Address Format (Format should be 1XXYY with XX range 00-15 and YY range 01-95)" : " Beacon Address not specified for Add command";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                        RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + description);
                    }
                }
                else
                {
                    // A Properties element without DeviceType never reaches creation.
                    bSuccess = false;
                    string description = " DeviceType not specified when adding device.";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                    RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + description);
                }

                // The reply is built from the device's own properties copy after creation, so it
                // reports the actual channels, TAT, power and gain rather than echoing the
                // request.
                if (bSuccess && m_CreatedBeaconUID != null)
                {
                    IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(m_CreatedBeaconUID);
                    IDeviceReferenceFrame deviceReferenceFrame = rf as IDeviceReferenceFrame;

                    // Copying the properties gives a snapshot; later device changes do not alter
                    // the values written below.
                    BeaconProperties deviceProperties = m_DeviceManagerCore.GetDevice(m_CreatedBeaconUID as DeviceUID).GetPropertiesCopy() as BeaconProperties;
                    RCHelpers.SaveUIDToXMLUsingShortForm(ref returnDoc, ref objct, rf.GetUID());
                    XMLHelper.SaveAttribute(ref returnDoc, ref objct, XmlLabels.Name, sName);

                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.DeviceType, sDeviceType);
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BeaconAddress, nSpecifiedAddress);
                    // Channel enums are written back as their description text, the same form the
                    // client sends.
                    string actualInterrogateChannel = EnumSupport.GetDescriptionAttributeFromEnumValue(deviceProperties.InterrogateChannel.ChannelEnum);
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BeaconInterrogate, actualInterrogateChannel);
                    string actualReplyChannel = EnumSupport.GetDescriptionAttributeFromEnumValue(deviceProperties.ReplyChannel.ChannelEnum);
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BeaconReply, actualReplyChannel);
                    // Reports the TAT the device holds, e.g. 320 for SST6 even when the client
                    // sent another value.
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TAT, deviceProperties.TurnAroundTime);

                    string sLogMessage = "ADD OBJECT " + sName + " " + requiredDeviceSubType.ToString() + " " + sBeaconAddress + " ";

                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BeaconNamePrefix, deviceReferenceFrame.GetBeaconPrefix());
                    XMLHelper.SaveEnumAttribute(ref returnDoc, ref properties, XmlLabels.TelemetryTracking, deviceProperties.SmsTrackingEnabled);
                    XMLHelper.SaveEnumAttribute(ref returnDoc, ref properties, XmlLabels.State, rf.GetState());
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.UpdateRate, rf.GetUpdateRateSeconds());

                    //Converting back to boolean so that if R.C. requests PPD, then also returns PPD, not PPDepth
                    bool isPPD = (deviceProperties.DataReplyType == CompattDataReplyType.EnablePulsePositionDepth);
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.PPD, isPPD);

                    //New Data Reply type returns exact format (Added for Job Mgmt GUI)
                    String dataReplyType = XmlLabels.DataReplyTypeToString(deviceProperties.DataReplyType);
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.DataReplyType, dataReplyType);

                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TransceiverPower, deviceProperties.TransceiverRangingPower.ToString());
                    // A stored gain of -1 is reported as "Auto", matching how an unparsable gain
                    // is mapped in CreateBeacon.
                    String transceiverGainStr = (deviceProperties.TransceiverGain == -1) ? "Auto" : deviceProperties.TransceiverGain.ToString();
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TransceiverGain, transceiverGainStr);

                    // The enabled flag is always reported, but the depth value is added only when
                    // the client supplied one.
                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.ManualDepthEnabled, rf.IsManualDepthEnabled());
                    if (bManualDepthSpecified)
                        XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.ManualDepth, rf.GetManualDepth());

                    //Only save telegram index is it was specified and the resulting value is valid (i.e. a telegram index has been specified). Also don't want to save it if it's >0 and unable to set as this will be misleading to R.C.

                    if (bTelegramIndexSpecified && nRCClientIndex >= 0 && !bAtLeastOneError)
                        XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TelegramIndex, nRCClientIndex);

                    RemoteControl.LogUserTransaction(sLogMessage);

                    // The properties element is attached only when it holds something, so an empty
                    // element never appears in the reply.
                    if (properties.ChildNodes.Count > 0 || properties.Attributes.Count > 0)
                    {
                        objct.AppendChild(properties);
                    }
                }
                else if (bIsAddressAvailable)
                {
                    // Runs when the add failed and the address was free, so creation may have left
                    // a beacon; m_CreatedBeaconUID identifies it for recursive deletion.
                    DeleteHalfBakedBeacon(m_CreatedBeaconUID); // Beacon added to collection during command but couldn't be fully set - delete it and notify why!
                }
            }
            catch (Exception Ex)
            {
                // Any exception during the add is logged and any beacon already created for this
                // command is deleted, then reported with the exception message.
                WindowsEvent.Log(Ex);

                DeleteHalfBakedBeacon(m_CreatedBeaconUID); // Beacon added to collection during command but couldn't be fully set - delete it and notify why!

                bSuccess = false;
                string description = " Exception occurred when adding beacon:\r\n" + Ex.Message;
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + description);
            }

            return bSuccess;
        }

        /// <summary>
        /// Receives batches of event arguments. For each device property update on a beacon UID it
        /// reads a copy of that beacon's properties and sets the wait event when the address equals
        /// the one being added.
        /// </summary>
        private void DevicePropertyChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Arguments of other types in the batch are skipped by the safe cast.
                foreach (EventArgs ea in eaList)
                {
                    DevicePropertyUpdateEventArgs eDevicePropertyUpdate = ea as DevicePropertyUpdateEventArgs;
                    if (eDevicePropertyUpdate != null)
                    {
                        // Only beacon UIDs are looked up, so updates from transceivers and reports
                        // never touch the event.
                        if (eDevicePropertyUpdate.UpdatedDeviceUID is BeaconDeviceUID)
                        {
                            // Reads the address from the device's current copy, not from the event
                            // arguments.
                            BeaconProperties newBeaconProperties = m_DeviceManagerCore.GetDevice(eDevicePropertyUpdate.UpdatedDeviceUID).GetPropertiesCopy() as BeaconProperties;

                            if (newBeaconProperties != null)
                            {
                                // Outside an add the stored address is -1; the event is set only
                                // when a beacon's address equals that value.
                                if (newBeaconProperties.Address.Value == m_nBeaconCreatedAddress)
                                {
                                    m_BeaconPropertiesAvailableEvent.Set();
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }
        }

        /// <summary>
        /// Fills the setup record with the reply type and the single address, resolves power and
        /// gain, and asks the reference frame manager to create the beacon. It then waits up to 60
        /// s for the device's blocking transaction before configuring it, and deletes it on
        /// timeout.
        /// </summary>
        private string CreateBeacon(XmlElement sectionOfInterest, ref XmlDocument returnDoc, XmlElement returnErrors, DM_BeaconSetupInformation beaconSetupInfo, DM_BeaconAddressInfo addressInfo, IChannel iInterrogateChannel, IChannel iReplyChannel, double dTAT, string sName, ref bool bSuccess, ref bool bSensorDepthEnabled, ref bool bManualDepthSpecified, ref XmlElement prop, ref int nRCClientIndex, ref bool bTelegramIndexSpecified, ref bool bAtLeastOneError)
        {
            try
            {
                // A fresh list holds exactly one address entry per add.
                beaconSetupInfo.SelectedBeaconAddresses = new List<DM_BeaconAddressInfo>();
                bool bPowerSpecified;
                bool bGainSpecified;

                bool bDataReplyTypeSpecified;
                // DataReplyType takes precedence over the older PPD flag; an unrecognised value
                // leaves Normal.
                string strDataReplyType = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.DataReplyType, out bDataReplyTypeSpecified);
                if (bDataReplyTypeSpecified)
                {
                    // Normal is set first, so any text that matches none of the known labels ends
                    // as Normal.
                    addressInfo.PulsePositionType = CompattDataReplyType.HighDataRate;
                    if (strDataReplyType == XmlLabels.DataReplyType_PPDepth)
                        addressInfo.PulsePositionType = CompattDataReplyType.EnablePulsePositionDepth;
                    else if (strDataReplyType == XmlLabels.DataReplyType_PPAngle)
                        addressInfo.PulsePositionType = CompattDataReplyType.PulsedPositionalDataAngle;
                    else if (strDataReplyType == XmlLabels.DataReplyType_WB3Depth)
                        addressInfo.PulsePositionType = CompattDataReplyType.WB3Depth;
                }
                else //We may receive a command using PPD, keep this for legacy compatibility
                {
                    // Legacy form: PPD true selects PPDepth, false selects Normal, and absence
                    // leaves the address info's own default.
                    bool bPPDSpecified;
                    bool bPPD = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.PPD, out bPPDSpecified);
                    if (bPPDSpecified)
                    {
                        addressInfo.PulsePositionType = CompattDataReplyType.HighDataRate;
                        if (bPPD)
                            addressInfo.PulsePositionType = CompattDataReplyType.EnablePulsePositionDepth;
                    }
                }

                // The address is added after the reply type is set, so the stored entry carries
                // it.
                beaconSetupInfo.SelectedBeaconAddresses.Add(addressInfo);

                // Engine defaults are used for whichever of power or gain the client omits.
                Range_Power iPower = m_DeviceManagerCore.GetAcousticConfigurationEngine().GetDefaultTransceiverPower();
                int iGain = m_DeviceManagerCore.GetAcousticConfigurationEngine().GetDefaultTransceiverGain();

                string strPower = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TransceiverPower, out bPowerSpecified);
                string strGain = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TransceiverGain, out bGainSpecified);
                // Power is looked up by description text; the result is cast straight to
                // Range_Power.
                if (bPowerSpecified)
                {
                    Enum powerEnum = EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), strPower);
                    if (powerEnum != null)
                    {
                        iPower = (Range_Power)powerEnum;
                    }
                }

                if (bGainSpecified)
                {
                    // A gain that is not an integer becomes -1, which the reply later reports as
                    // "Auto".
                    int tempGain = -1;
                    if (Int32.TryParse(strGain, out tempGain))
                    {
                        iGain = tempGain;
                    }
                    else
                    {
                        iGain = -1;
                    }
                }

                // Power and gain are passed every time, but the flag that marks them as specified
                // is true only when the client gave both.
                m_ReferenceFrameManager.CreateBeacons(beaconSetupInfo, true, iPower, iGain, bPowerSpecified && bGainSpecified, iInterrogateChannel, iReplyChannel, dTAT, ReferenceFrameData.UICategoryRemoteControl, true, true, false);

            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }

            //We can only do things on this new object ref, which we extracted from the create/join event.
            //The wip job we have contains old references
            //This will cause problems for immediately queued commands, meaning that these commands will need to be resent after adding an object - you cannot add and configure at the same time

            if (m_CreatedBeaconUID != null)
            {
                // Fetches the device under the UID assigned in ProcessPropertiesCommand.
                IDevice tempDevice = m_DeviceManagerCore.GetDevice(m_CreatedBeaconUID as DeviceUID);

                // Blocks for up to 60000 ms until the device's pending transaction finishes.
                // Configuring earlier would act on a device still being set up.
                if (tempDevice.WaitForBlockingTransaction(60000))
                {
                    Console.WriteLine("OP STATUS OK");
                    sName = ConfigureNewBeacon(sectionOfInterest, ref returnDoc, returnErrors, out bSuccess, ref bSensorDepthEnabled, ref bManualDepthSpecified, ref prop, out nRCClientIndex, out bTelegramIndexSpecified, ref bAtLeastOneError);
                }
                else
                {
                    // On timeout the partly created beacon is removed, so a failed add leaves
                    // nothing behind.
                    DeleteHalfBakedBeacon(m_CreatedBeaconUID); // Beacon added to collection during command but couldn't be fully set - delete it and notify why!
                    bSuccess = false;
                    string description = " Timed out creating the beacon";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                    RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + description);
                }
            }
            else
            {
                // With no UID there is no device to configure; the error is reported and no
                // deletion is attempted.
                bSuccess = false;
                string description = " Failed to create the beacon";
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                RemoteControl.LogUserTransaction("ADD " + sName + " " + XmlLabels.SyntaxError + description);
            }

            return sName;
        }

        /// <summary>
        /// Applies the post-creation options to the new device and its reference frame: depth
        /// source, telemetry tracking, update rate, manual depth, telegram indices on every report
        /// device, and tracking state. It starts with success and clears it only for a manual depth
        /// request without a depth.
        /// </summary>
        private string ConfigureNewBeacon(XmlElement sectionOfInterest, ref XmlDocument returnDoc, XmlElement returnErrors, out bool bSuccess, ref bool bSensorDepthEnabled, ref bool bManualDepthSpecified, ref XmlElement prop, out int nRCClientIndex, out bool bTelegramIndexSpecified, ref bool bAtLeastOneError)
        {
            string sName;
            bool bTelemetryTrackingSpecified, bUpdateRateSpecified, bManualDepthEnabledSpecified, bCWPReturn;

            // The initial value is replaced by the PPD attribute's out parameter before it is read.
            bCWPReturn = true;

            // The name is read from the created reference frame, so the reply and logs use the
            // name the system assigned.
            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(m_CreatedBeaconUID);
            sName = rf.GetName();
            bSuccess = true;

            CompattDataReplyType iDataReplyType = CompattDataReplyType.HighDataRate;

            // Both forms of the depth request are read here: the PPD flag and the DataReplyType
            // text.
            bool bPPD = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.PPD, out bCWPReturn);
            bool bPPDSpecified = false;
            string strDataReplyType = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.DataReplyType, out bPPDSpecified);
            // PPD true, or DataReplyType equal to the PPDepth label, selects sensor depth from the
            // beacon.
            if ((bCWPReturn && bPPD) || (bPPDSpecified && strDataReplyType == XmlLabels.DataReplyType_PPDepth))
            {
                bSensorDepthEnabled = true;
                iDataReplyType = CompattDataReplyType.EnablePulsePositionDepth;
            }

            // WB3Depth also turns on sensor depth, with its own reply type.
            if (bPPDSpecified && strDataReplyType == XmlLabels.DataReplyType_WB3Depth)
            {
                bSensorDepthEnabled = true;
                iDataReplyType = CompattDataReplyType.WB3Depth;
            }

            IDevice device = m_DeviceManagerCore.GetDevice(m_CreatedBeaconUID as DeviceUID);
            BeaconProperties props = (device as IBeacon).GetCurrentSettings();//We can only do this on this object ref
            // With sensor depth the beacon becomes the frame's depth source and manual depth is
            // switched off.
            if (bSensorDepthEnabled)
            {
                props.DataReplyType = iDataReplyType;
                rf.DisableManualDepth();
                rf.SetSelectedDepthDeviceUID(m_CreatedBeaconUID as DeviceUID);
            }
            // These flags are set on the current settings object of the new device.
            props.ForceSettings = true;
            props.IsFullySet = true;
            (device as IBeacon).SkipTelemetry = false;

            // Tracking is set on both desired and current settings, and only when the first
            // transceiver exposes the interface checked below.
            bool bTelemetryTracking = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.TelemetryTracking, out bTelemetryTrackingSpecified);
            if (bTelemetryTrackingSpecified)
            {
                List<ITransceiver> transceivers = m_DeviceManagerCore.GetDeviceListByType<ITransceiver>();
                // A missing transceiver or interface gives an operation error, but success stays
                // true and creation continues.
                if (transceivers.Count == 0 || transceivers[0].GetType4DeviceInterface() == null)
                {
                    string description = " You must use a 6G transceiver to use TelemetryTracking.";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.OperationError, description);
                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.OperationError + description);
                }
                else
                {
                    (device as IBeacon).GetDesiredSettings().SmsTrackingEnabled = bTelemetryTracking;
                    (device as IBeacon).GetCurrentSettings().SmsTrackingEnabled = bTelemetryTracking;
                }
            }

            // The update rate is passed to the frame unchanged; no range check is made here.
            double dUpdateRateSeconds = XMLHelper.LoadDoubleAttribute(sectionOfInterest, XmlLabels.UpdateRate, out bUpdateRateSpecified);
            if (bUpdateRateSpecified)
            {
                rf.SetUpdateRateSeconds(dUpdateRateSeconds);
            }

            // Manual depth needs both the enabled flag and a ManualDepth value, and is ignored
            // when sensor depth is already on.
            bool bManualDepthEnabled = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.ManualDepthEnabled, out bManualDepthEnabledSpecified);
            if (bManualDepthEnabledSpecified)
            {
                // Enabling without a depth value fails the whole add and leads to the deletion of
                // the half-built beacon.
                if (bManualDepthEnabled && !bSensorDepthEnabled)
                {
                    double dManualDepth = XMLHelper.LoadDoubleAttribute(sectionOfInterest, XmlLabels.ManualDepth, out bManualDepthSpecified);
                    if (bManualDepthSpecified)
                    {
                        rf.EnableManualDepth(dManualDepth);
                    }
                    else
                    {
                        bSuccess = false;
                        string description = " Attempt to enable manual depth aiding without specifying a depth";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                        RemoteControl.LogUserTransaction("ADD " + rf.GetName() + " " + XmlLabels.SyntaxError + description);
                    }
                }
                else
                {
                    // Disabling, or a request that conflicts with sensor depth, switches manual
                    // depth off and reports the resulting state.
                    rf.DisableManualDepth();
                    XMLHelper.SaveAttribute(ref returnDoc, ref prop, XmlLabels.ManualDepthEnabled, rf.IsManualDepthEnabled());
                    RemoteControl.LogUserTransaction("ADD " + rf.GetName() + " " + XmlLabels.ManualDepth + " " + rf.IsManualDepthEnabled().ToString());
                }
            }

            // Every report device takes part in setting the telegram index for the new beacon.
            ReadOnlyCollection<IDevice> unsortedDevices = m_DeviceManagerCore.GetDevicesByType(typeof(ReportDeviceUID)).AsReadOnly();
            // The requested index is read once and applied to each report in turn.
            nRCClientIndex = XMLHelper.LoadInt32Attribute(sectionOfInterest, XmlLabels.TelegramIndex, out bTelegramIndexSpecified);

            foreach (IDevice d in unsortedDevices)
            {
                // Each report is configured for the new beacon's UID.
                ReferenceFrameUID bu = m_CreatedBeaconUID;

                IDevice r = d;
                IReport report = r as IReport;

                bool bIndexSet = false;

                if (bTelegramIndexSpecified)
                {
                    // A report with an index property accepts the requested index only if it
                    // appears in the report's available list for this beacon.
                    List<int> availableIndices = report.GetAvailableIndices(bu);
                    // Example: a request for index 3 on a report whose available list is 1, 2 and
                    // 3 sets 3; on a report whose list is 1 and 2 nothing is set and the error at
                    // 1038 follows.
                    if (report.HasIndexProperty && availableIndices.Contains(nRCClientIndex))
                    {
                        report.SetIndex(bu, nRCClientIndex);
                        bIndexSet = true;
                    }
                    else if (!report.HasIndexProperty && availableIndices.Contains(-2) && nRCClientIndex == 0)
                    {
                        // A report without an index property accepts only index 0, which it stores
                        // as -2, and only if -2 is in its available list.
                        report.SetIndex(bu, -2);
                        bIndexSet = true;
                    }


                    if (bIndexSet)
                    {
                        // Every report that received an index is also set to the mobility status
                        // whose description is "Auto".
                        string sMobility = "Auto";
                        ReportMobilityStatus rms = (ReportMobilityStatus)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportMobilityStatus), sMobility);
                        report.SetReportMobilityStatus(bu, rms);
                    }
                }
                else
                {
                    // With no index given, every report gets -1 for this beacon.
                    report.SetIndex(bu, -1);
                    bIndexSet = true;
                }

                //Decide whether to provide an error message to clients explaining why it wasn't possible to configure this
                if (bIndexSet == false)
                {
                    // Unapplied indices above 0 and unapplied index 0 on indexed reports are
                    // reported. Negative indices that were not applied produce no message.
                    if (bTelegramIndexSpecified == true && nRCClientIndex > 0)
                    {
                        string description = "Report: \"" + r.Name + "\" does not support telegram index: " + nRCClientIndex.ToString() + "\r\n";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                        RemoteControl.LogUserTransaction("ADD " + rf.GetName() + " " + XmlLabels.SyntaxError + description);
                        bAtLeastOneError = true;
                    }
                    else if (bTelegramIndexSpecified == true && nRCClientIndex == 0 && report.HasIndexProperty == true)
                    {
                        // Either error here also stops the TelegramIndex attribute being written
                        // into the reply.
                        string description = "Report: \"" + r.Name + "\" telegram index 0 cannot be applied to this telegram\r\n";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                        RemoteControl.LogUserTransaction("ADD " + rf.GetName() + " " + XmlLabels.SyntaxError + description);
                        bAtLeastOneError = true;
                    }
                }
            }

            // The tracking state is applied last, after every other setting.
            bool bStateSpecified = false;
            // The state value is parsed from the attribute as a Tracking.State enum value.
            Tracking.State rfState = XMLHelper.LoadEnumAttribute<Tracking.State>(sectionOfInterest, XmlLabels.State, out bStateSpecified);
            if (bStateSpecified)
            {
                rf.SetState(rfState);
            }

            return sName;
        }

        /// <summary>
        /// Left-pads with zeros up to four characters, e.g. "7" becomes "0007". Strings of four or
        /// more characters come back unchanged.
        /// </summary>
        private string FormatToLength4WithLeadingZeros(string sSpecifiedAddress)
        {
            // Each pass adds one zero until the length reaches four.
            while (sSpecifiedAddress.Length < 4)
            {
                sSpecifiedAddress = "0" + sSpecifiedAddress;
            }
            return sSpecifiedAddress;
        }

        /// <summary>
        /// Removes the reference frame for the given UID and everything under it, then logs the
        /// removal. Does nothing when the UID is null or no frame exists for it.
        /// </summary>
        private void DeleteHalfBakedBeacon(ReferenceFrameUID rfUID)
        {
            // A null UID is ignored, so callers can pass the field without checking it.
            if (rfUID != null)
            {
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
                if (rf != null)
                {
                    // The name is read before deletion, because the frame can no longer be queried
                    // afterwards.
                    string name = rf.GetName();
                    m_ReferenceFrameManager.DeleteRecursive(rfUID);

                    RemoteControl.LogUserTransaction("ADD aborted, removing half baked beacon: " + name);
                }
            }
        }

        /// <summary>
        /// Appends one Error element whose attribute name is the error category and whose value is
        /// the description. Failures are logged and not raised, so reporting an error never
        /// interrupts the caller.
        /// </summary>
        private void AddErrorToReturnDoc(XmlDocument returnDoc, XmlElement returnErrors, string errorAttr, string description)
        {
            try
            {
                // A new Error element is created for every call, so each reported problem stays
                // separate.
                XmlElement y = returnDoc.CreateElement(XmlLabels.Error);
                XMLHelper.SaveAttribute(ref returnDoc, ref y, errorAttr, description);
                returnErrors.AppendChild(y);
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }
        }

        /// <summary>
        /// Writes the same interrogate and reply channel messages as the failure branch of
        /// ProcessPropertiesCommand, once for each channel that was specified but did not resolve.
        /// </summary>
        private void ReturnErrorInformation(int nSpecifiedAddress, bool bInterrogateChannelSpecified, bool bReplyChannelSpecified, bool bInterrogateChannelSpecifiedValid, bool bReplyChannelSpecifiedValid, XmlDocument returnDoc, XmlElement returnErrors)
        {
            // A channel that was not specified never produces an error, whether or not it
            // resolved.
            if (bInterrogateChannelSpecified == true && bInterrogateChannelSpecifiedValid == false)
            {
                string description = " Interrogate Channel was incorrectly specified for beacon: Address=" + nSpecifiedAddress.ToString();
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                RemoteControl.LogUserTransaction("ADD " + XmlLabels.SyntaxError + description);
            }

            if (bReplyChannelSpecified == true && bReplyChannelSpecifiedValid == false)
            {
                string description = " Reply Channel was incorrectly specified for beacon: Address=" + nSpecifiedAddress.ToString();
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, description);
                RemoteControl.LogUserTransaction("ADD " + XmlLabels.SyntaxError + description);
            }
        }

        /// <summary>
        /// Reads the type, address, channels and TAT from the element and checks them against the
        /// configuration the acoustic engine gives for that type, address and interrogate channel.
        /// Each failing check adds an error. Returns false if any check fails.
        /// </summary>
        private bool CheckBeaconParameters(XmlElement beaconInformation, XmlDocument returnDoc, XmlElement returnErrors)
        {
            bool bAttributeUnavailable = true;
            string beaconName = XMLHelper.LoadStringAttribute(beaconInformation, XmlLabels.DeviceType, out bAttributeUnavailable);
            Type beaconType = GetBeaconSubTypeFromName(beaconName);

            // The same out flag is reused for every attribute read and never examined.
            string hexAddress = XMLHelper.LoadStringAttribute(beaconInformation, XmlLabels.BeaconAddress, out bAttributeUnavailable);

            string interrogateBand = XMLHelper.LoadStringAttribute(beaconInformation, XmlLabels.BeaconInterrogate, out bAttributeUnavailable);

            string replyBand = XMLHelper.LoadStringAttribute(beaconInformation, XmlLabels.BeaconReply, out bAttributeUnavailable);

            string tat = XMLHelper.LoadStringAttribute(beaconInformation, XmlLabels.TAT, out bAttributeUnavailable);
            string beaconErrorMessage = string.Empty;

            // The address text is parsed as a decimal integer to select the configuration.
            int nParsedAddress;
            if (!int.TryParse(hexAddress, out nParsedAddress))
            {
                // An absent or non-numeric address is reported by the caller's own address check.
                return true;
            }
            ValidBeaconConfiguration validBeaconConfig = m_DeviceManagerCore.GetAcousticConfigurationEngine().GetValidBeaconConfiguration(beaconType, nParsedAddress, interrogateBand);
            // At this stage very crude checks are made on the the parameters given by the client,
            // they are just checked to be valid in standards supported by beacon type.
            // For OEM, it is crucial for the aques device to validate it as extensively as possible.
            bool bBeaconParamsOkay = true;
            // The address is checked first; on failure the channel and TAT checks are skipped, so
            // the client sees only the address error.
            if (!validBeaconConfig.IsAddressValid(hexAddress, interrogateBand, out beaconErrorMessage))
            {
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, beaconErrorMessage);
                bBeaconParamsOkay = false;
            }

            // For a type named "SST 6" only the address is checked here, since its channels and
            // TAT are derived in ProcessPropertiesCommand.
            if (bBeaconParamsOkay && beaconName != "SST 6")
            {
                if (!validBeaconConfig.IsInterrogateChannelValid(interrogateBand, out beaconErrorMessage))
                {
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, beaconErrorMessage);
                    bBeaconParamsOkay = false;
                }

                // The reply check is given the address and interrogate channel, so validity can
                // depend on both.
                if (!validBeaconConfig.IsReplyChannelValid(hexAddress, interrogateBand, replyBand, out beaconErrorMessage))
                {
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, beaconErrorMessage);
                    bBeaconParamsOkay = false;
                }

                // TAT validity is judged against the interrogate channel, and the TAT is passed as
                // the raw attribute text.
                if (!validBeaconConfig.IsTurnAroundTimeValid(interrogateBand, tat, out beaconErrorMessage))
                {
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, beaconErrorMessage);
                    bBeaconParamsOkay = false;
                }
            }

            // True only when every check that ran succeeded.
            return bBeaconParamsOkay;
        }
    }
}

/*
 * Decodes the replies to two status queries from acoustic beacons and transceivers into device
 * settings. DecodeReply first runs the base-class and payload checks, then splits the reply on
 * commas and matches each element against static regexes. Later matching elements overwrite
 * earlier ones. For a remote beacon the parsed values go into both the current and desired
 * LPTBeaconProperties; for a local transceiver only the serial number is stored. The beacon type
 * string and number are instance state that DecodeReply never resets, so values from an earlier
 * reply stay in place when a later reply lacks them.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.AssetConversion;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace TypeIVCommandSet
{
    public class US_Command : _TypeIV_Command
    {
        /// <summary>
        /// Zero means no TYPE number has been parsed yet; a non-zero value is kept across later
        /// replies.
        /// </summary>
        private int m_nBeaconTypeNum;
        /// <summary>
        /// Holds "Custom" until a type string is resolved from a reply.
        /// </summary>
        public string BeaconType
        {
            get { return m_sBeacontype; }
            private set { m_sBeacontype = value; }
        }
        public int BeaconTypeNum
        {
            get { return m_nBeaconTypeNum; }
            private set { m_nBeaconTypeNum = value; }
        }

        /// <summary>
        /// Matches anywhere in an element, for example "SN123-4567" gives "123-4567"; both the
        /// digit runs and the hyphen are required.
        /// </summary>
        private static Regex ExtractSerialNumber = new Regex(
            @"SN(?<SerialNumber>\d+-\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Anchored to the start of an element, so only an element that begins with "DR" counts:
        /// "DR3000" gives 3000. int.Parse throws OverflowException if there are more digits than an
        /// int holds.
        /// </summary>
        private static Regex ExtractDepthRating = new Regex(
            @"^DR(?<DepthRatingMeters>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Unanchored, so the token can sit anywhere in the element; the first alternative that
        /// matches at the earliest position is captured.
        /// </summary>
        private static Regex ExtractMaterial = new Regex(
            @"(?<Material>AL6082|AL7075|SDUPLEX|AL_BRONZE|TI|SS|COMP|GLASS)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private static Regex ExtractStyle = new Regex(
            @"(?<Style>STD|MAX|MINI|MIDI|DUNKER|REMOTE|SPHERE)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// "TDR12" gives transducer number 12; int.Parse throws on more digits than an int holds.
        /// </summary>
        private static Regex ExtractTransducerType = new Regex(
            @"TDR(?<Transducer>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Same pattern as ExtractBeaconType. This one tests the whole reply to decide whether a
        /// type string can be resolved; the other reads the number from each element.
        /// </summary>
        private static readonly Regex ExtractProductNumber = new Regex(
            @"TYPE(?<ProductNumber>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private static Regex ExtractBeaconType = new Regex(@"TYPE(?<BeaconType>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        

        /// <summary>
        /// "Custom" is the sentinel for an unresolved type and is checked literally further down.
        /// </summary>
        private string m_sBeacontype = "Custom";

        public US_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
        }

        /// <summary>
        /// Used when the unit is addressed by a string address; a single retry makes an unanswered
        /// query fail sooner.
        /// </summary>
        public US_Command(ITransceiver iTransceiver, bool bIsLocal, string sAddress)
            : base(iTransceiver, bIsLocal, sAddress)
        {
            m_nRetries = 1; //Setting to 1 as to hasten the discovery process
            OverrideTelemetryWait = true;
        }

        protected override string GetCommandMnemonic()
        {
            return "<US:";
        }

        public override string CreateCommand()
        {
            
            var sCommand = GetCommandMnemonic();
            
            FormatLocalAndCheckForWakeup(ref sCommand, false);

            return sCommand;
        }
      
        /// <summary>
        /// Returns false and changes nothing if the base or payload checks fail. A remote reply
        /// always returns true once the checks pass, even when no field matched or Beacon is null.
        /// A local reply returns true only if a serial number was found.
        /// </summary>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            var bSuccess = false;
            var SerialNumber = string.Empty;
            // These defaults are written to the beacon when no element supplies the field: depth
            // 0, style STD, material UNKNOWN, transducer 0, empty serial.
            var nDepthRatingMeters = 0;
            var nStyle = (int)BeaconStyle.Standard;
            var nMaterial = (int)BeaconMaterial.Unknown;
            var nTransducer = 0;

            // RemoveEmptyEntries drops the empty pieces between consecutive commas, so ",," yields
            // no element.
            var replyElements = sReply.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (!base.DecodeReply(sReply, TimeStamp))
            {
                return bSuccess;
            }
            
            if (CheckReplyPayload(sReply) != PayloadContent.Ok)
            {
                return bSuccess;
            }

            if (!IsLocalCommand)
            {
                //Set Beacon Properties from <US:
                
                if (ExtractProductNumber.IsMatch(sReply))
                {
                    // Resolved from the whole reply before the per-element loop; if this yields a
                    // string other than "Custom", the product-number fallback below is skipped.
                    m_sBeacontype = _6GAssetConversion.GetBeaconTypeFrom6GCommandReplies(sReply);
                }

                foreach (var sReplyItem in replyElements)
                {
                    if (ExtractSerialNumber.IsMatch(sReplyItem))
                    {
                        SerialNumber = ExtractSerialNumber.Match(sReplyItem)
                            .Groups["SerialNumber"]
                            .Value;
                    }

               
                    if (ExtractDepthRating.IsMatch(sReplyItem))
                    {
                        nDepthRatingMeters = int.Parse(ExtractDepthRating.Match(sReplyItem)
                            .Groups["DepthRatingMeters"]
                            .Value);
                    }

                    if (ExtractMaterial.IsMatch(sReplyItem))
                    {
                        var sMaterial = ExtractMaterial.Match(sReplyItem)
                            .Groups["Material"]
                            .Value;
                        // The regex captures exactly one token, so each Contains test acts as an
                        // equality check; a captured value that fits none of the branches leaves
                        // the material UNKNOWN.
                        if (sMaterial.Contains(@"AL6082"))
                        {
                            nMaterial = (int)BeaconMaterial.AL6082;
                        }
                        else if (sMaterial.Contains(@"AL7075"))
                        {
                            nMaterial = (int)BeaconMaterial.AL7075;
                        }
                        else if (sMaterial.Contains(@"SDUPLEX"))
                        {
                            nMaterial = (int)BeaconMaterial.SDuplex;
                        }
                        else if (sMaterial.Contains(@"AL_BRONZE"))
                        {
                            nMaterial = (int)BeaconMaterial.ALBronze;
                        }
                        else if (sMaterial.Contains(@"TI"))
                        {
                            nMaterial = (int)BeaconMaterial.TI;
                        }
                        else if (sMaterial.Contains(@"SS"))
                        {
                            nMaterial = (int)BeaconMaterial.SS;
                        }
                        else if (sMaterial.Contains(@"COMP"))
                        {
                            nMaterial = (int)BeaconMaterial.Comp;
                        }
                        else if (sMaterial.Contains(@"GLASS"))
                        {
                            nMaterial = (int)BeaconMaterial.Glass;
                        }
                    }

                    // If no element names a style, the beacon is given STD rather than keeping its
                    // earlier style.
                    if (ExtractStyle.IsMatch(sReplyItem))
                    {
                        var sStyle = ExtractStyle.Match(sReplyItem)
                            .Groups["Style"]
                            .Value;
                        if (sStyle.Contains(@"STD"))
                        {
                            nStyle = (int)BeaconStyle.Standard;
                        }
                        else if (sStyle.Contains(@"MAX"))
                        {
                            nStyle = (int)BeaconStyle.Max;
                        }
                        else if (sStyle.Contains(@"MINI"))
                        {
                            nStyle = (int)BeaconStyle.Mini;
                        }
                        else if (sStyle.Contains(@"MIDI"))
                        {
                            nStyle = (int)BeaconStyle.Midi;
                        }
                        else if (sStyle.Contains(@"DUNKER"))
                        {
                            nStyle = (int)BeaconStyle.Dunker;
                        }
                        else if (sStyle.Contains(@"REMOTE"))
                        {
                            nStyle = (int)BeaconStyle.Remote;
                        }
                        else if (sStyle.Contains(@"SPHERE"))
                        {
                            nStyle = (int)BeaconStyle.Sphere;
                        }
                    }

                    if (ExtractTransducerType.IsMatch(sReplyItem))
                    {
                        nTransducer = int.Parse(ExtractTransducerType.Match(sReplyItem)
                            .Groups["Transducer"]
                            .Value);
                    }
                    
                    if (ExtractBeaconType.IsMatch(sReplyItem))
                    {
                        var matchBeaconType = ExtractBeaconType.Match(sReplyItem);
                        // Stored straight into the field, so this number is kept even if the reply
                        // is later rejected by nothing else; the last TYPE element wins.
                        m_nBeaconTypeNum = int.Parse(matchBeaconType.Groups["BeaconType"].Value);
                    }

                }
                
                //If beacon type number isn't set, we don't need to perform the string conversion
                if (m_sBeacontype == "Custom")
                {
                    // A zero number means no TYPE element was seen, in this reply or an earlier
                    // one, so no conversion is attempted and the string stays "Custom".
                    if (m_nBeaconTypeNum != 0)
                    {
                        m_sBeacontype = _6GAssetConversion.GetInstrumentTypeFromProductNumber(m_nBeaconTypeNum);
                    }
                }
                

                if (Beacon != null)
                {
                    // Explicit casts throw InvalidCastException if the beacon returns a settings
                    // object of another type.
                    var CurrentBeaconProperties =
                        (LPTBeaconProperties)Beacon.GetCurrentSettings();
                    var DesiredBeaconProperties =
                        (LPTBeaconProperties)Beacon.GetDesiredSettings();

                    if (CurrentBeaconProperties != null && DesiredBeaconProperties != null)
                    {
                        // Current and desired settings receive identical values.
                        CurrentBeaconProperties.BeaconStyle = (BeaconStyle)nStyle;
                        DesiredBeaconProperties.BeaconStyle = (BeaconStyle)nStyle;

                        CurrentBeaconProperties.DepthRatingMeters = nDepthRatingMeters;
                        DesiredBeaconProperties.DepthRatingMeters = nDepthRatingMeters;

                        CurrentBeaconProperties.BeaconMaterial = (BeaconMaterial)nMaterial;
                        DesiredBeaconProperties.BeaconMaterial = (BeaconMaterial)nMaterial;

                        CurrentBeaconProperties.SerialNumber = SerialNumber;
                        DesiredBeaconProperties.SerialNumber = SerialNumber;

                        CurrentBeaconProperties.XPTTransducerType = nTransducer;
                        DesiredBeaconProperties.XPTTransducerType = nTransducer;

                        // A "Custom" result leaves the beacon's existing type string untouched,
                        // while the numeric type below is always overwritten, with 0 if none was
                        // ever parsed.
                        if (m_sBeacontype != "Custom")
                        {
                            CurrentBeaconProperties.BeaconTypeString = m_sBeacontype;
                            DesiredBeaconProperties.BeaconTypeString = m_sBeacontype;
                        }

                        CurrentBeaconProperties.BeaconType = m_nBeaconTypeNum;
                        DesiredBeaconProperties.BeaconType = m_nBeaconTypeNum;
                    }
                }
                bSuccess = true;
            }
            else
            {
                //handle local command response
                var TransceiverProperties = Transceiver.GetCurrentSettings();

                if (TransceiverProperties != null)
                {
                    foreach (var sReplyItem in replyElements)
                    {
                        if (ExtractSerialNumber.IsMatch(sReplyItem))
                        {
                            var Serial = ExtractSerialNumber.Match(sReplyItem)
                                .Groups["SerialNumber"];
                            TransceiverProperties.DeviceSerialNumber = Serial.Value;
                            // Success depends on finding at least one serial element; with no
                            // match, or null transceiver settings, the method returns false.
                            bSuccess = true;
                        }
                    }
                }
            }


            return bSuccess;
        }

        /// <summary>
        /// Updates only BeaconTypeString, and only when the reply contains "US" somewhere, contains
        /// a TYPE number and resolves to something other than "Custom"; every other property is
        /// left as it was.
        /// </summary>
        public static void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties properties)
        {
            if (string.IsNullOrEmpty(sReply) || !sReply.Contains(@"US"))
            {
                return;
            }

            if (ExtractProductNumber.IsMatch(sReply))
            {
                var typeNumString = _6GAssetConversion.GetBeaconTypeFrom6GCommandReplies(sReply);
                if (typeNumString != @"Custom")
                    properties.BeaconTypeString = typeNumString;
            }
        }
        public override string ToString()
        {
            return String.Format("Unit Status");
        }
    }
}

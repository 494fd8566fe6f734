/*
 * Answers sound-speed queries against a wrapped profile whose samples are searched in list order,
 * shallowest first. A single depth is matched exactly, linearly interpolated between the samples
 * around it, or held at the first or last sample's speed. Both mean-speed calculations pick a
 * sample range with GetProfileRange, replace the range ends with the interpolated end-point
 * speeds, and then integrate layer by layer: one weights each layer's speed by its thickness, the
 * other sums ray-bending offsets for a given ray constant. A depth query more than 5% beyond the
 * deepest sample raises an outside-profile alarm and starts a one-shot timer whose expiry clears
 * that alarm. Loading from file or adding a sample through the private overload notifies change
 * subscribers, and the profile round-trips through an XML string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.NTracker;
using Ixmebex.AlarmModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Helper = Ixmebex.Helpers;
using System.Timers;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.SSProfile
{
    /// <summary>
    /// Holds one wrapped profile plus the alarm, timer and change-notification state around it;
    /// every query reads the wrapped profile's sample list directly.
    /// </summary>
    [Serializable()]
    public class TrackerSoundSpeedProfile : ITrackerSoundSpeedProfile
    {
        #region Private variables
        
        /// <summary>
        /// May be null; while it is, raising and clearing the outside-profile alarm is skipped.
        /// </summary>
        private Helper.IEventAndAlarm m_EventAndAlarm;

        private ISoundSpeedProfile m_SoundSpeedProfile;
        /// <summary>
        /// Every query, save and load goes through this object, so assigning a new one switches all
        /// later results to it without notifying subscribers.
        /// </summary>
        public ISoundSpeedProfile SoundSpeedProfile { get { return m_SoundSpeedProfile; } set { m_SoundSpeedProfile = value; } }
        /// <summary>
        /// One-shot timer whose expiry clears the outside-profile alarm; each raise sets its
        /// interval and starts it.
        /// </summary>
        private NonReEntrantTimer m_InterpolatingSVAlarmTimer = new NonReEntrantTimer();

        /// <summary>
        /// The same identifier is passed to both RaiseAlarm and ClearAlarm, so the clear is issued
        /// for the same source the raise used.
        /// </summary>
        private PhysicalObjectUID SourceUIDForTooDeepAlarm = new PhysicalObjectUID();
       
        /// <summary>
        /// Set only by the constructor; stays empty when the application settings cannot be opened.
        /// </summary>
        private string m_sSoundSpeedProfilePath = string.Empty;

        /// <summary>
        /// Fired by Load and by the private AddSample overload.
        /// </summary>
        private SuperDelegate m_SSProfileChangedDelegate = new SuperDelegate("m_SSProfileChangedDelegate");
        
        #endregion

        #region Constructor

        public TrackerSoundSpeedProfile(IEventAndAlarm EventAndAlarmInterface)
        {
            m_SoundSpeedProfile = new SoundSpeedProfile();
            m_EventAndAlarm = EventAndAlarmInterface;

            // With AutoReset off the timer fires once per Start instead of clearing the alarm
            // repeatedly.
            m_InterpolatingSVAlarmTimer.AutoReset = false;
            m_InterpolatingSVAlarmTimer.Elapsed += new ElapsedEventHandler(InterpolatingSVAlarmTimerElapsed);

            // If the settings store cannot be opened, the profile folder stays an empty string.
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            if (settings != null)
            {
                string relativePath = settings.GetSettingsData("Paths", "SoundSpeedProfiles");
                // A drive-letter or double-backslash prefix marks the stored value as absolute.
                // Any other value is joined to the public folder path by plain string
                // concatenation.
                if (relativePath.Contains(":\\") || relativePath.Contains("\\\\"))//this is a absolute path
                {
                    m_sSoundSpeedProfilePath = relativePath;
                }
                else
                {
                    m_sSoundSpeedProfilePath = FolderHelper.GetPublicFolderPath();
                    m_sSoundSpeedProfilePath += relativePath;
                }

                // A folder that does not exist is replaced by the default folder under the public
                // folder. The default is also written back to settings, so later runs start from
                // it.
                if (!System.IO.Directory.Exists(m_sSoundSpeedProfilePath))
                {
                    m_sSoundSpeedProfilePath = FolderHelper.GetPublicFolderPath();
                    m_sSoundSpeedProfilePath += ApplicationSerializer.DefaultSoundSpeedProfilesFolder;
                    settings.SaveSettingsData("Paths", "SoundSpeedProfiles", ApplicationSerializer.DefaultSoundSpeedProfilesFolder);
                }
            }
        }

        #endregion

        #region ISoundSpeedProfile Interface Functions

        /// <summary>
        /// Empties the wrapped profile without notifying subscribers; LoadFromXML calls it as its
        /// first step.
        /// </summary>
        public void Clear()
        {
            m_SoundSpeedProfile.Clear();
        }

        public bool IsPresent 
        {
            get
            {
                return m_SoundSpeedProfile.IsPresent;
            }
        }
        
        public string FileName 
        {
            get
            {
                return m_SoundSpeedProfile.FileName;
            }

            set
            {
                m_SoundSpeedProfile.FileName = value;
            }
        }
        
        public List<string> Header 
        {
            get
            {
                return m_SoundSpeedProfile.Header;
            }

            set
            {
                m_SoundSpeedProfile.Header = value;
            }
        }
        
        public List<ISSProfileSample> SoundSpeedProfileSamples 
        {
            get
            {
                return m_SoundSpeedProfile.SoundSpeedProfileSamples;
            }

            set
            {
                m_SoundSpeedProfile.SoundSpeedProfileSamples = value;
            }
        }
	
        public bool Save(string sFilePath)
        {
            return m_SoundSpeedProfile.Save(sFilePath);
        }

        public bool Load(string sFilePath, out string status)
        {
            // Subscribers are notified after every load attempt, whether it succeeded or not, so a
            // failed load also produces a change notification.
            bool bLoaded = m_SoundSpeedProfile.Load(sFilePath, out status);
            if (m_SSProfileChangedDelegate != null)
                m_SSProfileChangedDelegate.Fire(this, new SoundSpeedProfileChangedEventArgs());

            return bLoaded;
        }
	
        public void AddSample(double dDepth, double dSoundSpeed, double dSalinity, double dTemp)
        {
            // Adds straight to the wrapped profile; unlike the private overload it fires no change
            // notification, and LoadFromXML uses this overload.
            m_SoundSpeedProfile.AddSample(dDepth, dSoundSpeed, dSalinity, dTemp);
        }

        #endregion

        #region Public interface

        public IEventAndAlarm EventAndAlarmInterface
        {
            set
            {
                // Setting null turns off raising and clearing of the outside-profile alarm.
                m_EventAndAlarm = value;
            }
        }

        /// <summary>
        /// Get a sound speed result at a given depth
        /// </summary>
        /// <param name="depth">Depth in meters</param>
        public double GetSoundSpeedAtDepth(double depth)
        {
            bool bTooShallow;
            // The too-shallow flag is discarded: a depth above the first sample simply yields the
            // first sample's speed, and NaN comes back when no profile is present.
            return GetSoundSpeedFromProfile(depth, out bTooShallow);        
        }

        /// <summary>
        /// Mean speed along a ray between two depths for ray constant p, taken as the sine of the
        /// ray angle from vertical divided by speed. Each layer adds v·thickness/√(1−p²v²), which
        /// is the layer's horizontal ray offset divided by p. The sum is then turned back into a
        /// single speed.
        /// </summary>
        public double GetRefractedMeanSoundSpeed(double depth1, double depth2, double rayConstant)
        {
            // Only a starting value; every path below overwrites it before it is returned.
            double soundSpeed = 1485.0;
            double soundSpeed1, soundSpeed2;

            double vz_prev = double.NaN;
            double previousDepth = double.NaN;
            
            double xpos = 0.0;
            double vz_arg;

            double depth_prev = double.NaN;

            bool bTooShallow, bTooShallow2, bConverged, bStopShadow, bTooShallow3;

            //order the depths so result is positive
            if (depth1 > depth2)
            {
                double temp = depth1;
                depth1 = depth2;
                depth2 = temp;
            }

            bTooShallow3 = false;

            // Equal depths skip integration and return the speed at that depth.
            if (depth1 != depth2)
            {
                // Ray constants outside this range skip the ray integration and fall back to the
                // thickness-weighted mean, so a zero constant never reaches the 1/p below.
                if (rayConstant >= 0.000000001 && rayConstant <= 0.0007143)
                {
                    soundSpeed1 = GetSoundSpeedFromProfile(depth1, out bTooShallow);
                    bTooShallow3 |= bTooShallow;

                    soundSpeed2 = GetSoundSpeedFromProfile(depth2, out bTooShallow2);
                    bTooShallow3 |= bTooShallow2;

                    // When both ends lie above the first sample there is nothing to integrate, and
                    // the else branch returns the first sample's speed.
                    if (!(bTooShallow && bTooShallow2))
                    {                        
                        int nStartIndex = 0;
                        int nStopIndex = 0;

                        // Start index is the first sample at or deeper than depth1, stop index the
                        // first sample at or deeper than depth2, or one past the last sample.
                        GetProfileRange(depth1, depth2, out nStartIndex, out nStopIndex);

                        double depth, vz, thickness, vz_avg, arg;
                        double yintercept = 0.0;
                        bConverged = false;
                        bStopShadow = false;
                        bool firstone = true;

                        // A depth1 inside the profile becomes the top of the first layer.
                        // Otherwise the first sample in range is the top, and no layer is added
                        // for it.
                        if (!bTooShallow)
                        {
                            previousDepth = depth1;
                            depth_prev = depth1;
                            vz_prev = soundSpeed1;
                            firstone = false;
                        }

                        for (int i = nStartIndex; i <= nStopIndex; i++)
                        {
                            ISSProfileSample sample = SoundSpeedProfileSamples[Math.Min(i, SoundSpeedProfileSamples.Count - 1)];
                            depth = sample.Depth;
                            vz = sample.SoundSpeed;

                            // The stop sample's own point is replaced by depth2 and its
                            // interpolated speed, so the last layer runs from the sample before it
                            // to depth2.
                            if (i == nStopIndex)
                            {
                                depth = depth2;
                                vz = soundSpeed2;

                                bStopShadow = true;
                            }
                                     
                            if (!firstone)
                            {
                                // Layer speed is the midpoint of its top and bottom speeds, for
                                // example 1500 and 1490 give 1495.
                                vz_avg = (vz - vz_prev) / 2 + vz_prev;
                                thickness = depth - previousDepth;      

                                // Make sure we don't divide by zero and blow out the program
                                arg = rayConstant * rayConstant * vz_avg * vz_avg;
                                // When p·v reaches 1 the ray would turn horizontal and the square
                                // root would be zero or imaginary. Integration stops there and the
                                // weighted mean is used instead.
                                if (arg >= 1.0)
                                {
                                    bConverged = true;
                                    arg = 0.999;
                                    break;
                                }

                                //
                                // Compute travel offset using Snell's law
                                //
                                vz_arg = Math.Sqrt(1 - arg);                                
                                xpos = (vz_avg / vz_arg) * thickness;
                                yintercept = yintercept + xpos;                              
                            }
                            else
                            {
                                // Reached only when depth1 lies above the profile, so the first
                                // sample in range starts the integration.
                                firstone = false;
                                depth_prev = depth;

                                // If that first sample is also the stop point, no layer exists and
                                // speed2 is returned directly.
                                if (bStopShadow)
                                {
                                    soundSpeed = vz;
                                    return soundSpeed;
                                }
                            }

                            previousDepth = depth;
                            vz_prev = vz;                            
                        }

                        if (!bConverged)
                        {
                            // depth_prev is depth1, or the first sample's depth when depth1 lies
                            // above the profile, so the span covers only the integrated part. A
                            // zero span is nudged to avoid dividing by zero.
                            double denominator = depth2 - depth_prev;
                            if (denominator == 0.0)
                                denominator = 0.0001;

                            double rayConstantIntegral = (rayConstant / denominator);
                            double temp1 = yintercept * rayConstantIntegral;

                            // t = p·sum/span is the mean tangent of the ray angle, and t/√(1+t²)/p
                            // turns it back into a speed. For a uniform 1500 m/s layer with p =
                            // 0.0005: pv = 0.75, each metre adds 1500/0.6614 ≈ 2268, t ≈ 1.134,
                            // and the result is 1500 again.
                            soundSpeed = 1.0 / rayConstant * Math.Sqrt(temp1 * temp1 / (1.0 + temp1 * temp1));
                        }
                        else
                        {
                            //that is the simpleminded approach if we are too shallow entirely...
                            //if it goes too deep in the middle it gets a bit more complex...
                            soundSpeed = GetWeightedArithmeticMeanSoundSpeed(depth1, depth2, out bTooShallow3);
                        }
                    }
                    else
                    {
                        soundSpeed = GetSoundSpeedFromProfile(depth1, out bTooShallow3);
                    }
                }
                else
                {
                    soundSpeed = GetWeightedArithmeticMeanSoundSpeed(depth1, depth2, out bTooShallow3);
                }
            }
            else
            {
                soundSpeed = GetSoundSpeedFromProfile(depth1, out bTooShallow3);
            }
            
            return soundSpeed;
        }

        public double GetWeightedArithmeticMeanSoundSpeed()
        {
            bool bTooShallow;
            int count = m_SoundSpeedProfile.SoundSpeedProfileSamples.Count;
            // Needs at least one sample, since indexing an empty list throws. Averages over the
            // whole profile, from its first to its last sample depth.
            double depth1 = m_SoundSpeedProfile.SoundSpeedProfileSamples[0].Depth;
            double depth2 = m_SoundSpeedProfile.SoundSpeedProfileSamples[count - 1].Depth;
            return GetWeightedArithmeticMeanSoundSpeed(depth1, depth2, out bTooShallow);
        }

        public double GetRefractedMeanSoundSpeed(double dRayConstant)
        {
            // Needs at least one sample, since indexing an empty list throws. Integrates from the
            // first to the last sample depth.
            int count = m_SoundSpeedProfile.SoundSpeedProfileSamples.Count;
            double depth1 = m_SoundSpeedProfile.SoundSpeedProfileSamples[0].Depth;
            double depth2 = m_SoundSpeedProfile.SoundSpeedProfileSamples[count - 1].Depth;
            return GetRefractedMeanSoundSpeed(depth1, depth2, dRayConstant);
        }

        public double GetWeightedArithmeticMeanSoundSpeed(double depth1, double depth2)
        {
            bool bTooShallow;
            // Public form that discards the too-shallow flag.
            return GetWeightedArithmeticMeanSoundSpeed(depth1, depth2, out bTooShallow);	
        }

        public string SaveToXML()
        {
            // Builds a single XML string: a SoundSpeedProfile root with a FileName attribute, a
            // Headers section of Header elements, and a Samples section of Sample elements with
            // Depth, SoundSpeed, Salinity and Temperature attributes. This is the layout
            // LoadFromXML reads.
            XmlDocument xmlDocument = new XmlDocument();            
            XmlElement root = xmlDocument.CreateElement("SoundSpeedProfile");
            xmlDocument.AppendChild(root);

            XmlAttribute attributeProfileFileName = xmlDocument.CreateAttribute("FileName");
            root.Attributes.Append(attributeProfileFileName);
            attributeProfileFileName.Value = FileName;

            XmlElement xmlHeadersSection = xmlDocument.CreateElement("Headers");
            root.AppendChild(xmlHeadersSection);
            foreach (string s in Header)
            {
                XmlElement header = xmlDocument.CreateElement("Header");
                xmlHeadersSection.AppendChild(header);
                // InnerText stores the header as escaped text; LoadFromXML reads it back as
                // InnerText.
                header.InnerText = s;
            }


            XmlElement xmlSamplesSection = xmlDocument.CreateElement("Samples");
            root.AppendChild(xmlSamplesSection);

            foreach (ISSProfileSample sample in SoundSpeedProfileSamples)
            {
                XmlElement xmlSample = xmlDocument.CreateElement("Sample");
                xmlSamplesSection.AppendChild(xmlSample);                

                XmlAttribute attributeSampleDepth = xmlDocument.CreateAttribute("Depth");
                xmlSample.Attributes.Append(attributeSampleDepth);
                // Numbers are written in the current culture's format, and LoadFromXML parses with
                // the current culture too.
                attributeSampleDepth.Value = sample.Depth.ToString();

                XmlAttribute attributeSampleSoundSpeed = xmlDocument.CreateAttribute("SoundSpeed");
                xmlSample.Attributes.Append(attributeSampleSoundSpeed);
                attributeSampleSoundSpeed.Value = sample.SoundSpeed.ToString();

                XmlAttribute attributeSampleSalinity = xmlDocument.CreateAttribute("Salinity");
                xmlSample.Attributes.Append(attributeSampleSalinity);
                attributeSampleSalinity.Value = sample.Salinity.ToString();

                XmlAttribute attributeSampleTemperature = xmlDocument.CreateAttribute("Temperature");
                xmlSample.Attributes.Append(attributeSampleTemperature);
                attributeSampleTemperature.Value = sample.Temperature.ToString();
            }
            return xmlDocument.InnerXml;
        }

        public void LoadFromXML(string XmlStr)
        {
            // Clearing first means a null, empty or wrongly rooted string leaves an empty profile
            // rather than the previous one.
            Clear();
            if (!string.IsNullOrEmpty(XmlStr))
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external DTDs and entities referenced in the string are not
                // fetched.
                xmlDocument.XmlResolver = null;
                // Malformed XML throws here, after the profile has already been cleared.
                xmlDocument.LoadXml(XmlStr);
                
                if (xmlDocument.DocumentElement.Name == "SoundSpeedProfile")
                {
                    try
                    {
                        XmlAttribute xmlAttributeProfileName = xmlDocument.DocumentElement.Attributes["FileName"];
                        if (xmlAttributeProfileName != null)
                        {
                            FileName = xmlAttributeProfileName.Value;
                        }
                        // A missing or empty FileName attribute is stored as <unknown>.
                        if (string.IsNullOrEmpty(FileName))
                        {
                            FileName = "<unknown>";
                        }
                    }
                    catch (Exception)
                    {
                        FileName = "<unknown>";
                    }

                    // GetElementsByTagName searches the whole document, and its indexer gives null
                    // when there is no match, so a missing section is simply skipped.
                    XmlElement xmlHeadersSection = xmlDocument.GetElementsByTagName("Headers")[0] as XmlElement;
                    if (xmlHeadersSection != null)
                    {
                        foreach (XmlElement xmlElement in xmlHeadersSection.ChildNodes)
                        {
                            if (xmlElement.Name == "Header")
                            {
                                Header.Add(xmlElement.InnerText);
                            }
                        }
                    }

                    XmlElement xmlSamplesSection = xmlDocument.GetElementsByTagName("Samples")[0] as XmlElement;
                    if (xmlSamplesSection != null)
                    {
                        foreach (XmlElement xmlElement in xmlSamplesSection.ChildNodes)
                        {
                            if (xmlElement.Name == "Sample")
                            {
                                double Depth = 0.0;
                                double SoundSpeed = 0.0;
                                double Salinity = 0.0;
                                double Temperature = 0.0;

                                // A sample is added only when all four attributes parse as
                                // doubles. Any failure drops that sample silently, and loading
                                // continues with the next one.
                                if (double.TryParse(xmlElement.Attributes["Depth"].Value.ToString(), out Depth) &&
                                    double.TryParse(xmlElement.Attributes["SoundSpeed"].Value.ToString(), out SoundSpeed) &&
                                    double.TryParse(xmlElement.Attributes["Salinity"].Value.ToString(), out Salinity) &&
                                    double.TryParse(xmlElement.Attributes["Temperature"].Value.ToString(), out Temperature))
                                {
                                    AddSample(Depth, SoundSpeed, Salinity, Temperature);
                                }
                            }
                        }
                    }
                }

            }
        }

        #endregion

        #region SSProfile Changed Event Handling
        public void SubscribeTo_SSProfileChanged(BaseSuperDelegate del, Int64 nMaxNotifyRateMs)
        {
            // The rate limit is passed to the delegate unchanged; how it throttles notifications
            // is decided there.
            m_SSProfileChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_SSProfileChanged(BaseSuperDelegate del)
        {
            m_SSProfileChangedDelegate.UnSubscribeTo(del);
        }
        #endregion

        #region Private functions

        private void AddSample(ISSProfileSample ISample)
        {
            // Adds a ready-made sample and then notifies subscribers for that single sample.
            m_SoundSpeedProfile.AddSample(ISample);
            //Raise the SSProfileChanged event if we have any subscribers
            m_SSProfileChangedDelegate.Fire(this, new SoundSpeedProfileChangedEventArgs());
        }

        /// <summary>
        /// Runs when the one-shot timer expires and clears the outside-profile alarm for this
        /// instance's source. Any exception is written to the log instead of escaping the timer
        /// callback.
        /// </summary>
        private void InterpolatingSVAlarmTimerElapsed(object source, ElapsedEventArgs e)
        {
            try
            {
                if (m_EventAndAlarm != null)
                {
                    m_EventAndAlarm.ClearAlarm(SourceUIDForTooDeepAlarm, eTrackerAlarms.SoundSpeedCalculationOutsideProfileAlarm);
                    m_InterpolatingSVAlarmTimer.Stop();
                }
            }
            catch (System.Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }            
        }

        

        /// <summary>
        /// Linearly interpolates between two points
        /// </summary>
        /// <param name="dDepth">The current depth</param>
        /// <param name="dSpeed1">The speed one depth above the current depth</param>
        /// <param name="dSpeed2">The speed one depth below the current depth</param>
        /// <param name="dDepth1">The depth of Speed 1</param>
        /// <param name="dDepth2">The depth of Speed 2</param>
        private double LinearInterpolate(double dDepth, double dSpeed1, double dSpeed2, double dDepth1, double dDepth2)
        {
            // Returned unchanged when the two bracketing depths coincide, which would otherwise
            // divide by zero.
            double dSpeed = 1485.0;

            if (dDepth2 - dDepth1 != 0)
            {
                // Example: depth 15 between 10 m at 1500 and 20 m at 1490 gives 1500 + (−10/10)·5
                // = 1495.
                dSpeed = dSpeed1 + ((dSpeed2 - dSpeed1) / (dDepth2 -dDepth1) * (dDepth - dDepth1));
            }

            return dSpeed;
        }

        /// <summary>
        /// Speed at one depth, and a flag for depths above the first sample. An exact match returns
        /// its speed, a bracketed depth is interpolated, and a depth past the last sample takes the
        /// last speed. A depth above the first sample takes the first speed with bTooShallow set.
        /// NaN comes back when no profile is present.
        /// </summary>
        private double GetSoundSpeedFromProfile(double dRequiredDepth, out bool bTooShallow)
        {
            bTooShallow = false;
            double soundSpeed = Double.NaN;

            if (!IsPresent)
            {
                return soundSpeed;
            }
 
            //Find both values
            ISSProfileSample current = null;
            ISSProfileSample next = null;
            ISSProfileSample prev = null;

            foreach (ISSProfileSample SampleFromList in SoundSpeedProfileSamples)
            {
                // prev trails next by one sample, so after the loop next is the match, the first
                // deeper sample, or the last sample when every sample is shallower.
                prev = next;
                next = SampleFromList;

                if (SampleFromList.Depth == dRequiredDepth)
                {
                    current = SampleFromList;
                    break;
                }
                else
                {
                    // If we are passed the requested depth, then we can break out of it
                    if (SampleFromList.Depth > dRequiredDepth)
                    {                        
                        break;                      
                    }
                }
            }

            if (current != null)
            {
                soundSpeed = current.SoundSpeed;
            }
            else 
            {
                if (prev != null && next != null)
                {
                    // We need to interpolate
                    //the next one is always deeper than the required depth, 
                    //therefore the prev has the depth above the required depth
                    if (next.Depth > dRequiredDepth)
                    {
                         soundSpeed = LinearInterpolate(dRequiredDepth, prev.SoundSpeed, next.SoundSpeed, prev.Depth, next.Depth);
                    }
                    else
                    {
                        // Constant sound speed from the deepest point
                        //the loop quites after either finding the exact depth or it finds the first depth that is greater than the requested depth
                        //there are no other conditions, so whne this is here, myst be because the requested depth > than the last one in the profile
                        soundSpeed = next.SoundSpeed;


                        if (m_EventAndAlarm != null)
                        {
                            // Limits are relative to the deepest sample. With it at 100 m, 130 m
                            // raises a Warning with a one-minute clear timer, 110 m raises
                            // Information with a ten-second timer, and 104 m raises nothing.
                            if (dRequiredDepth > next.Depth * 1.20)
                            {
                                m_EventAndAlarm.RaiseAlarm(SourceUIDForTooDeepAlarm, eTrackerAlarms.SoundSpeedCalculationOutsideProfileAlarm, eSeverity.Warning, new List<string> { "20", "20" });
                                
                                // Each raise sets the interval and starts the one-shot timer that
                                // later clears this alarm.
                                m_InterpolatingSVAlarmTimer.Interval = 1 * 60 * 1000;
                                m_InterpolatingSVAlarmTimer.Start();
                            }
                            else if (dRequiredDepth > next.Depth * 1.05)
                            {
                                m_EventAndAlarm.RaiseAlarm(SourceUIDForTooDeepAlarm, eTrackerAlarms.SoundSpeedCalculationOutsideProfileAlarm, eSeverity.INFO, new List<string> { "5", "5" });

                                m_InterpolatingSVAlarmTimer.Interval = 10 * 1000;
                                m_InterpolatingSVAlarmTimer.Start();
                            }
                        }
                    }
                }
                else
                {
                    // We need to fill in using the closest available soundspeed
                    if (next != null)
                    {
                        // Think this would have to be the first point
                        soundSpeed = next.SoundSpeed;
                        // Reached when the very first sample is already deeper than the request.
                        // The mean-speed methods use this flag to start integrating at the first
                        // sample instead of at the requested depth.
                        bTooShallow = true;
                    }
                }
            }

            return soundSpeed; 
        }

        /// <summary>
        /// Thickness-weighted mean speed between two depths by trapezoids: each layer adds its
        /// midpoint speed times its thickness, and the total is divided by the summed thickness.
        /// With samples 0 m 1500, 10 m 1490 and 20 m 1480, the span 0 to 20 m gives (1495·10 +
        /// 1485·10)/20 = 1490. bTooShallow reports whether either end lay above the first sample.
        /// </summary>
        private double GetWeightedArithmeticMeanSoundSpeed(double depth1, double depth2, out bool bTooShallow)
        {
            double meanSoundSpeed;

            double avgSoundSpeed = Double.NaN;
            double previousDepth = Double.NaN;

            //order the depths so result is positive i.e. depth 1 is shallower than depth2
            if (depth1 > depth2)
            {
                double temp = depth1;
                depth1 = depth2;
                depth2 = temp;
            }

            if (depth1 != depth2)
            {
                bool bTooShallow1, bTooShallow2;
                double speed1 = GetSoundSpeedFromProfile(depth1, out bTooShallow1);
                bTooShallow = bTooShallow1;
                double speed2 = GetSoundSpeedFromProfile(depth2, out bTooShallow2);
                bTooShallow = bTooShallow | bTooShallow2;

                // Both ends above the profile leave no layers, so the speed returned for depth1,
                // which is the first sample's speed, is used.
                bool allTooShallow = (bTooShallow1 && bTooShallow2);                
                if (!allTooShallow)
                {
                    // Step 1) Gather all of the profile entries that fall between these two points
                    int nIndex1 = 0;
                    int nIndex2 = 0;
                    
                    GetProfileRange(depth1, depth2, out nIndex1, out nIndex2);
                    double depth, speed, thickness, avgSpeed, avgDepth;                                       
                    bool bUsedLastOne;
                    double AvgDepthTotal = 0.0;
                    double ThicknessTotal = 0.0;

                    bUsedLastOne = false;
                    bool firstone = true;

                    // An in-profile depth1 is the top of the first layer; otherwise the first
                    // sample in range is.
                    if (!bTooShallow1)
                    {
                        previousDepth = depth1;
                        avgSoundSpeed = speed1;
                        firstone = false;
                    }

                    // Step 2) Trapezoidal integration!
                    for (int i = nIndex1; i <= nIndex2; i++)
                    {
                        ISSProfileSample sample = SoundSpeedProfileSamples[Math.Min(i, SoundSpeedProfileSamples.Count - 1)];
                        depth = sample.Depth;
                        speed = sample.SoundSpeed;

                        // If this is the end point, set to requested value
                        if (i == nIndex2)
                        {
                            // The stop sample's point is replaced by the end point. So with
                            // samples at 0, 10, 20 and 30 m and depths 5 to 25, the range is
                            // indices 1 to 3, and the layers are 5–10, 10–20 and 20–25.
                            depth = depth2;
                            speed = speed2;
                            bUsedLastOne = true;
                        }

                        if (!firstone)
                        {
                            avgSpeed = ((speed - avgSoundSpeed) / 2) + avgSoundSpeed;
                            avgDepth = depth - previousDepth;
                            AvgDepthTotal += avgSpeed * avgDepth;
                            ThicknessTotal += avgDepth;
                        }
                        else
                        {
                            firstone = false;

                            // If we only have one sample, then use that time instead                        
                            if (bUsedLastOne)
                            {
                                // When the first sample processed is also the stop point, there is
                                // no layer, and its speed stands as the result with zero total
                                // thickness.
                                AvgDepthTotal = speed;
                            }
                        }

                        previousDepth = depth;
                        avgSoundSpeed = speed;
                        
                    }

                    // Zero thickness returns AvgDepthTotal directly, which holds the single
                    // end-point speed in the case above.
                    if (ThicknessTotal != 0)
                    {                   
                        meanSoundSpeed = AvgDepthTotal / ThicknessTotal;
                    }
                    else
                    {
                        meanSoundSpeed = AvgDepthTotal;
                    }
                }
                else
                {
                    meanSoundSpeed = GetSoundSpeedFromProfile(depth1, out bTooShallow);
                }
            }
            else
            {
                

                // Single sample basically
                meanSoundSpeed = GetSoundSpeedFromProfile(depth1, out bTooShallow);
            }
            
            return meanSoundSpeed;
        }

        public double GetProfileMaxDepth()
        {
            // Scans all samples regardless of order. Starting at 0 means an empty profile, or one
            // with only negative depths, returns 0.
            double maxDepth = 0.0;

            //For each point in the profile
            foreach (ISSProfileSample sample in SoundSpeedProfileSamples)
            {
                if(sample.Depth > maxDepth)
                    maxDepth = sample.Depth;
            }

            return maxDepth;
        }

       

        /// <summary>
        /// Assumes samples in increasing depth. nIndex1 becomes the first sample at or deeper than
        /// depth1, and nIndex2 the first sample at or deeper than depth2; when nothing matches
        /// nIndex1 defaults to the first index and nIndex2 to one past the last index.
        /// </summary>
        private void GetProfileRange(double depth1, double depth2, out int nIndex1, out int nIndex2)
        {
            nIndex1 = -1;
            nIndex2 = -1;

            for(int i = 0; i < SoundSpeedProfileSamples.Count;i++)
            {
                if (SoundSpeedProfileSamples[i].Depth >= depth1 && nIndex1 == -1)
                    nIndex1 = i;

                if (SoundSpeedProfileSamples[i].Depth >= depth2 && nIndex2 == -1)
                    nIndex2 = i;
            }

            if (nIndex1 == -1)
                nIndex1 = 0;
            
            if (nIndex2 == -1)
                nIndex2 = SoundSpeedProfileSamples.Count;

            // Make sure that we have a right answer
            if (nIndex1 > nIndex2)
            {
                // An inverted range raises the stop index to the start. For example, samples at 0,
                // 10 and 20 with depths 12 to 15 give 2 and 2, so the single
                // layer runs 12 to 15.
                nIndex2 = nIndex1;
            }           
        }

                
        #endregion

    }
}

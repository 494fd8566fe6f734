/*
 * Declares the contracts for an underwater sound-speed profile, its samples and a profile-change
 * event. ISoundSpeedProfile holds a header, a file name and a list of ISSProfileSample records.
 * ITrackerSoundSpeedProfile repeats those members, exposes an ISoundSpeedProfile property, and
 * adds XML exchange, sound-speed queries by depth and change subscriptions.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.SSProfile
{
    /// <summary>
    /// Carries no data, so handlers learn only that a change happened and must read the profile
    /// itself.
    /// </summary>
    [Serializable]
    public class SoundSpeedProfileChangedEventArgs : EventArgs
    {
        //Constructor
        public SoundSpeedProfileChangedEventArgs()
        {
        }
    }
    public interface ISSProfileSample
    {
        double Depth { get; set; }
        double SoundSpeed { get; set; }
        double Salinity { get; set; }
        double Temperature { get; set; }
    }

    public interface ISoundSpeedProfile
    {
        bool IsPresent { get; }
        string FileName { get; set; }
        List<string> Header { get; set; }
        List<ISSProfileSample> SoundSpeedProfileSamples { get; set; }
        void Clear();

        bool Save(string sFilePath);

        /// <summary>
        /// A C# out parameter must be assigned on every normal return, so callers always get a
        /// status text alongside the success flag.
        /// </summary>
        bool Load(string sFilePath, out string status);

        void AddSample(ISSProfileSample ISample);

        /// <summary>
        /// Takes the four values directly, for callers that have no sample object.
        /// </summary>
        void AddSample(double dDepth, double dSoundSpeed, double dSalinity, double dTemp);

    }

    public interface ITrackerSoundSpeedProfile
    {
        ISoundSpeedProfile SoundSpeedProfile { get; set; }
        bool IsPresent { get; }
        string FileName { get; set; }
        List<string> Header { get; set; }
        List<ISSProfileSample> SoundSpeedProfileSamples { get; set; }
        void Clear();

        bool Save(string sFilePath);

        bool Load(string sFilePath, out string status);

        void AddSample(double dDepth, double dSoundSpeed, double dSalinity, double dTemp);

        string SaveToXML();

        void LoadFromXML(string XmlStr);

        double GetSoundSpeedAtDepth(double depth);

        /// <summary>
        /// The parameterless overloads below take no depth range.
        /// </summary>
        double GetWeightedArithmeticMeanSoundSpeed(double depth1, double depth2);

        double GetRefractedMeanSoundSpeed(double depth1, double depth2, double rayConstant);

        double GetWeightedArithmeticMeanSoundSpeed();

        double GetRefractedMeanSoundSpeed(double dRayConstant);

        void SubscribeTo_SSProfileChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_SSProfileChanged(BaseSuperDelegate del);
    }
}

/*
 * Describes one live observation feed as a source frame, an observation type and subtype, and an
 * optional frame it is measured against, and carries each delivered sample together with that
 * description. ObservationSubscriptionSource compares by value, so two separately built instances
 * with the same four fields are equal and hash alike. It also writes its fields to, and reads them
 * from, a caller-supplied XML element. ObservationDataEventArgs bundles a source with a timestamp
 * and a value array, and exposes them read-only after construction.
 */
using System;
using System.Xml;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    [Serializable]
    public class ObservationSubscriptionSource
    {
        #region Public propeties

        public ReferenceFrameUID ObservationSourceUID { get; set; } 

        public EObservationType ObservationType { get; set; }

        public EObservationSubType ObservationSubType { get; set; }

        public ReferenceFrameUID WithRespectToUID  { get; set; } // can send null if not available

        #endregion 

        /// <summary>
        /// These defaults match the fallbacks LoadXML uses for absent enum attributes.
        /// </summary>
        public ObservationSubscriptionSource()
        {
            ObservationSourceUID = null;
            ObservationType = EObservationType.Unknown;
            ObservationSubType = EObservationSubType.NA;
            WithRespectToUID = null;
        }

        public ObservationSubscriptionSource(ReferenceFrameUID sourceUID, EObservationType observationType, EObservationSubType observationSubType, ReferenceFrameUID withRespectToUID)
        {
            ObservationSourceUID = sourceUID;
            ObservationType = observationType;
            ObservationSubType = observationSubType;
            WithRespectToUID = withRespectToUID;
        }

        /// <summary>
        /// Equality is by value over all four fields, with two null UIDs in the same slot counting
        /// as equal. The casts make each == bind statically to the operator for BaseUID.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool bResult = false;
            if (obj != null && obj is ObservationSubscriptionSource)
            {
                ObservationSubscriptionSource oss2 = obj as ObservationSubscriptionSource;
                bResult =  ((BaseUID)this.ObservationSourceUID == (BaseUID)oss2.ObservationSourceUID
                && this.ObservationType == oss2.ObservationType && this.ObservationSubType == oss2.ObservationSubType
                && (BaseUID)this.WithRespectToUID == (BaseUID)oss2.WithRespectToUID);
            }
            return bResult;
        }


        /// <summary>
        /// Combines the parts with XOR and skips a null UID, so it adds nothing. For example, a
        /// source with both UIDs null hashes to just the type hash XOR the subtype hash. Because
        /// XOR ignores order, swapping the two UIDs gives the same hash, while Equals still tells
        /// the two apart.
        /// </summary>
        public override int GetHashCode()
        {
            int iResult = 0;
            if ((BaseUID)ObservationSourceUID != (BaseUID)null)
            {
               iResult = ObservationSourceUID.GetHashCode();
            }
            iResult ^= ObservationType.GetHashCode();
            iResult ^= ObservationSubType.GetHashCode();
            if ((BaseUID)WithRespectToUID != (BaseUID)null)
            {
                iResult ^= WithRespectToUID.GetHashCode();
            }
            return iResult;
        }

        #region Save and Load XML

        /// <summary>
        /// Writes the two enums and the two UIDs as named entries on the given element, and returns
        /// without writing anything when the element is null. The entry names must match those read
        /// in LoadXML, or saved data will not load back.
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement observationSubscriptionSourceElement)
        {
            if (observationSubscriptionSourceElement == null) return;

            //enums
            XMLHelper.SaveEnumAttribute<EObservationType>(ref doc, ref observationSubscriptionSourceElement, "ObservationType", this.ObservationType);
            XMLHelper.SaveEnumAttribute< EObservationSubType>(ref doc, ref observationSubscriptionSourceElement, "ObservationSubType", this.ObservationSubType);
           
            // UIDs
            BaseUID.SaveUIDToXML(ref doc, ref observationSubscriptionSourceElement, "ObservationSourceUID", this.ObservationSourceUID);
            BaseUID.SaveUIDToXML(ref doc, ref observationSubscriptionSourceElement, "WithRespectToUID", this.WithRespectToUID);
        }

        /// <summary>
        /// A null element leaves every property as it was. Absent enum attributes fall back to
        /// Unknown and NA, and a loaded UID that is not a ReferenceFrameUID becomes null through
        /// the as cast.
        /// </summary>
        public void LoadXML(XmlElement observationSubscriptionSourceElement)
        {
            if (observationSubscriptionSourceElement == null) return;

            //enums
           this.ObservationType = XMLHelper.LoadEnumAttribute<EObservationType>(observationSubscriptionSourceElement, "ObservationType", EObservationType.Unknown);
           this.ObservationSubType = XMLHelper.LoadEnumAttribute<EObservationSubType>(observationSubscriptionSourceElement, "ObservationSubType", EObservationSubType.NA);

            // UID
            this.ObservationSourceUID = BaseUID.LoadUIDFromXML(observationSubscriptionSourceElement, "ObservationSourceUID") as ReferenceFrameUID;
            this.WithRespectToUID = BaseUID.LoadUIDFromXML(observationSubscriptionSourceElement, "WithRespectToUID") as ReferenceFrameUID;
        }
        #endregion Save and Load XML
    }

    [Serializable]
    public class ObservationDataEventArgs : EventArgs
    {
        #region Data members

        private ObservationSubscriptionSource m_Source;
        private CommonTime m_TimeStamp = CommonTime.MinValue;
        /// <summary>
        /// The array is kept by reference as passed in, so later changes to the caller's array show
        /// through Values.
        /// </summary>
        private double[] m_Values;

        #endregion Data members

        #region Public properties

        public ObservationSubscriptionSource Source
        {
            get { return m_Source; }
        }
        public CommonTime TimeStamp
        {
            get { return m_TimeStamp; }
        }
        public double[] Values
        {
            get { return m_Values; }
        }
        #endregion Public properties

        #region Constructors

        public ObservationDataEventArgs(ObservationSubscriptionSource oss, CommonTime timeStamp, double[] values)
        {
            this.m_Source = oss;
            this.m_TimeStamp = timeStamp;
            this.m_Values = values;
        }
        /// <summary>
        /// Wraps a single reading in a one-element array, so 12.5 arrives as Values = {12.5} and
        /// the consumer reads it as Values[0].
        /// </summary>
        public ObservationDataEventArgs(ObservationSubscriptionSource oss, CommonTime timeStamp, double value)
        {
            this.m_Source = oss;
            this.m_TimeStamp = timeStamp;
            this.m_Values = new double[1];
            this.m_Values[0] = value;
        }

        #endregion Constructors
    }
}

/*
 * Maps an observation's interface type and the name of one of its values to a shared axis
 * description: the plot's lower bound, span, decimal places and label. AxisTypes holds one
 * instance of each registered axis kind and asks each one, in a fixed order, whether it supports
 * the type and name pair. The first axis that does is returned, and null is returned if none does.
 * Each concrete AxisType fills the inherited lookup list in its constructor, and the base Supports
 * scans that list. The top of each axis follows as Min plus Span.
 */
using System;
using System.Collections.Generic;

using Ixmebex.Observations;

namespace Ixmebex.UIControls
{
    [Serializable]
    public static class AxisTypes
    {
        /// <summary>
        /// These instances are created once, when the class is first used, and are shared by every
        /// caller, so GetAxisType returns the same object each time for a given axis kind.
        /// </summary>
        private static DepthAltitudeAxisType    m_DepthAxisType =       new DepthAltitudeAxisType();
        private static GridPositionAxisType     m_GridPositionAxisType = new GridPositionAxisType();
        private static HeadingAxisType          m_HeadingAxisType =     new HeadingAxisType();
        private static LatLongAxisType          m_LatLongAxisType =     new LatLongAxisType();
        private static PitchRollAxisType        m_PitchRollAxisType =   new PitchRollAxisType();
        private static SignalNoiseRatioAxisType m_SignalNoiseAxisType = new SignalNoiseRatioAxisType();
        private static StandardDeviationAxisType m_StandardDeviationAxisType = new StandardDeviationAxisType();
        private static TravelTimeAxisType       m_TTAxisType =          new TravelTimeAxisType();

        /// <summary>
        /// Tries each registered axis in the order below and returns the first whose list holds an
        /// exact match for both the type and the name. No pair appears in two registered lists, so
        /// the order only matters if a pair is added twice. For example, (IGridPositionObs, "Z") is
        /// matched by the depth axis at once. (IGridPositionObs, "HorizontalPositionSD") fails the
        /// depth, grid, heading, lat/long, pitch/roll and SNR checks before the standard deviation
        /// axis matches it.
        /// </summary>
        public static AxisType GetAxisType(Type observationType, string observationSubType)
        {
            if (m_DepthAxisType.Supports(observationType, observationSubType))
            {
                return m_DepthAxisType;
            }
            else if (m_GridPositionAxisType.Supports(observationType, observationSubType))
            {
                return m_GridPositionAxisType;
            }
            else if (m_HeadingAxisType.Supports(observationType, observationSubType))
            {
                return m_HeadingAxisType;
            }
            else if (m_LatLongAxisType.Supports(observationType, observationSubType))
            {
                return m_LatLongAxisType;
            }
            else if (m_PitchRollAxisType.Supports(observationType, observationSubType))
            {
                return m_PitchRollAxisType;
            }
            else if (m_SignalNoiseAxisType.Supports(observationType, observationSubType))
            {
                return m_SignalNoiseAxisType;
            }
            else if (m_StandardDeviationAxisType.Supports(observationType, observationSubType))
            {
                return m_StandardDeviationAxisType;
            }
            else if (m_TTAxisType.Supports(observationType, observationSubType))
            {
                return m_TTAxisType;
            }
            // Reached when no registered axis matches, for example for an unknown name or a
            // concrete observation class, so callers must handle a null result.
            return null;
        }
    }

    [Serializable]
    public abstract class AxisType
    {
        /// <summary>
        /// Pairs of observation type and value name that this axis accepts. Every subclass
        /// constructor must assign this list, because Supports iterates it without a null check and
        /// would throw otherwise.
        /// </summary>
        protected  List<ObservationTypeInfo> m_ObservationTypeInfoList;


        /// <summary>
        /// These defaults give a 0 to 100 axis with two decimals and an empty label to any subclass
        /// that does not override them.
        /// </summary>
        public virtual double Min { get { return 0.0; } }
        public virtual double Span { get { return 100.0; } }
        public virtual int DecimalPlaces { get { return 2; } }

        public virtual string Description { get { return string.Empty; } }

        /// <summary>
        /// Matches only when the passed Type is the same Type as a listed one, so a concrete class
        /// that implements a listed interface does not match. The name is compared with string
        /// equality, which is ordinal and case-sensitive, so "depth" does not match "Depth". The
        /// method returns at the first hit, and an empty list gives false.
        /// </summary>
        public virtual bool Supports(Type interfaceType, string obsName)
        {
            foreach (ObservationTypeInfo otypeInfo in m_ObservationTypeInfoList)
            {
                if ((otypeInfo.ObservationType == interfaceType) && (otypeInfo.ObservationSubType == obsName))
                {
                    return true;
                }
            }
            return false;
        }
    }

    [Serializable]
    public class DepthAltitudeAxisType : AxisType
    {
        /// <summary>
        /// The axis runs from -1000 up to -1000 + 11000 = 10000.
        /// </summary>
        public override double Min { get { return -1000.0; } }
        public override double Span { get { return 11000.0; } }
        public override int DecimalPlaces { get { return 2; } }

        public override string Description { get { return "Depth / Alt"; } }

        public DepthAltitudeAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            // Vertical values from three interfaces share this axis: altitude from the lat/long
            // interface, depth from the depth interface, and Z or depth from the grid position
            // interface.
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(ILatLongObs),   "Altitude"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IDepthObs),     "Depth"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "Z"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "Depth"));
        }
    }

    [Serializable]
    public class GridPositionAxisType : AxisType
    {
        /// <summary>
        /// The axis covers -90 to -90 + 180 = 90, the same bounds as the latitude/longitude axis
        /// but with two decimals instead of six.
        /// </summary>
        public override double Min { get { return -90.0; } }
        public override double Span { get { return 180.0; } }
        public override int DecimalPlaces { get { return 2; } }

        public override string Description { get { return "Grid Position"; } }

        public GridPositionAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            // Only these four names match. Other grid position values, such as Z, depth and the SD
            // values, are matched by the depth and standard deviation axes.
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "X"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "Y"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "Eastings"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "Northings"));
        }
    }

    [Serializable]
    public class HeadingAxisType : AxisType
    {
        public override double Min { get { return 0.0; } }
        /// <summary>
        /// The axis covers 0 to 0 + 359 = 359.
        /// </summary>
        public override double Span { get { return 359.0; } }
        public override int DecimalPlaces { get { return 2; } }

        public override string Description { get { return "Heading"; } }

        public HeadingAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IHeadingObs), "Heading"));
        }
    }

    [Serializable]
    public class LatLongAxisType : AxisType
    {
        /// <summary>
        /// The axis runs from -90 to 90 with six decimals, and both latitude and longitude share
        /// it.
        /// </summary>
        public override double Min { get { return -90.0; } }
        public override double Span { get { return 180.0; } }
        public override int DecimalPlaces { get { return 6; } }

        public override string Description { get { return "Lat / Lon"; } }

        public LatLongAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(ILatLongObs), "Latitude"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(ILatLongObs), "Longitude"));
        }
    }

    [Serializable]
    public class PitchRollAxisType : AxisType
    {
        /// <summary>
        /// The range is symmetric about zero: -45 + 90 = 45 at the top.
        /// </summary>
        public override double Min { get { return -45.0; } }
        public override double Span { get { return 90.0; } }
        public override int DecimalPlaces { get { return 2; } }

        public override string Description { get { return "Pitch / Roll"; } }

        public PitchRollAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IPitchRollObs), "Pitch"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IPitchRollObs), "Roll"));
        }
    }

    [Serializable]
    public class SignalNoiseRatioAxisType : AxisType
    {
        /// <summary>
        /// This repeats the base range of 0 to 100 but shows three decimals instead of two.
        /// </summary>
        public override double Min { get { return 0.0; } }
        public override double Span { get { return 100.0; } }
        public override int DecimalPlaces { get { return 3; } }

        public override string Description { get { return "SNR"; } }

        public SignalNoiseRatioAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
        }
    }

    [Serializable]
    public class StandardDeviationAxisType : AxisType
    {
        /// <summary>
        /// The axis runs from 0 to 0 + 10 = 10 with three decimals.
        /// </summary>
        public override double Min { get { return 0.0; } }
        public override double Span { get { return 10.0; } }
        public override int DecimalPlaces { get { return 3; } }

        public override string Description { get { return "Std Deviation"; } }

        public StandardDeviationAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            // SD values from three interfaces share this axis. HorizontalPositionSD is listed once
            // for each of two interfaces because a match needs both the type and the name.
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IHeadingObs), "HeadingSD"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(ILatLongObs), "HorizontalPositionSD"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "HorizontalPositionSD"));
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IGridPositionObs), "VerticalPositionSD"));
        }
    }

    [Serializable]
    public class TravelTimeAxisType : AxisType
    {
        /// <summary>
        /// The axis starts at 50 and ends at 50 + 19950 = 20000, with one decimal.
        /// </summary>
        public override double Min { get { return 50.0; } }
        public override double Span { get { return 19950.0; } }
        public override int DecimalPlaces { get { return 1; } }

        public override string Description { get { return "Travel Time"; } }

        public TravelTimeAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IRangeObs), "TravelTime"));
        }
    }

    [Serializable]
    public class DBVAxisType : AxisType
    {
        /// <summary>
        /// The axis covers -50 up to -50 + 50 = 0, so every visible value is zero or below.
        /// </summary>
        public override double Min { get { return -50.0; } }
        public override double Span { get { return 50.0; } }
        public override int DecimalPlaces { get { return 1; } }

        public override string Description { get { return "Amplitude DBV"; } }

        public DBVAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            // Only the DBV value of a range observation matches here.
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IRangeObs), "DBV"));
        }
    }

    [Serializable]
    public class SNRAxisType : AxisType
    {
        /// <summary>
        /// The range is 0 to 100 at one decimal place, matched by the SNR value of a range
        /// observation.
        /// </summary>
        public override double Min { get { return 0.0; } }
        public override double Span { get { return 100.0; } }
        public override int DecimalPlaces { get { return 1; } }

        public override string Description { get { return "Signal to Noise Ratio"; } }

        public SNRAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            // The name is compared case-sensitively, so only the exact text "SNR" on IRangeObs is
            // accepted.
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IRangeObs), "SNR"));
        }
    }

    [Serializable]
    public class IFLAxisType : AxisType
    {
        /// <summary>
        /// The top is -5 + 100 = 95, which leaves a small band below zero visible.
        /// </summary>
        public override double Min { get { return -5.0; } }
        public override double Span { get { return 100.0; } }
        public override int DecimalPlaces { get { return 1; } }

        public override string Description { get { return "Interference Level"; } }

        public IFLAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IRangeObs), "IFL"));
        }
    }

    [Serializable]
    public class XCAxisType : AxisType
    {
        /// <summary>
        /// The same -5 to 95 range, at one decimal, is used as for the interference level axis.
        /// </summary>
        public override double Min { get { return -5.0; } }
        public override double Span { get { return 100.0; } }
        public override int DecimalPlaces { get { return 1; } }

        public override string Description { get { return "Cross Correlation"; } }

        public XCAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            // Only the XC value of a range observation matches here.
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IRangeObs), "XC"));
        }
    }

    [Serializable]
    public class JxJyJzAxisType : AxisType
    {
        /// <summary>
        /// Min is the negative of the constant that is doubled for Span, so the axis is centred on
        /// zero and its top is the positive of that constant. The label reports a 1.0e+3 scale, but
        /// no scaling is applied in this class.
        /// </summary>
        public override double Min { get { return -0.769230769230769230770; } }
        public override double Span { get { return 0.769230769230769230770 * 2.0; } }
        public override int DecimalPlaces { get { return 3; } }

        public override string Description { get { return "Jx / Jy / Jz x 1.0e+3"; } }

        public JxJyJzAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IRangeObs), "JxJy"));
        }
    }

    [Serializable]
    public class QJSumAxisType : AxisType
    {
        /// <summary>
        /// The axis runs from 0 to 3 with three decimals. The label reports a 1.0e+12 scale, which
        /// this class does not apply.
        /// </summary>
        public override double Min { get { return 0.0; } }
        public override double Span { get { return 3.0; } }
        public override int DecimalPlaces { get { return 3; } }

        public override string Description { get { return "QJSum x 1.0e+12"; } }

        public QJSumAxisType()
        {
            m_ObservationTypeInfoList = new List<ObservationTypeInfo>();
            m_ObservationTypeInfoList.Add(new ObservationTypeInfo(typeof(IRangeObs), "QJSum"));
        }
    }

    [Serializable]
    public class ObservationTypeInfo
    {
        /// <summary>
        /// Both fields are set once in the constructor and exposed read-only, so an entry cannot
        /// change after it is added to a lookup list.
        /// </summary>
        private Type   m_ObservationType;
        private string m_ObservationSubType;

        public Type ObservationType { get { return m_ObservationType; } }
        public string ObservationSubType { get { return m_ObservationSubType; } }

        /// <summary>
        /// Neither argument is checked. Whatever is passed is compared as-is by Supports.
        /// </summary>
        public ObservationTypeInfo(Type observationType, string observationSubType)
        {
            m_ObservationType = observationType;
            m_ObservationSubType = observationSubType;
        }
    }
}

/*
 * Gathers one recording's acoustic fixes and satellite position fixes into two time-ordered lists,
 * and turns them into the general records the rest of the program works with. The importer fills
 * the lists through AddV5AcousticRecord and AddV5PositionRecord, then calls Split repeatedly to
 * cut the recording at long acoustic gaps. ExtractAcousticData copies acoustic fixes with the
 * satellite lag added to their times. ExtractPositionData interpolates a vessel position at each
 * of those lag-corrected times. ExportIt and the XML constructor save and reload both lists under
 * matching element names.
 */
using System;
using System.Xml;


namespace CASIUS
{
    public class V5DataSet : DataSet
    {
        /// <summary>
        /// Both lists are filled only through OrderedArrayList.Insert. Split and
        /// ExtractPositionData read them from index 0 upward and depend on ascending time order.
        /// </summary>
        private OrderedArrayList m_V5AcousticData;
        private OrderedArrayList m_V5PositionData;
        /// <summary>
        /// Taken from the mission header line and copied to pieces made by Split; ExportIt does not
        /// write it.
        /// </summary>
        private System.DateTime m_V5StartTime;

        public V5DataSet()
        {
            m_V5AcousticData = new OrderedArrayList();
            m_V5PositionData = new OrderedArrayList();
            m_V5StartTime = DateTime.MinValue;
        }

        /// <summary>
        /// Each list is created when its container element is found, then refilled record by record
        /// through the Add methods, so loaded data keeps the same ordering as imported data.
        /// </summary>
        public V5DataSet(XmlElement element, XmlDocument document) : base(element, document)
        {
            foreach (XmlElement ChildElement in element.ChildNodes)
            {
                //Get the name of the child node.
                if (ChildElement.Name.Equals("AcousticData"))
                {
                    m_V5AcousticData = new OrderedArrayList();

                    foreach (XmlElement AcousticDataElement in ChildElement.ChildNodes)
                    {
                        if (AcousticDataElement.Name.Equals("AcousticRecord"))
                        {
                            V5AcousticRecord Acoustic5Data = new V5AcousticRecord(AcousticDataElement, document);
                            AddV5AcousticRecord(Acoustic5Data);
                        }
                    }
                }

                if (ChildElement.Name.Equals("PositionData"))
                {
                    m_V5PositionData = new OrderedArrayList();

                    foreach (XmlElement V5PositionDataElement in ChildElement.ChildNodes)
                    {
                        if (V5PositionDataElement.Name.Equals("PositionRecord"))
                        {
                            V5PositionRecord GPSData = new V5PositionRecord(V5PositionDataElement, document);
                            AddV5PositionRecord(GPSData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Type attribute V5 marks the element as this kind of data set. base.ExportIt adds the
        /// shared fields before the two record containers.
        /// </summary>
        public override void ExportIt(XmlElement element, XmlDocument document)
        {
            // Set up a node to describe a V5 Data set
            XmlElement DataElement = document.CreateElement("DataSet");
            XmlAttribute DataType = document.CreateAttribute("Type");
            DataType.InnerText = "V5";
            DataElement.SetAttributeNode(DataType);

            base.ExportIt(DataElement, document);

            // Set up a node for the Acoustic data records
            XmlElement AcousticRecordElement = document.CreateElement("AcousticData");

            foreach (V5AcousticRecord AcousticRec in m_V5AcousticData)
            {
                AcousticRec.ExportIt(AcousticRecordElement, document);
            }

            DataElement.AppendChild(AcousticRecordElement);

            // Set up a node for the Position data records
            XmlElement PositionRecordElement = document.CreateElement("PositionData");

            foreach (V5PositionRecord PositionRec in m_V5PositionData)
            {
                PositionRec.ExportIt(PositionRecordElement, document);
            }

            DataElement.AppendChild(PositionRecordElement);

            element.AppendChild(DataElement);
        }

        public override void ExtractAcousticData(Settings settings)
        {
            //Clear the acoustic data
            ClearAcousticData();

            // DGPS_Lag is in seconds: times 1000 gives milliseconds, and times 10000 more gives
            // 100 ns ticks, so a lag of 0.25 s becomes 2,500,000 ticks.
            TimeSpan GPSLag = double.IsNaN(settings.DGPS_Lag) ? new TimeSpan(0) : new TimeSpan((long)(settings.DGPS_Lag * 1000.0 * 10000.0));

            foreach (V5AcousticRecord acrec in m_V5AcousticData)
            {
                //The resulting acoustic records will have the correct GPS Lag applied to them
                DateTime AcousticTime = acrec.Time + GPSLag;
                // A record is left out when x, y or d is NaN (the importer's mark for missing raw
                // values) or its quality is NaN; nothing else is checked.
                if (!double.IsNaN(acrec.x) &&
                    !double.IsNaN(acrec.y) &&
                    !double.IsNaN(acrec.d) &&
                    !double.IsNaN(acrec.Quality))
                {
                    //Create a Offset Acoustic Record
                    GeneralAcousticRecord Record = new GeneralAcousticRecord(
                        AcousticTime,
                        acrec.SlantRange,
                        acrec.x,
                        acrec.y,
                        acrec.d,
                        acrec.Pitch,
                        acrec.Roll,
                        acrec.Heading,
                        acrec.Quality);
                    AddGeneralAcousticRecord(Record);
                }
            }
        }

        public override void ExtractPositionData(Settings settings)
        {
            //Clear the position data
            ClearPositionData();

            // A indexes acoustic records and P the earlier fix of a pair. Both only move forward,
            // so the pass is a single merge over the two sorted lists.
            int A = 0;
            int P = 0;

            TimeSpan TwoMinutes = new TimeSpan(0, 2, 0);
            TimeSpan GPSLag = new TimeSpan(0);

            // A NaN lag is treated as no lag.
            if (!double.IsNaN(settings.DGPS_Lag))
            {
                GPSLag = new TimeSpan((long)(settings.DGPS_Lag * 1000.0 * 10000.0));
            }

            // The loop stops when acoustic records run out or fewer than two fixes remain from P
            // on. Acoustic records later than the last fix get no position.
            while (A < m_V5AcousticData.Count && P + 1 < m_V5PositionData.Count)
            {
                V5AcousticRecord AcousticRecord = m_V5AcousticData[A] as V5AcousticRecord;
                V5PositionRecord PositionRecord = m_V5PositionData[P] as V5PositionRecord;
                V5PositionRecord PositionRecordNext = m_V5PositionData[P + 1] as V5PositionRecord;
                DateTime TrueAcousticTime = AcousticRecord.Time + GPSLag;
                // If the acoustic time lies beyond the next fix, the pair is too early and P
                // advances. Otherwise this acoustic record is done, whether or not a position was
                // made.
                if (TrueAcousticTime <= (PositionRecordNext).Time)
                {
                    // Acoustic times before the current fix, such as those before the first fix,
                    // get no position.
                    if ((TrueAcousticTime >= (PositionRecord).Time))
                    {
                        //Base the Interpolation ratio on true times
                        if (((PositionRecordNext).Time - (PositionRecord).Time) < TwoMinutes)
                        {
                            // Linear interpolation by time fraction: with fixes at 0 s (E 100) and
                            // 2 s (E 104) and an acoustic time of 0.5 s, Ratio is 0.25 and E is
                            // 101.
                            double Ratio = (TrueAcousticTime - (PositionRecord).Time).TotalSeconds / ((PositionRecordNext).Time - (PositionRecord).Time).TotalSeconds;
                            //Add an interpolated position
                            double E = PositionRecord.E + (Ratio * (PositionRecordNext.E - PositionRecord.E));
                            double N = PositionRecord.N + (Ratio * (PositionRecordNext.N - PositionRecord.N));
                            GeneralPositionRecord Record = new GeneralPositionRecord(TrueAcousticTime, E, N);
                            AddGeneralPositionRecord(Record);
                            // Widens the data set's easting and northing ranges to include each
                            // interpolated position.
                            m_pos_E_limits.Check(E);
                            m_pos_N_limits.Check(N);
                        }
                    }
                    A++;
                }
                else
                {
                    P++;
                }
            }
        }


        public void AddV5AcousticRecord(V5AcousticRecord ar)
        {
            m_V5AcousticData.Insert(ar as IComparable);
        }


        public void AddV5PositionRecord(V5PositionRecord pr)
        {
            m_V5PositionData.Insert(pr as IComparable);
        }

        /// <summary>
        /// Cuts at most one piece per call. At the first pair of neighbouring acoustic records at
        /// least SplitTimeDifference apart, every record before the gap moves to newdata and this
        /// set keeps the rest. It returns false with newdata null when there are fewer than two
        /// acoustic records or no such gap, so the caller can loop until false.
        /// </summary>
        public bool Split(out V5DataSet newdata, TimeSpan SplitTimeDifference)
        {
            newdata = null;
            if (m_V5AcousticData.Count < 2) { return (false); }

            bool HasSplit = false;
            V5AcousticRecord Last = m_V5AcousticData[0] as V5AcousticRecord;
            for (int i = 1; i < m_V5AcousticData.Count; ++i)
            {
                V5AcousticRecord ar = m_V5AcousticData[i] as V5AcousticRecord;
                if ((ar.Time - Last.Time) < SplitTimeDifference)
                {
                    Last = ar;
                    continue;
                }
                else
                {
                    HasSplit = true;
                    newdata = new V5DataSet();
                    // The earlier piece keeps the header fields, file name and original start
                    // time, and ends at the last record before the gap. This set now starts at the
                    // first record after the gap.
                    newdata.m_V5StartTime = m_V5StartTime;
                    newdata.m_sVesselName = m_sVesselName;
                    newdata.m_sUnits = m_sUnits;
                    newdata.m_fileinfo.StartTime = m_fileinfo.StartTime;
                    newdata.m_fileinfo.EndTime = Last.Time;
                    newdata.m_fileinfo.FileName = m_fileinfo.FileName;

                    m_fileinfo.StartTime = ar.Time;

                    // Removing index 0 i times moves exactly the records before the gap, in order,
                    // and keeps both acoustic counts in step.
                    for (int j = 0; j < i; ++j)
                    {
                        newdata.AddV5AcousticRecord(m_V5AcousticData[0] as V5AcousticRecord);
                        m_V5AcousticData.RemoveAt(0);
                        newdata.m_fileinfo.AcousticCount++;
                        m_fileinfo.AcousticCount--;
                    }

                    // relocate position data
                    TimeSpan HalfTime = new TimeSpan((ar.Time - Last.Time).Ticks / 2);
                    DateTime LastPlusHalf = Last.Time + HalfTime;
                    while (m_V5PositionData.Count > 0)
                    {
                        V5PositionRecord pr = m_V5PositionData[0] as V5PositionRecord;
                        if (pr.Time > LastPlusHalf) { break; }
                        newdata.AddV5PositionRecord(pr);
                        m_V5PositionData.RemoveAt(0);
                        newdata.m_fileinfo.PositionCount++;
                        m_fileinfo.PositionCount--;
                    }

                    // Only the first gap is handled here; the next call finds later gaps in what
                    // remains.
                    break;
                }
            }
            return (HasSplit);
        }

        public DateTime V5StartTime
        {
            get { return m_V5StartTime; }
            set { m_V5StartTime = value; }
        }
    }
}

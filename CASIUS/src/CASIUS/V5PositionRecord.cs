/*
 * Satellite position fixes from these logs; both constructors hand everything to
 * GeneralPositionRecord unchanged.
 */
using System;
using System.Xml;

namespace CASIUS
{
    public class V5PositionRecord : GeneralPositionRecord
    {
        public V5PositionRecord(DateTime Time, double dE, double dN) : base(Time, dE, dN) { }

        public V5PositionRecord(XmlElement element, XmlDocument document) : base(element, document)
        {
        }
    }
}

/*
 * GraphObservation pairs one subscription source with a bounded history of plotted points,
 * dropping the oldest points first once the count passes the ring buffer size. Equality and hash
 * codes depend only on Source, so two observations with the same source match whatever points they
 * hold. UpdateDescriptions fills the vehicle, device and reference names from the subscription
 * proxy, and GetAxisDescription and GetChannelDescription read those names, so they return empty
 * names until UpdateDescriptions has run. SaveXML and LoadXML store the ring buffer size and the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
	[Serializable()]
	public class GraphObservation
	{
		String VehicleName {get;set;}
		String DeviceName {get;set;}
		String WithRespectToName {get;set;}

		// the specified n/Hz source of data (typically a MarkerDelay UID)
		public ObservationSubscriptionSource Source { get; set; }

		/// <summary>
		/// Oldest point sits at index 0 and newest at the end, because points are appended and
		/// trimmed from the front.
		/// </summary>
		List<PlotPoint> m_PlottedPoints = new List<PlotPoint>();

		int m_RingBufferSize;

		public List<PlotPoint> PlottedPoints
		{
			get
			{
				return m_PlottedPoints;
			}
		}

		public int RingBufferSize
		{
			set
			{
				m_RingBufferSize = value;
				// Shrinking the size trims at once: with 5 points, setting 3 removes the first two
				// so only the newest three remain.
				while (m_PlottedPoints.Count > m_RingBufferSize)
					m_PlottedPoints.RemoveAt(0);
			}
		}

		// ----------------------------------------------------
		public GraphObservation()
		{
			this.Source = null;
			// With a size of 0, AddPoint removes every point as soon as it is added until
			// RingBufferSize is set or LoadXML runs.
			this.m_RingBufferSize = 0;
			VehicleName = string.Empty;
			DeviceName = string.Empty;
			WithRespectToName= string.Empty;
		}

		// ----------------------------------------------------
		public GraphObservation(ObservationSubscriptionSource source, int ringBufferSize)
		{
			this.Source = source;
			this.m_RingBufferSize = ringBufferSize;
			VehicleName = string.Empty;
			DeviceName = string.Empty;
			WithRespectToName = string.Empty;
		}

		public override bool Equals(object obj)
		{
			bool retVal = false;
			if (obj != null)
			{
				if (obj is GraphObservation)
				{
					GraphObservation go = obj as GraphObservation;
					// Only Source is compared, which keeps Equals consistent with GetHashCode
					// below.
					retVal = (Source == go.Source);
				}
			}
			return retVal;
		}
		public override int GetHashCode()
		{
			return Source != null ? Source.GetHashCode() : 0;
		}

		// ----------------------------------------------------
		public void SaveXML(
			ref System.Xml.XmlDocument doc,
			ref System.Xml.XmlElement graphObservationsElement)
		{ 
			if(graphObservationsElement == null)
				return;

			System.Xml.XmlElement subscriptionSourceElement = doc.CreateElement("SubscriptionSource");
			graphObservationsElement.AppendChild(subscriptionSourceElement);
			// The size is written on the element passed in, not on the SubscriptionSource child,
			// which matches where LoadXML reads it.
			XMLHelper.SaveAttribute(ref doc, ref graphObservationsElement, "RingBufferSize", m_RingBufferSize);
			
			if (Source != null)
				Source.SaveXML(ref doc, ref subscriptionSourceElement);
		}

		// ----------------------------------------------------
		public void LoadXML(System.Xml.XmlElement graphObservationsElement)
		{
			if (graphObservationsElement == null)
				return;

			// A missing RingBufferSize attribute gives a size of 10000.
			m_RingBufferSize = XMLHelper.LoadAttribute(graphObservationsElement, "RingBufferSize", 10000);

			// select the SubscriptionSource element
			System.Xml.XmlElement subscriptionSourceElement = graphObservationsElement.SelectSingleNode("SubscriptionSource") as System.Xml.XmlElement;

			// Source is always replaced by a new instance here, even if one was set before.
			Source = new ObservationSubscriptionSource();
			Source.LoadXML(subscriptionSourceElement);
		}

		// ----------------------------------------------------
		public void AddPoint(PlotPoint pt)
		{
			// Adding then trimming means the count never exceeds m_RingBufferSize after this call
			// returns.
			this.m_PlottedPoints.Add(pt);

			while(this.m_PlottedPoints.Count > m_RingBufferSize)
			{
				this.m_PlottedPoints.RemoveAt(0);
			}
		}

		// ----------------------------------------------------
		public void UpdateDescriptions(IUISubscriptionProxy iSP)
		{
			// Expects Source to be set; a device's vehicle name is its parent frame's name, while
			// vehicles and waypoints take their own frame name.
			if (Source.ObservationSourceUID is VehicleReferenceFrameUID)
			{
				VehicleName = iSP.GetReferenceFrameName(Source.ObservationSourceUID);
				DeviceName = string.Empty;
			}
			else if (Source.ObservationSourceUID is DeviceUID)
			{
				VehicleName = iSP.GetReferenceFrameParentName(Source.ObservationSourceUID);
				DeviceName = iSP.GetReferenceFrameName(Source.ObservationSourceUID);
			}
			else if (Source.ObservationSourceUID is WayPointReferenceFrameUID)
			{
				VehicleName = iSP.GetReferenceFrameName(Source.ObservationSourceUID);
				DeviceName = string.Empty; ;
			}
			// WithRespectToName keeps its previous value when there is no WithRespectToUID.
			if (Source.WithRespectToUID != null)
			{
				WithRespectToName = iSP.GetReferenceFrameName(Source.WithRespectToUID);
			}
		}

		// ----------------------------------------------------
		public string GetAxisDescription()
		{
			string retVal = string.Empty;
			if (Source.ObservationSourceUID is VehicleReferenceFrameUID)
			{
				retVal = string.Format("{0} - {1} {2} wrt {3}", VehicleName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
			}
			else if (Source.ObservationSourceUID is BeaconDeviceUID)
			{
				retVal = string.Format("{0} - {1} {2} wrt {3}", DeviceName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
			}
			else if (Source.ObservationSourceUID is DeviceUID)
			{
				retVal = string.Format("{0} - {1} - {2}", VehicleName, DeviceName, Source.ObservationSubType);
			}
			else if (Source.ObservationSourceUID is WayPointReferenceFrameUID)
			{
				retVal = string.Format("{0} - {1} {2} wrt {3}", VehicleName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
			}
			// Any other source type yields an empty string.
			return retVal;
		}

		// ----------------------------------------------------
		public string GetChannelDescription()
		{
			string retVal = string.Empty;
			if (Source.ObservationSourceUID is VehicleReferenceFrameUID)
			{
				retVal = string.Format("{0} - {1} {2} wrt {3}", VehicleName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
			}
			else if (Source.ObservationSourceUID is WayPointReferenceFrameUID)
			{
				retVal = string.Format("{0} - {1} {2} wrt {3}", VehicleName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
			}
			else if (Source.ObservationSourceUID is BeaconDeviceUID)
			{
				retVal = string.Format("{0} - {1} {2} wrt {3}", DeviceName, Source.ObservationType, Source.ObservationSubType, WithRespectToName);
			}
			else if (Source.ObservationSourceUID is DeviceUID)
			{
				retVal = string.Format("{0} - {1} - {2}", VehicleName, DeviceName, Source.ObservationSubType);
			}
			return retVal;
		}
	}
}

/*
 * Reads a wand XML export. For each top-level "Node" element, the first attributes of the Value
 * elements under its first Response and first Current are joined into one reply text. Only values
 * carrying an SC:, FS:, VS:, CS: or GWT: marker are kept. When all five markers appear, the text
 * goes to the GWD reply parser. The result is whatever GWD_Command.ImportedBeacons holds
 * afterwards; any exception gives an empty list.
 */
using System.Collections.Generic;
using System.Xml;
using Ixmebex.DeviceManager.BeaconInterface;

public class IWandFileImporter
{
	private string m_sFilename = string.Empty;

	public IWandFileImporter(string sFileName)
	{
		m_sFilename = sFileName;
	}

	public List<LPTBeaconProperties> Import()
	{
		List<LPTBeaconProperties> beacons = new List<LPTBeaconProperties>();
		try
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, the loader does not fetch external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(m_sFilename);
			// Children of the root that are not elements, such as comments or text, are skipped.
			foreach (XmlNode child in doc.DocumentElement)
			{
				XmlElement node = child as XmlElement;
				if (node != null && node.Name == "Node")
				{
					XmlElement response = node.GetElementsByTagName("Response")[0] as XmlElement;
					XmlElement current = node.GetElementsByTagName("Current")[0] as XmlElement;
					List<XmlNodeList> valueLists = new List<XmlNodeList>();
					if (response != null)
					{
						valueLists.Add(response.GetElementsByTagName("Value"));
					}
					if (current != null)
					{
						valueLists.Add(current.GetElementsByTagName("Value"));
					}
					bool bHasSC = false;
					bool bHasFS = false;
					bool bHasVS = false;
					bool bHasCS = false;
					bool bHasGWT = false;
					string sReply = string.Empty;
					foreach (XmlNodeList values in valueLists)
					{
						foreach (XmlNode value in values)
						{
							XmlAttribute attribute = value.Attributes[0];
							// Each value is appended at most once, under the first marker it matches.
							if (attribute.Value.Contains("SC:"))
							{
								sReply += string.Copy(attribute.Value);
								bHasSC = true;
							}
							else if (attribute.Value.Contains("FS:"))
							{
								sReply += string.Copy(attribute.Value);
								bHasFS = true;
							}
							else if (attribute.Value.Contains("VS:"))
							{
								sReply += string.Copy(attribute.Value);
								bHasVS = true;
							}
							else if (attribute.Value.Contains("CS:"))
							{
								sReply += string.Copy(attribute.Value);
								bHasCS = true;
							}
							else if (attribute.Value.Contains("GWT:"))
							{
								sReply += string.Copy(attribute.Value);
								bHasGWT = true;
							}
						}
					}
					// A node missing any one of the five markers is skipped entirely.
					if (bHasSC & bHasFS & bHasVS & bHasCS & bHasGWT)
					{
						TypeIVCommandSet.GWD_Command.ParseDataReply(sReply);
					}
				}
			}
			// Beacons come from the static collection, which the parse calls above fill in.
			beacons.AddRange(TypeIVCommandSet.GWD_Command.ImportedBeacons());
		}
		catch
		{
			beacons.Clear();
		}
		return beacons;
	}
}

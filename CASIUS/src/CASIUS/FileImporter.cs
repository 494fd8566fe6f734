/*
 * Base for importers that read a file, using transceiver and beacon definitions, into m_DataList,
 * which callers then walk with Count and GetData. ErrorMessage holds text describing a failed
 * Load.
 */
using System.Collections;
using CASIUS;

namespace CASIUS
{
	public abstract class FileImporter
	{
		protected				ArrayList			m_DataList;
		private					string				m_sErrorMessage;
	
		public					abstract	bool	TestLine(string sLine);
		public					abstract	bool	Load(string SFilename, Transceivers Transceivers, Beacons Beacons);
	
		public string ErrorMessage
		{
			get{ return m_sErrorMessage;}
			set{ m_sErrorMessage = value;}
		}

		public FileImporter()
		{
			ErrorMessage				= "";
			m_DataList					= new ArrayList();
		}

		public object GetData(int	index)
		{
			return m_DataList[index];
		}
	
		public int Count()
		{
			return m_DataList.Count;
		}
	}
}

/*
 * Carries the files chosen for a job, with the last file taken as the job file.
 */
using System;
using System.Linq;

namespace Ixmebex.IDAT
{
	[Serializable()]
	public class SelectedJobEventArgs : EventArgs
	{
		#region Private Fields
		string m_JobFile ;
		string[] m_FileNames ;
		#endregion



		#region Constructors
		public SelectedJobEventArgs(string[] Files)
		{
			// An empty array leaves JobFile null.
			m_JobFile = Files.LastOrDefault() ;
			FileNames = Files;

		}

		#endregion

		#region Public members

		public string JobFile { get { return m_JobFile ; } set { m_JobFile = value ; } }
		public string[] FileNames { get { return m_FileNames ; } set { m_FileNames = value ; } }


		#endregion
	}
}

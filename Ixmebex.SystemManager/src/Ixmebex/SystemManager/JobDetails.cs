/*
 * Holds the name, description, version, modification time, template flag and UID that describe a
 * saved job, as a remotable object. Both constructors go through Initialise, so every field starts
 * with a defined value. The parameterised constructor then overwrites the four values it is given.
 */
using System;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
	/// <summary>
	/// Description of a Job
	/// </summary>
	public class JobDetails : EverlastingMarshalByRefObject, IJobFileDetails
	{
		string m_JobName;
		DateTime m_LastModified;
		string m_JobDescription;
		string m_Version;
		bool m_bJobCreatedFromTemplate;
		DataObjectUID m_JobUID;

		/// <summary>
		/// Create a empty JobDetails object
		/// </summary>
		public JobDetails()
		{
			Initialise();
		}

		/// <summary>
		/// Create a JobDetails object
		/// </summary>
		public JobDetails(string name, string description, string version, DateTime modified)
		{
			// Initialise runs first, so the UID is a new DataObjectUID and the modification time
			// is replaced by the given value. CreatedFromTemplate ends up false.
			Initialise();
			m_JobName = name;
			m_JobDescription = description;
			m_Version = version;
			m_LastModified = modified;
			m_bJobCreatedFromTemplate = false;
		}
		#region IJobFileDetails Members

		/// <summary>
		/// Name of the Job
		/// </summary>
		public string Name
		{
			get
			{
				return m_JobName;
			}
			set
			{
				m_JobName = value;
			}
		}

		/// <summary>
		/// Description of the job
		/// </summary>
		public string Description
		{
			get
			{
				return m_JobDescription;
			}
			set
			{
				m_JobDescription = value;
			}
		}

		/// <summary>
		/// Last time the Job was modified
		/// </summary>
		public DateTime LastModified
		{
			get
			{
				return m_LastModified;
			}
			set
			{
				m_LastModified = value;
			}
		}

		/// <summary>
		/// Jobs File Version
		/// </summary>
		public string Version
		{
			get
			{
				return m_Version;
			}
			set
			{
				m_Version = value;
			}
		}

		/// <summary>
		/// The job was created from a current job 'Save As'
		/// </summary>
		public bool CreatedFromTemplate
		{
			get
			{
				return m_bJobCreatedFromTemplate;
			}
			set
			{
				m_bJobCreatedFromTemplate = value;
			}
		}

		/// <summary>
		/// UID of the job file, usefull when combined with IJobFileManager.GetJob
		/// </summary>
		public DataObjectUID JobUID
		{
			get
			{
				return m_JobUID;
			}
			set
			{
				m_JobUID = value;
			}
		}


		#endregion

		/// <summary>
		/// Reset details of this JobDetails object
		/// </summary>
		public void Initialise()
		{
			// Resets the fields to empty strings, the current UTC time, not created from a
			// template and a new DataObjectUID. Because Initialise is public it can also reset an
			// existing object, which gives that object a new UID as well.
			m_JobName = string.Empty;
			m_JobDescription = string.Empty;
			m_Version = string.Empty;
			m_LastModified = DateTime.UtcNow;
			m_bJobCreatedFromTemplate = false;
			m_JobUID = new DataObjectUID();
		}


	}
}

/*
 * Holds the settings for one log store: names, folder, server, credentials, four lifecycle
 * timestamps, sizes, index, log type and store type, plus optional statistics, version and
 * connection objects. Setting RepositoryType also picks the RepositoryOptions flags that
 * HasRepositoryOption tests. Connection strings and file lists are rebuilt on every read from
 * Server, Path, Name and the credentials. Load and Save use the same XML attribute names and child
 * elements, so the two must be changed together. Each Load section sits in its own try block, so a
 * bad value is logged and the later sections still run.
 */
using System;
using System.ServiceProcess;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Xml;

using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Repository
{
	/// <summary>
	/// Contains log repository information required to manage the state of the log, from 
	/// creation to finalisation, including operation.
	/// </summary>
	[Serializable()]
	public class RepositoryDetails : EverlastingMarshalByRefObject, IRepositoryDetails
	{
		// Constants
		static long nMB = 1 * 1024 * 1024;

		// Member variables
		private string m_JobName;
		private string m_Name;
		private string m_Path;
		private string m_Server;
		private string m_SystemAdminPwd;
		private string m_User;
		private string m_Password;
		private eConnectionStringType m_eConnectStringType;

		/// <summary>
		/// All four start at CommonTime.MinValue; Save writes their Ticks and Load rebuilds them
		/// from those tick counts, so they round-trip as long integers.
		/// </summary>
		private CommonTime m_DTCreated = CommonTime.MinValue;
		private CommonTime m_DTOpened = CommonTime.MinValue;
		private CommonTime m_DTClosed = CommonTime.MinValue;
		private CommonTime m_DTOffline = CommonTime.MinValue;

		/// <summary>
		/// The constructors set Size to 10 * 1,048,576 = 10,485,760 and MaxSize to that plus
		/// 104,857,600, giving 115,343,360.
		/// </summary>
		private long m_Size;
		private long m_MaxSize;
		private long m_Index;

		private eLogType m_LogType;
		private eRepositoryType m_RepositoryType;

		private bool m_Online;
		private bool m_AttachedForRead;
		private CommonTime m_DTLastRead = CommonTime.MinValue;
		private IRepositoryStats m_Stats;
		private IRepositoryVersion m_Version;
		private IConnectionDetails m_ConnectionDetails;
		/// <summary>
		/// Only the RepositoryType setter writes this field, so it always matches the latest type
		/// assignment. The copy constructor rebuilds it through that setter instead of copying it.
		/// </summary>
		private RepositoryOptions m_RepositoryOptions;

		#region Properties

		/// <summary>
		/// Gets and sets the job name of this repository.
		/// </summary>
		public virtual string JobName
		{
			get { return m_JobName; }
			set { m_JobName = value; }
		}

		/// <summary>
		/// Gets and sets the name of this repository.
		/// </summary>
		public virtual string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// Gets and sets the path of this repository.
		/// </summary>
		public virtual string Path
		{
			get { return m_Path; }
			set { m_Path = value; }
		}

		/// <summary>
		/// Gets the path and name of this repository.
		/// </summary>
		public virtual string PathName
		{
			// Joins with a single backslash. For example, Path "C:\Logs" and Name "Job1" give
			// "C:\Logs\Job1", while an empty Path gives "\Job1". The SQLite connection strings use
			// this value.
			get { return m_Path + "\\" + m_Name; }
		}

		/// <summary>
		/// Gets and sets the server address of this repository.
		/// </summary>
		public virtual string Server
		{
			get { return m_Server; }
			set { m_Server = value; }
		}

		/// <summary>
		/// Gets and sets the system admin password of this repository.
		/// </summary>
		public virtual string SysAdminPwd
		{
			get { return m_SystemAdminPwd; }
			set { m_SystemAdminPwd = value; }
		}

		/// <summary>
		/// Gets and sets how the ConnectionString is constructed and user/pwd used.
		/// </summary>
		public virtual eConnectionStringType eConnectionType
		{
			get { return m_eConnectStringType; }
			set { m_eConnectStringType = value; }
		}

		/// <summary>
		/// Gets and sets the user.
		/// </summary>
		public virtual string User
		{
			get { return m_User; }
			set { m_User = value; }
		}
		/// <summary>
		/// Gets and sets the password.
		/// </summary>
		public virtual string Password
		{
			get { return m_Password; }
			set { m_Password = value; }
		}

		/// <summary>
		/// Gets and sets the date time created.
		/// </summary>
		public virtual CommonTime DTCreated
		{
			get { return m_DTCreated; }
			set { m_DTCreated = value; }
		}

		/// <summary>
		/// Gets and sets the date time opened.
		/// </summary>
		public virtual CommonTime DTOpened
		{
			get { return m_DTOpened; }
			set { m_DTOpened = value; }
		}

		/// <summary>
		/// Gets and sets the date time closed.
		/// </summary>
		public virtual CommonTime DTClosed
		{
			get { return m_DTClosed; }
			set { m_DTClosed = value; }
		}

		/// <summary>
		/// Gets and sets the date time the log was taken offline due to a repository size overage.
		/// </summary>
		public virtual CommonTime DTOffline
		{
			get { return m_DTOffline; }
			set { m_DTOffline = value; }
		}

		/// <summary>
		/// Gets and sets the repository size.
		/// </summary>
		public virtual long Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		/// <summary>
		/// Gets and sets the maximum repository size.
		/// </summary>
		public virtual long MaxSize
		{
			get { return m_MaxSize; }
			set { m_MaxSize = value; }
		}

		/// <summary>
		/// Gets and sets the repository index.
		/// </summary>
		public virtual long Index
		{
			get { return m_Index; }
			set { m_Index = value; }
		}

		/// <summary>
		/// Gets and sets the type of log.
		/// </summary>
		public virtual eLogType LogType
		{
			get { return m_LogType; }
			set { m_LogType = value; }
		}

		/// <summary>
		/// Gets and sets the log repository type.
		/// </summary>
		public virtual eRepositoryType RepositoryType
		{
			get { return m_RepositoryType; }
			set 
			{ 
				m_RepositoryType = value;

				// When a new repository type is set, then set the use of triggers accordingly.
				
				if (value == eRepositoryType.Csv)
				{
					m_RepositoryOptions = RepositoryOptions.None;
				}
				else if (value == eRepositoryType.SQLite)
				{
					m_RepositoryOptions = RepositoryOptions.fSql;
				}
				else if (value == eRepositoryType.SQLServer)
				{
					m_RepositoryOptions = RepositoryOptions.fSql | RepositoryOptions.fStoredProcedures | RepositoryOptions.fXPath;
				}
				else
				{
					m_RepositoryOptions = RepositoryOptions.None;
				}
			}
		}

		/// <summary>
		/// Gets and sets whether repository is online.
		/// </summary>
		public virtual bool Online
		{
			get { return m_Online; }
			set { m_Online = value; }
		}

		/// <summary>
		/// Gets and sets whether the repository was last attached due to a replay read request.
		/// </summary>
		public virtual bool AttachedForRead
		{
			get { return m_AttachedForRead; }
			set { m_AttachedForRead = value; }
		}
		/// <summary>
		/// Gets and sets the dtlastread.
		/// This is the saving of a timestamp that should only be set when the Parent LoggerRepository last successfully performs
		/// a Read operation on this RepositoryDetails object.
		/// </summary>
		public virtual CommonTime DTLastRead
		{
			get { return m_DTLastRead; }
			set { m_DTLastRead = value; }
		}

		/// <summary>
		/// Gets and sets the statistics associated with this repository.
		/// </summary>
		public virtual IRepositoryStats Statistics
		{
			get { return m_Stats; }
			set { m_Stats = value; }
		}

		/// <summary>
		/// Gets and sets the version.
		/// </summary>
		public virtual IRepositoryVersion Version
		{
			get { return m_Version; }
			set { m_Version = value; }
		}

		/// <summary>
		/// Returns the ConnectionString applicable to this NLogger.
		/// </summary>
		public virtual string ConnectionString
		{
			get 
			{
				// Only typeUser selects the user form; every other value, including typeTrusted,
				// falls through to the trusted form.
				if (m_eConnectStringType == eConnectionStringType.eUserConnection)
					return UserConnectionString;
				else
					return TrustedConnectionString;
			}
		}

		/// <summary>
		/// Returns a Trusted Connection ConnectionString applicable to this LoggerRepository repository.
		/// </summary>
		public virtual string TrustedConnectionString
		{
			get 
			{
				string sConnectionString = "";
				// A server string needs both Server and Name. For example, Server "Srv" and Name
				// "Job1" give "Server=Srv;Database=Job1;Trusted_Connection=True;...". If either is
				// empty, or the type is etLogFile, the result stays "".
				if (RepositoryType == eRepositoryType.SQLServer && !String.IsNullOrEmpty(m_Server) && !String.IsNullOrEmpty(m_Name))
					sConnectionString = string.Format("Server={0};Database={1};Trusted_Connection=True;Connection Timeout=30;Pooling=true;", m_Server, m_Name);

				// A SQLite string needs only Name and appends ".db3" to PathName, so Path
				// "C:\Logs" and Name "Job1" point at "C:\Logs\Job1.db3".
				if (RepositoryType == eRepositoryType.SQLite && !String.IsNullOrEmpty(m_Name))
					sConnectionString = string.Format("Data Source={0}.db3;Version=3;Compress=True;", PathName);

				return sConnectionString;
			}
		}

		/// <summary>
		/// Returns a User Connection ConnectionString applicable to this LoggerRepository repository.
		/// </summary>
		public virtual string UserConnectionString
		{
			get 
			{
				string sConnectionString = "";
				// User and Password are inserted as they stand; string.Format turns a null into an
				// empty value rather than throwing.
				if (RepositoryType == eRepositoryType.SQLServer && !String.IsNullOrEmpty(m_Server) && !String.IsNullOrEmpty(m_Name))
					sConnectionString = string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;Connection Timeout=30;Pooling=true;", m_Server, m_Name, m_User, m_Password);

				// The SQLite branch names the same data source as the trusted form and adds a
				// Password key.
				if (RepositoryType == eRepositoryType.SQLite && !String.IsNullOrEmpty(m_Name))
					sConnectionString = string.Format("Data Source={0}.db3;Version=3;Compress=True;Password=<SQLITE_PASSWORD>;", PathName);

				return sConnectionString;
			}
		}

		/// <summary>
		/// Gets a list of the repository file names.
		/// </summary>
		public virtual List<string> RepositoryFiles
		{
			get
			{
				// A new list is built on each read, so changing the returned list has no effect on
				// this object.
				List<string> sRepFiles = new List<string> ();

				// A server database maps to two files, for example "C:\Logs\Job1_Data.mdf" and
				// "C:\Logs\Job1_Log.ldf".
				if (LogType == eLogType.eDataLog && RepositoryType == eRepositoryType.SQLServer)
				{	
					string sPathName = Path + "\\" + Name;
					sRepFiles.Add(sPathName + "_Data.mdf");
					sRepFiles.Add(sPathName + "_Log.ldf");
				}
				else if (LogType == eLogType.eDataLog && RepositoryType == eRepositoryType.SQLite)
				{
					string sPathName = Path + "\\" + Name;
					sRepFiles.Add(sPathName + ".db3");
				}
				else if (LogType == eLogType.eEventLog)
				{
					string sPathName = Path + "\\" + Name;
					sRepFiles.Add(sPathName + ".csv");
				}
				else if (LogType == eLogType.eCalEventLog)
				{
					string sPathName = Path + "\\" + Name;
					sRepFiles.Add(sPathName + ".csv");
				}

				// Any other pairing, such as a Database log with etLogFile, returns an empty list.
				return sRepFiles;
			}
		}

		/// <summary>
		/// Gets and sets the connection details object.
		/// </summary>
		public virtual IConnectionDetails Connection
		{
			get { return m_ConnectionDetails; }
			set { m_ConnectionDetails = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor. Sets the job name, repository name to empty.
		/// </summary>
		public RepositoryDetails()
		{
			// The parameterless constructor sets every string to "", so the connection-string
			// checks see empty values and not null.
			JobName = "";
			Name = "";
			Path = "";
			Server = "";
			SysAdminPwd = "";
			User = "";
			Password = "";

			DTCreated = CommonTime.MinValue;
			DTOpened = CommonTime.MinValue;
			DTClosed = CommonTime.MinValue;
			DTOffline = CommonTime.MinValue;

			Size = (10 * nMB); // default database size
			MaxSize = Size + (100 * nMB); // default maximum database size
			Index = 0;

			LogType = eLogType.eDataLog;
			// This assignment goes through the setter, so it also sets the option flags for a
			// server database.
			RepositoryType = eRepositoryType.SQLServer;

			Online = true;
			AttachedForRead = false;
			DTLastRead = CommonTime.MinValue;
			Statistics = null;
			Version = null;
			// Trusted is the default, so ConnectionString ignores User and Password until
			// eConnectionType is set to typeUser.
			eConnectionType = eConnectionStringType.eTrustedConnection;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public RepositoryDetails(string sJobName, string sName, string sPath)
		{
			// Same defaults as the parameterless constructor, except that the job name, name and
			// path are taken from the arguments.
			JobName = sJobName;
			Name = sName;
			Path = sPath;
			Server = "";
			SysAdminPwd = "";
			User = "";
			Password = "";

			DTCreated = CommonTime.MinValue;
			DTOpened = CommonTime.MinValue;
			DTClosed = CommonTime.MinValue;
			DTOffline = CommonTime.MinValue;

			Size = (10 * nMB); // default database size
			MaxSize = Size + (100 * nMB); // default maximum database size
			Index = 0;

			LogType = eLogType.eDataLog;
			RepositoryType = eRepositoryType.SQLServer;

			Online = true;
			AttachedForRead = false;
			DTLastRead = CommonTime.MinValue;
			Statistics = null;
			Version = null;
			eConnectionType = eConnectionStringType.eTrustedConnection;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public RepositoryDetails(string sJobName, string sName, string sPath, eLogType eLogType, eRepositoryType eRepType = eRepositoryType.SQLServer)
		{
			JobName = sJobName;
			Name = sName;
			Path = sPath;
			Server = "";
			SysAdminPwd = "";
			User = "";
			Password = "";

			DTCreated = CommonTime.MinValue;
			DTOpened = CommonTime.MinValue;
			DTClosed = CommonTime.MinValue;
			DTOffline = CommonTime.MinValue;

			Size = (10 * nMB); // default database size
			MaxSize = Size + (100 * nMB); // default maximum database size
			Index = 0;

			LogType = eLogType;
			// Assigned through the setter, so the option flags follow the type passed in.
			RepositoryType = eRepType;

			Online = true;
			AttachedForRead = false;
			DTLastRead = CommonTime.MinValue;
			Statistics = null;
			Version = null;
			eConnectionType = eConnectionStringType.eTrustedConnection;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="copy"></param>
		public RepositoryDetails(IRepositoryDetails copy)
		{
			// A null copy skips every assignment. Strings stay null, sizes stay 0 and the
			// timestamps keep their MinValue initializers.
			if (copy != null)
			{
				JobName = copy.JobName;
				Name = copy.Name;
				Path = copy.Path;
				Server = copy.Server;
				SysAdminPwd = copy.SysAdminPwd;
				User = copy.User;
				Password = copy.Password;

				Index = copy.Index;
			
				DTCreated = copy.DTCreated;
				DTOpened = copy.DTOpened;
				DTClosed = copy.DTClosed;
				DTOffline = copy.DTOffline;

				Size = copy.Size;
				MaxSize = copy.MaxSize;

				LogType = copy.LogType;
				// The setter recomputes the option flags from the copied type, so they match the
				// source's flags for that type.
				RepositoryType = copy.RepositoryType;

				Online = copy.Online;
				AttachedForRead = copy.AttachedForRead;
				DTLastRead = copy.DTLastRead;
				// The reference is assigned directly, so the copy and the source share one
				// Statistics object and one Version object.
				Statistics = copy.Statistics;
				Version = copy.Version;
				eConnectionType = copy.eConnectionType;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Load.
		/// </summary>
		public virtual void Load(XmlElement e)
		{
			try
			{
				// A missing Name or Path attribute yields "!" and not an empty string.
				Name = XMLHelper.LoadAttribute(e, "Name", "!");
				Path = XMLHelper.LoadAttribute(e, "Path", "!");
				Server = XMLHelper.LoadAttribute(e, "Server", ".\\IXMEBEX");
				JobName = XMLHelper.LoadAttribute(e, "JobName", "");

				// Each timestamp is stored as a tick string, and a missing attribute becomes 0
				// ticks.
				DTCreated = new CommonTime(Convert.ToInt64(XMLHelper.LoadAttribute(e, "DateTimeCreated", "0")));
				DTOpened = new CommonTime(Convert.ToInt64(XMLHelper.LoadAttribute(e, "DateTimeOpened", "0")));
				DTClosed = new CommonTime(Convert.ToInt64(XMLHelper.LoadAttribute(e, "DateTimeClosed", "0")));
				DTOffline = new CommonTime(Convert.ToInt64(XMLHelper.LoadAttribute(e, "DateTimeOffline", "0")));

				// A missing MaxSize falls back to 10,485,760, not to the constructors'
				// 115,343,360.
				MaxSize = Convert.ToInt64(XMLHelper.LoadAttribute(e, "MaxSize", (10 * nMB).ToString()));

				Index = Convert.ToInt32(XMLHelper.LoadAttribute(e, "Index", "0"));
				// The numbers are parsed as Int16 and cast to the enums, matching the short values
				// that Save writes. A missing Type becomes 0, and a missing RepositoryType becomes
				// 1 before going through the setter.
				LogType = (eLogType)Convert.ToInt16(XMLHelper.LoadAttribute(e, "Type", "0"));
				RepositoryType = (eRepositoryType)Convert.ToInt16(XMLHelper.LoadAttribute(e, "RepositoryType", "1"));
				// AttachedForRead is never saved, so every Load resets it.
				AttachedForRead = false;
			}
			catch (Exception ex)
			{
				// The whole first block shares one handler. If parsing DateTimeOpened fails, Name,
				// Path, Server, JobName and DTCreated are already updated, and every later
				// property keeps its value from before the call.
				WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when loading details from xml.", 51323);
			}

			#region Size - 5.1.1

			// Done separately to identify when the new attribute is loaded from the new file
			try
			{
				// Size has its own try block, so a bad value here doesn't undo the attributes
				// above. A missing attribute and an unparsable one both end at 10,485,760.
				Size = Convert.ToInt64(XMLHelper.LoadAttribute(e, "Size", (10 * nMB).ToString()));
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when retrieving size from xml.", 51324);
				Size = (10 * nMB);
			}

			#endregion

			// Load statistics.
			try
			{
				// GetElementsByTagName searches all descendants, and only the first match is used.
				// When nothing matches, Item(0) returns null and Statistics keeps its prior value.
				XmlNodeList nodes = e.GetElementsByTagName("Statistics");
				if (nodes != null)
				{
					XmlElement eNode = (XmlElement)nodes.Item(0);
					if (eNode != null)
					{
						// The new object is assigned before its Load runs, so a failure inside
						// Load leaves a partly filled Statistics in place.
						Statistics = new RepositoryStats();
						Statistics.Load(eNode);
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when loading statistics.", 51325);
			}

			// Load Version.
			try
			{
				XmlNodeList nodes = e.GetElementsByTagName("Version");
				if (nodes != null)
				{
					XmlElement eNode = (XmlElement)nodes.Item(0);
					if (eNode != null)
					{
						// As with statistics, the object is replaced before loading, so a failed
						// load leaves a partly filled Version.
						Version = new RepositoryVersion();
						Version.Load(eNode);
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[RepD] Unexpected exception thrown when loading statistics.", 51325);
			}
		}

		/// <summary>
		/// Save.
		/// </summary>
		public virtual void Save(ref XmlDocument doc, ref XmlElement e)
		{
			try
			{
				// SysAdminPwd, User, Password, eConnectionType, Online, AttachedForRead and
				// DTLastRead aren't written, so a reload gives them whatever the object held
				// before Load.
				XMLHelper.SaveAttribute (ref doc, ref e, "Name", Name);
				XMLHelper.SaveAttribute (ref doc, ref e, "Path", Path);
				XMLHelper.SaveAttribute (ref doc, ref e, "Server", Server);
				XMLHelper.SaveAttribute (ref doc, ref e, "JobName", JobName);
		
				XMLHelper.SaveAttribute (ref doc, ref e, "DateTimeCreated", DTCreated.Ticks.ToString());
				XMLHelper.SaveAttribute (ref doc, ref e, "DateTimeOpened", DTOpened.Ticks.ToString());
				XMLHelper.SaveAttribute (ref doc, ref e, "DateTimeClosed", DTClosed.Ticks.ToString());
				XMLHelper.SaveAttribute (ref doc, ref e, "DateTimeOffline", DTOffline.Ticks.ToString());
		
				XMLHelper.SaveAttribute (ref doc, ref e, "Size", Size.ToString());
				XMLHelper.SaveAttribute (ref doc, ref e, "MaxSize", MaxSize.ToString());
				XMLHelper.SaveAttribute (ref doc, ref e, "Index", Index.ToString());
				// The enums are written as short numbers so that Load's Int16 parse reads them
				// back.
				XMLHelper.SaveAttribute (ref doc, ref e, "Type", ((short)LogType).ToString());
				XMLHelper.SaveAttribute (ref doc, ref e, "RepositoryType", ((short)RepositoryType).ToString());
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[RD] Unexpected exception thrown saving the job repository details.", 51670);
			}

			// Each child element is created from doc, filled by the child's Save, then appended.
			// Saving twice into the same element adds a second Statistics node, and Load reads
			// only the first.
			if (Statistics != null)
			{
				try
				{
					XmlElement eNode = doc.CreateElement("Statistics");
					Statistics.Save(ref doc, ref eNode);
					e.AppendChild(eNode);
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex, "[LOG]:[RD] Unexpected exception thrown saving the job repository details statistics.", 51671);
				}
			}
			if (Version != null)
			{
				try
				{
					XmlElement eNode = doc.CreateElement("Version");
					Version.Save(ref doc, ref eNode);
					e.AppendChild(eNode);
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex, "[LOG]:[RD] Unexpected exception thrown saving the job repository details Version.", 51671);
				}
			}
		}

		/// <summary>
		/// Check status of a RepositoryOptions flag in this object.
		/// </summary>
		/// <param name="option">RepositoryOptions flag </param>
		/// <returns></returns>
		public bool HasRepositoryOption(RepositoryOptions option)
		{
			// The test is true when any bit of option is set. For example, UseReadTable is true
			// for etMSSQL and false for etSQLite, which holds only UseTriggers.
			return (m_RepositoryOptions & option) != 0;
		}

		#endregion
	}
}

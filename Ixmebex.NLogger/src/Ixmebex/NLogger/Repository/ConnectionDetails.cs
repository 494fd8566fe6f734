/*
 * Carries one live connection to a log store: a ServerConnection for a server database or a
 * SQLiteConnection for a local file database, tagged with RepositoryType. Each constructor that
 * takes a connection sets the matching type before storing it. A reader checks RepositoryType
 * first and then uses SvrCon or SQLiteCon; the other field is left null.
 */
using System;
using Microsoft.SqlServer.Management.Common;
using System.Data.SqlClient;
using System.Data.SQLite;

using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Repository
{
	/// <summary>
	/// Contains log repository information required to allow C# applications to open a 
	/// connection to the log using the appropriate objects.
	/// </summary>
	[Serializable()]
	public class ConnectionDetails : EverlastingMarshalByRefObject, IConnectionDetails
	{
		private ServerConnection m_ServerConnection;			// Applicable only when log repository details identify an MSSQL log repository
		private SQLiteConnection m_SQLiteConnection;			// Applicable only when log repository details identify an SQLite log repository
		/// <summary>
		/// Starts as etMSSQL, so an object whose type is never set reports a server database.
		/// </summary>
		private eRepositoryType m_RepositoryType = eRepositoryType.SQLServer;
		
		/// <summary>
		/// Constructor for a log repository of the given type, with no connection yet.
		/// </summary>
		/// <param name="eRepType"></param>
		public ConnectionDetails(eRepositoryType eRepType = eRepositoryType.SQLServer)
		{
			RepositoryType = eRepType;
		}
		/// <summary>
		/// Constructor for MSSQL log repository.
		/// </summary>
		/// <param name="svr"></param>
		public ConnectionDetails(ServerConnection svr)
		{
			RepositoryType = eRepositoryType.SQLServer;
			// SvrCon holds the passed reference itself, so this object and the caller share one
			// connection object.
			SvrCon = svr;
		}
		/// <summary>
		/// Constructor for SQLite log repository.
		/// </summary>
		/// <param name="con"></param>
		public ConnectionDetails(SQLiteConnection con)
		{
			// SvrCon stays null here.
			RepositoryType = eRepositoryType.SQLite;
			SQLiteCon = con;
		}

		/// <summary>
		/// Gets and sets the type of log repository configured by the details held in this class.
		/// </summary>
		public virtual eRepositoryType RepositoryType
		{
			get { return m_RepositoryType; }
			set { m_RepositoryType = value; }
		}

		/// <summary>
		/// Gets and sets the MSSQL Server Connection.
		/// </summary>
		public virtual ServerConnection SvrCon
		{
			get { return m_ServerConnection; }
			set { m_ServerConnection = value; }
		}	
		/// <summary>
		/// Gets and sets the SQLite Server Connection.
		/// </summary>
		public virtual SQLiteConnection SQLiteCon
		{
			get { return m_SQLiteConnection; }
			set { m_SQLiteConnection = value; }
		}
	}
}

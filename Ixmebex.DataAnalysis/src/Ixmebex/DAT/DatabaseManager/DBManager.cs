/*
 * Attaches a job's SQL Server log databases through SMO, records them as repositories, and reads
 * typed observations, validity markers, events, alarms, the saved job XML and reference-frame
 * colours back out of them over ADO.NET. LoadRepositories must run first: it attaches the .mdf
 * files and fills m_RepositoryList with bare names. LoadDatabaseProperties then replaces those
 * names with full details from saved XML, reading each schema version and merging legend colours.
 * The per-type readers query one named repository, choosing time and optional columns by its
 * version and thinning rows by RecordUID; ReadJob, ReadEvents and ReadAlarms walk the whole list.
 * Detach, restore and create act on databases directly through SMO.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.ApplicationSettings;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;


namespace Ixmebex.DAT.DatabaseManager
{
	/// <summary>
	/// Implements IDBManager over one SQL Server instance. Every query opens its own connection
	/// with SQL authentication, using the credentials captured at construction and the repository
	/// name as the database, so a repository must be attached on m_Server before it can be read.
	/// </summary>
	internal class DBManager : IDBManager
	{
		/// <summary>
		/// Holds repositories attached by LoadRepositories, first as bare names and then as the
		/// full entries LoadDatabaseProperties writes over them. It stays null until
		/// LoadRepositories runs, so LoadDatabaseProperties, ReadJob, ReadEvents and ReadAlarms all
		/// depend on that call happening first.
		/// </summary>
		private List<IRepositoryDetails> m_RepositoryList;
		/// <summary>
		/// Holds the repositories whose details LoadDatabaseProperties completed, in the order they
		/// appear in the saved XML. DetachOldRepositoriesSynchronously removes each one it
		/// detaches, and ReSortForLogger reverses it in place.
		/// </summary>
		private List<IRepositoryDetails> m_DataRepositoriesList = new List<IRepositoryDetails>();
		public List<IRepositoryDetails> RepositoryList
		{
			get { return m_RepositoryList; }
		}

		public List<IRepositoryDetails> DataRepositoriesList
		{
			get { return m_DataRepositoriesList; }
		}
		/// <summary>
		/// m_Server and the user credentials build every connection string and SMO connection;
		/// m_SysAdminPwd is only copied onto repository details and never used to connect here.
		/// </summary>
		private string m_Server = "";
		private string m_User = "";
		private string m_Password = "";
		private string m_SysAdminPwd = "";
		/// <summary>
		/// Reference-frame legend keyed by UID text. MergeDictionaries either adopts the first
		/// non-empty dictionary read or merges later ones into it, so the instance returned by
		/// Uid2Name can change between calls.
		/// </summary>
		private Dictionary<string, RefFrameProperties> m_Uid2Name = new Dictionary<string, RefFrameProperties>();
		/// <summary>
		/// Set at most once, from the first LoggerRepository element that has a usable JobName
		/// attribute; it is then copied onto any repository entry saved without a job name.
		/// </summary>
		private string m_JobName = null;
		/// <summary>
		/// The LogFiles subfolder beside the first path given to LoadRepositories. It is searched
		/// for .mdf files when no .mdf is passed in, and LoadDatabaseProperties uses it as an
		/// alternative location for each repository's data and log files.
		/// </summary>
		private string m_LogFolder = "";

		/// <summary>
		/// Receives the repositories registered by ReSortForLogger.
		/// </summary>
		private Ixmebex.NLogger.LoggerCore m_LoggerCore = null;
		public Dictionary<string, RefFrameProperties> Uid2Name
		{
			get { return m_Uid2Name; }
		}

		public string Server
		{
			get { return m_Server; }
			set { m_Server = value; }
		}

		/// <summary>
		/// Only stores its arguments; nothing connects until a load or read method runs.
		/// </summary>
		public DBManager(string server, string user, string password, string sysadminpassword, Ixmebex.NLogger.LoggerCore loggercore)
		{
			m_Server = server;
			m_User = user;
			m_Password = password;
			m_SysAdminPwd = sysadminpassword;
			m_LoggerCore = loggercore;
		}

		/// <summary>
		/// Reverses m_DataRepositoriesList in place and then registers each entry with the logger
		/// in the new order, passing false as the second argument. Each call flips the order again,
		/// so a second call registers the list in its original order.
		/// </summary>
		public void ReSortForLogger()
		{
			m_DataRepositoriesList.Reverse();
			foreach (IRepositoryDetails rep in m_DataRepositoriesList)
			{
				m_LoggerCore.LoggerInterface.LoggerRepositoryInterface.AddRepository(rep, false);
			}
		}

		/// <summary>
		/// Builds a legend from the job XML stored in the Job table. An XQuery over JobFile yields
		/// one row per reference frame with its name, UID text and the A, R, G and B bytes of its
		/// key colour. A frame without an alpha value gets white, and when two frames share a UID
		/// the first row read wins. A row that fails to convert is logged and skipped, while an
		/// error opening or querying escapes to the caller. The result is empty when no Job row has
		/// matching nodes.
		/// </summary>
		public Dictionary<string, RefFrameProperties> ReadUID2Legend(string repository)
		{
			Dictionary<string, RefFrameProperties> uid2name = new Dictionary<string, RefFrameProperties>();
			// A fresh SQL-authenticated connection whose database is the repository name; the
			// repository must already be attached on m_Server.
			using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
			using (SqlCommand myCommand = new SqlCommand())

			if (targetConnection != null && myCommand != null)
			{
				myCommand.Connection = targetConnection;
				myCommand.CommandType = CommandType.Text;
				// CROSS APPLY with nodes() turns every child of the ReferenceFrames element into
				// its own row, and since every Job row is shredded, DISTINCT collapses identical
				// frames that come from several saved job rows into one.
				myCommand.CommandText = string.Format(@"SET NOCOUNT ON select distinct " +
				"RefFrame.value('(@Name)[1]', 'nvarchar(256)') AS [Name]," +
                "RefFrame.value('(UID/@Value)[1]', 'nvarchar(32)') AS [UID64]," +
				"RefFrame.value('(KeyColor/@A)[1]', 'tinyint') AS [A]," +
				"RefFrame.value('(KeyColor/@R)[1]', 'tinyint') AS [R]," +
				"RefFrame.value('(KeyColor/@G)[1]', 'tinyint') AS [G]," +
				"RefFrame.value('(KeyColor/@B)[1]', 'tinyint') AS [B] " +
				"FROM Job " +
				"CROSS APPLY" +
				"[JobFile].nodes('/*/Ixmebex.NTracker.TrackerCore/Ixmebex.NReferenceFrame.ReferenceFrameManager/ReferenceFrames/*') AS tbl(RefFrame)");
				targetConnection.Open();
				SqlDataReader myReader = myCommand.ExecuteReader();
				if (myReader.HasRows)
				{
					if (uid2name == null)
					{
						uid2name = new Dictionary<string, RefFrameProperties>();
					}
					SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
					DataTable schemaTable = myReader.GetSchemaTable();
					foreach (DataRow dataRow in schemaTable.Rows)
					{
						DataColumn column = schemaTable.Columns[0];
						columns.Add((string)dataRow[column], (string)dataRow[column]);
					}

					while (myReader.Read())
					{
						try
						{
                            RefFrameProperties props;
                            // Only the alpha column is tested; a frame that has an alpha but a
                            // NULL R, G or B fails the byte cast and is dropped by the catch
                            // below.
                            if (myReader["A"] != DBNull.Value)
                            {
                                byte alpha = (byte)myReader["A"];
                                byte red = (byte)myReader["R"];
                                byte green = (byte)myReader["G"];
                                byte blue = (byte)myReader["B"];
                                props = new RefFrameProperties((string)myReader["Name"], Color.FromArgb(alpha, red, green, blue));
                            }
                            else
                            {
                                props = new RefFrameProperties((string)myReader["Name"], Color.White);
                            }

                            string uid = (string)myReader["UID64"];
                            // Rows for a UID already present are ignored, so the first name and
                            // colour read for a UID are the ones kept.
                            if (!uid2name.ContainsKey(uid))
                            {
                                uid2name.Add((string)myReader["UID64"], props);
                            }
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when extracting UID2Name data.", 51618);
						}
					}
				}

				myReader.Close();
			}

			return uid2name;
		}

        /// <summary>
        /// Returns range observations between from and to in time order, each paired with its USBL
        /// vector when one exists. The SQL unions rows joining USBLRangeObs, USBLVectorObs,
        /// RangeObs and Nodes with RangeObs rows that have no vector, which carry NULL vector
        /// fields and a false Valid. Every row becomes a RangeObs, a USBLVectorObs and a
        /// USBLRangeObs built on the same ObsUID value; rows that fail conversion are logged and
        /// skipped.
        /// </summary>
        public List<IUSBLRangeObs> ReadUSBLRangeObs(string repository, IRepositoryVersion Version, CommonTime from, CommonTime to, int orderofdecimation)
		{
			List<IUSBLRangeObs> usblrangeobs = new List<IUSBLRangeObs>();
			// Keeps rows whose RecordUID plus the current list size divides evenly by
			// orderofdecimation. The list is still empty here, so an order of 4 passes RecordUID
			// 4, 8, 12 and so on, and an order of 1 keeps every row. An order of 0 makes the SQL
			// modulo fail, and that exception leaves the method.
			string decimationclause = String.Format("((({0} + r.RecordUID) % {1}) = 0) ", usblrangeobs.Count, orderofdecimation);

			using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
			using (SqlCommand myCommand = new SqlCommand())

			if (targetConnection != null && myCommand != null)
			{
				myCommand.Connection = targetConnection;
				myCommand.CommandType = CommandType.Text;
				string crosscorrelationclause;
				if (Version == null || RepositoryVersion.CompareVersionNumbers("1.00.00.20", Version.SchemaVersion) >= 0)
				{
					crosscorrelationclause = string.Format(@"r.CrossCorrelation as [CrossCorrelation]");
				}
				else
				{
					crosscorrelationclause = string.Format(@"0 as [CrossCorrelation]");
				}
				string timestampcolumns;
				string timeClause;
                if (Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", Version.SchemaVersion) >= 0)
                {
                    timeClause = string.Format("((r.[CommonTimeStampTicks] >= '{0}') AND (r.[CommonTimeStampTicks] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " r.[TimeStamp], r.[CommonTimeStampTicks] AS TimeTicks, ";
                }
                else
                {
                    timeClause = string.Format("((r.[PtpTimeStampNanoSeconds] >= '{0}') AND (r.[PtpTimeStampNanoSeconds] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " r.[TimeStamp], r.[PtpTimeStampNanoSeconds] AS TimeTicks,";
                }
				// An ORDER BY after a UNION may name an alias from the first SELECT, which is why
				// the TimeTicks alias is used rather than a table column.
				string orderbyclause = string.Format("TimeTicks");

				// {0} is the timestamp column list, which ends with a comma so InternalRoll or
				// NULL follows directly; {4} is the cross-correlation expression. Negative signal
				// levels are clamped to 0 in SQL. The second SELECT must keep the first one's
				// column count and order, because UNION matches columns by position, and UNION
				// also drops duplicate rows.
				myCommand.CommandText = string.Format(@"SET NOCOUNT ON SELECT " +
				" r.ObsUID" +
				", r.SourceUID" +
				", r.SourceUIDType" +
				", r.ParentUID" +
				", r.ParentUIDType" +
				", r.AssocUID" +
				", {0}" +
				" u.InternalRoll" +
				", u.InternalPitch" +
				", u.EventID" +
				", v.Kx" +
				", v.Ky" +
				", v.Kz" +
				", v.Valid" +
				", v.FrequencyHz" +
				", v.QBSum" +
				", v.GoodSamples" +
				", v.DirectionSD" +
				", r.TravelTime" +
				", r.TravelTimeValid" +
				", case when r.SignalLevel < 0.0 then 0.0 else r.SignalLevel end [SignalLevel]" +
				", r.SignalNoiseRatio" +
				", {4}" +   // crosscorrelation
				", r.Doppler" +
				", r.PulseLength" +
				", r.RangeSD" +
				", n.NodeID1" +
				", n.TAT1" +
				", n.TxAssocUID1" +
				", n.RxAssocUID1" +
				", n.NodeID2" +
				", n.TAT2" +
				", n.TxAssocUID2" +
				", n.RxAssocUID2" +
				", n.NodeID3" +
				", n.TAT3" +
				", n.TxAssocUID3" +
				", n.RxAssocUID3" +
				", n.NodeID4" +
				", n.TAT4" +
				", n.TxAssocUID4" +
				", n.RxAssocUID4" +
				" FROM USBLRangeObs u" +
				" JOIN USBLVectorObs v ON u.ObsUID = v.ObsUID" +
				" JOIN RangeObs r ON u.ObsUID = r.ObsUID" +
				" JOIN Nodes n ON u.ObsUID = n.ObsUID" +
				" WHERE {1} AND {2}" +
				" UNION " +
				"SELECT  r.ObsUID" +
				", r.SourceUID" +
				", r.SourceUIDType" +
				", r.ParentUID" +
				", r.ParentUIDType" +
				", r.AssocUID" +
				", {0}" +
				" NULL" +
				", NULL" +
				", NULL" +
				", NULL" +
				", NULL" +
				", NULL" +
				", 'FALSE'" +
				", NULL" +
				", NULL" +
				", NULL" +
				", NULL" +
				", r.TravelTime" +
				", r.TravelTimeValid" +
				", case when r.SignalLevel < 0.0 then 0.0 else r.SignalLevel end [SignalLevel]" +
				", r.SignalNoiseRatio" +
				", {4}" +   // crosscorrelation 
				", r.Doppler" +
				", r.PulseLength" +
				", r.RangeSD" +
				", n.NodeID1" +
				", n.TAT1" +
				", n.TxAssocUID1" +
				", n.RxAssocUID1" +
				", n.NodeID2" +
				", n.TAT2" +
				", n.TxAssocUID2" +
				", n.RxAssocUID2" +
				", n.NodeID3" +
				", n.TAT3" +
				", n.TxAssocUID3" +
				", n.RxAssocUID3" +
				", n.NodeID4" +
				", n.TAT4" +
				", n.TxAssocUID4" +
				", n.RxAssocUID4" +
				" FROM RangeObs r" +
				" JOIN Nodes n ON r.ObsUID = n.ObsUID" +
				" WHERE r.obsuid NOT IN (select obsuid from USBLVectorObs)" +
				" AND {1} AND {2}" +
				" ORDER BY {3} ASC"
				, timestampcolumns,
				timeClause,
				decimationclause,
				orderbyclause,
				crosscorrelationclause);
				targetConnection.Open();
				SqlDataReader myReader = myCommand.ExecuteReader();
				if (myReader.HasRows)
				{
					if (usblrangeobs == null)
					{
						usblrangeobs = new List<IUSBLRangeObs>();
					}
					SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
					DataTable schemaTable = myReader.GetSchemaTable();
					foreach (DataRow dataRow in schemaTable.Rows)
					{
						DataColumn column = schemaTable.Columns[0];
						columns.Add((string)dataRow[column], (string)dataRow[column]);
					}

					while (myReader.Read())
					{
						ObservationUID obsUID = null;
						PhysicalObjectUID sourceUID = null;
						ReferenceFrameUID parentUID = null;
						AssociationUID assocUID = null;
						InstrumentTime timestamp = InstrumentTime.MinValue;
						long timeticks = 0;

						// ObsUID, SourceUID, SourceUIDType and TimeTicks are cast outside the
						// per-row try, so a NULL or wrongly typed value in them ends the whole
						// read instead of skipping the row.
						obsUID = new ObservationUID((long)myReader["ObsUID"]);
						// SourceUIDType selects which UID subclass GenerateUIDFromHashCode builds;
						// the result is cast to PhysicalObjectUID, so a type code for any other
						// kind throws here.
						sourceUID = (PhysicalObjectUID)BaseUID.GenerateUIDFromHashCode((int)(myReader["SourceUIDType"]), (long)myReader["SourceUID"]);

						timeticks = (long)myReader["TimeTicks"];
						// A tick count that InstrumentTime rejects is logged, and the timestamp
						// stays at MinValue; the row is still kept.
						try
						{
							timestamp = new InstrumentTime(timeticks, 0);
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51617);
						}

						// ParentUID and AssocUID are optional; a NULL leaves the matching UID null
						// on all three observations built for the row.
						if (myReader["ParentUID"] != System.DBNull.Value)
						{
							parentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode((int)myReader["ParentUIDType"], (long)myReader["ParentUID"]);
						}

						if (myReader["AssocUID"] != System.DBNull.Value)
						{
							assocUID = new AssociationUID((long)myReader["AssocUID"]);
						}

						try
						{
							double pitch = Double.NaN;
							double roll = Double.NaN;
							int eventid = 0;
							double kX = 0;
							double kY = 0;
							double kZ = 0;
							bool kVALID = false;
							double frequencyHz = 0;
							double qbSum = 0;
							int goodSamples = 0;
							double directionSD = 0;
							long traveltime = 0;
							bool traveltimevalid = false;
							double signallevel = 0;
							double snr = 0;
							int crosscorrelation = 0;

							double doppler = 0;
							long pulselength = 0;
							long rangeSD = 0;

							TimeSpan traveltimespan;
							TimeSpan pulselengthspan;
							TimeSpan rangeSDspan;

							List<DeviceUID> nodeids = new List<DeviceUID>();
							List<TimeSpan> tats = new List<TimeSpan>();
							List<AssociationUID> txAssocUIDs = new List<AssociationUID>();
							List<AssociationUID> rxAssocUIDs = new List<AssociationUID>();

							RangeObsUID rangeobsuid = null;
							USBLVectorObsUID usblvectorobsuid = null;

							// A NULL Kx marks a row from the second, range-only SELECT. Its vector
							// values fall back to zeros, Valid false, NaN pitch and roll and event
							// 0.
							if (myReader["Kx"] != System.DBNull.Value)
							{
								kX = (double)myReader["Kx"];
								kY = (double)myReader["Ky"];
								kZ = (double)myReader["Kz"];
								frequencyHz = (double)myReader["FrequencyHz"];
								qbSum = (double)myReader["QBSum"];
								// GoodSamples is a tinyint, so it unboxes as byte and widens to
								// int here; it is narrowed back to byte for the USBLVectorObs
								// constructor.
								goodSamples = (byte)myReader["GoodSamples"];
								directionSD = (double)myReader["DirectionSD"];

                                // Internal pitch and roll may be NULL even when the vector exists,
                                // so they go through ConvertToDoubleOrNaN rather than a direct
                                // cast.
                                pitch = ConvertToDoubleOrNaN(myReader, "InternalPitch");
                                roll = ConvertToDoubleOrNaN(myReader, "InternalRoll");

								eventid = (int)myReader["EventID"];
								kVALID = (bool)myReader["Valid"];
							}
							else
							{
								kX = 0;
								kY = 0;
								kZ = 0;
								frequencyHz = 0;
								qbSum = 0;
								goodSamples = 0;
								directionSD = 0;
								kVALID = false;
								pitch = Double.NaN;
								roll = Double.NaN;
								eventid = 0;
							}

							// The range columns are not NULL-checked; a NULL in any of them fails
							// its cast and the catch skips the row.
							traveltime = (long)myReader["TravelTime"];
							traveltimevalid = (bool)myReader["TravelTimeValid"];
							signallevel = (double)myReader["SignalLevel"];
							snr = (double)myReader["SignalNoiseRatio"];
							crosscorrelation = (int)myReader["CrossCorrelation"];

							doppler = (double)myReader["Doppler"];
							pulselength = (long)myReader["PulseLength"];
							rangeSD = (long)myReader["RangeSD"];

							// TravelTime, PulseLength and RangeSD are wrapped as TimeSpan ticks of
							// 100 nanoseconds each, so a stored 12500000 becomes 1.25 seconds.
							traveltimespan = new TimeSpan(traveltime);
							pulselengthspan = new TimeSpan(pulselength);
							rangeSDspan = new TimeSpan(rangeSD);

							// The four node slots of the Nodes row are flattened into parallel
							// lists indexed 0 to 3. A NULL node or association becomes null and a
							// NULL turnaround time becomes a zero span, so every list always has
							// exactly four entries for the constructor below.
							if (myReader["NodeID1"] != System.DBNull.Value)
							{
								nodeids.Add(new DeviceUID((long)myReader["NodeID1"]));
							}
							else
							{
								nodeids.Add(null);
							}

							if (myReader["NodeID2"] != System.DBNull.Value)
							{
								nodeids.Add(new DeviceUID((long)myReader["NodeID2"]));
							}
							else
							{
								nodeids.Add(null);
							}

							if (myReader["NodeID3"] != System.DBNull.Value)
							{
								nodeids.Add(new DeviceUID((long)myReader["NodeID3"]));
							}
							else
							{
								nodeids.Add(null);
							}

							if (myReader["NodeID4"] != System.DBNull.Value)
							{
								nodeids.Add(new DeviceUID((long)myReader["NodeID4"]));
							}
							else
							{
								nodeids.Add(null);
							}

							if (myReader["TAT1"] != System.DBNull.Value)
							{
								tats.Add(new TimeSpan((long)myReader["TAT1"]));
							}
							else
							{
								tats.Add(new TimeSpan(0));
							}

							if (myReader["TAT2"] != System.DBNull.Value)
							{
								tats.Add(new TimeSpan((long)myReader["TAT2"]));
							}
							else
							{
								tats.Add(new TimeSpan(0));
							}

							if (myReader["TAT3"] != System.DBNull.Value)
							{
								tats.Add(new TimeSpan((long)myReader["TAT3"]));
							}
							else
							{
								tats.Add(new TimeSpan(0));
							}

							if (myReader["TAT4"] != System.DBNull.Value)
							{
								tats.Add(new TimeSpan((long)myReader["TAT4"]));
							}
							else
							{
								tats.Add(new TimeSpan(0));
							}

							if (myReader["TxAssocUID1"] != System.DBNull.Value)
							{
								txAssocUIDs.Add(new AssociationUID((long)myReader["TxAssocUID1"]));
							}
							else
							{
								txAssocUIDs.Add(null);
							}

							if (myReader["TxAssocUID2"] != System.DBNull.Value)
							{
								txAssocUIDs.Add(new AssociationUID((long)myReader["TxAssocUID2"]));
							}
							else
							{
								txAssocUIDs.Add(null);
							}

							if (myReader["TxAssocUID3"] != System.DBNull.Value)
							{
								txAssocUIDs.Add(new AssociationUID((long)myReader["TxAssocUID3"]));
							}
							else
							{
								txAssocUIDs.Add(null);
							}

							if (myReader["TxAssocUID4"] != System.DBNull.Value)
							{
								txAssocUIDs.Add(new AssociationUID((long)myReader["TxAssocUID4"]));
							}
							else
							{
								txAssocUIDs.Add(null);
							}

							if (myReader["RxAssocUID1"] != System.DBNull.Value)
							{
								rxAssocUIDs.Add(new AssociationUID((long)myReader["RxAssocUID1"]));
							}
							else
							{
								rxAssocUIDs.Add(null);
							}

							if (myReader["RxAssocUID2"] != System.DBNull.Value)
							{
								rxAssocUIDs.Add(new AssociationUID((long)myReader["RxAssocUID2"]));
							}
							else
							{
								rxAssocUIDs.Add(null);
							}

							if (myReader["RxAssocUID3"] != System.DBNull.Value)
							{
								rxAssocUIDs.Add(new AssociationUID((long)myReader["RxAssocUID3"]));
							}
							else
							{
								rxAssocUIDs.Add(null);
							}

							if (myReader["RxAssocUID4"] != System.DBNull.Value)
							{
								rxAssocUIDs.Add(new AssociationUID((long)myReader["RxAssocUID4"]));
							}
							else
							{
								rxAssocUIDs.Add(null);
							}

							rangeobsuid = new RangeObsUID(obsUID.Value);
							usblvectorobsuid = new USBLVectorObsUID(obsUID.Value);

							USBLRangeObsUID usblrangeobsuid = new USBLRangeObsUID(obsUID.Value);

							// Entry n of each list is passed together, so node n's ID, turnaround
							// time, transmit and receive associations stay lined up; eventid goes
							// here and again to the USBLRangeObs.
							RangeObs rangeobs = new RangeObs(rangeobsuid, sourceUID, parentUID, assocUID, timestamp, traveltimespan, traveltimevalid, signallevel, snr,
							doppler, pulselengthspan, rangeSDspan,
							nodeids[0], tats[0], txAssocUIDs[0], rxAssocUIDs[0],
							nodeids[1], tats[1], txAssocUIDs[1], rxAssocUIDs[1],
							nodeids[2], tats[2], txAssocUIDs[2], rxAssocUIDs[2],
							nodeids[3], tats[3], txAssocUIDs[3], rxAssocUIDs[3],
							eventid);
							if (rangeobs != null)
							{
								// Old-schema rows receive the constant 0 selected in SQL.
								rangeobs.CrossCorrelationValue = crosscorrelation;
							}

							// kVALID fills all three per-axis validity arguments, because the
							// table stores a single Valid flag for the whole vector.
							USBLVectorObs usblvectorobs = new USBLVectorObs(usblvectorobsuid, sourceUID, parentUID, assocUID, timestamp, kX, kY, kZ, kVALID, kVALID, kVALID, frequencyHz, qbSum, (byte)goodSamples, directionSD);
							// The combined observation holds both parts and takes pitch, roll and
							// event ID straight from the USBLRangeObs columns.
							USBLRangeObs usblrangeobs1 = new USBLRangeObs(usblrangeobsuid, sourceUID, parentUID, assocUID, timestamp, rangeobs, usblvectorobs, pitch, roll, eventid);
							usblrangeobs.Add(usblrangeobs1);
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.", 51618);
						}
					}// while
				} // if myreader has rows

				myReader.Close();
			}

			return usblrangeobs;
		}

        /// <summary>
        /// Maps a NULL column to NaN and otherwise unboxes it as double, so the column must be a
        /// SQL float; any other type throws InvalidCastException.
        /// </summary>
        private double ConvertToDoubleOrNaN(SqlDataReader sdr, string colname)
        {
            if (sdr[colname] == System.DBNull.Value)
            {
                return Double.NaN;
            }
            else
            {
                return (double)sdr[colname];
            }
        }

        /// <summary>
        /// Returns attitude and heading observations between from and to by unioning four sources:
        /// PitchRollHeadingObs, PitchRollObs with NULL heading, HeadingObs with NULL pitch and
        /// roll, and the internal pitch and roll logged on USBLRangeObs, which are always marked
        /// valid. Each row becomes a PitchRollHeadingObs whose missing parts are zero and invalid.
        /// Rows with SourceUID -1 are skipped, and conversion failures are logged per row.
        /// </summary>
        public List<IPitchRollHeadingObs> ReadPRHObs(string repository, IRepositoryVersion Version, CommonTime from, CommonTime to, int orderofdecimation)
		{
			List<IPitchRollHeadingObs> prhobs = new List<IPitchRollHeadingObs>();
			// The same decimation rule as ReadUSBLRangeObs, with an offset of 0, applied inside
			// each SELECT of the union to that table's own RecordUID.
			string decimationclause = String.Format("((({0} + RecordUID) % {1}) = 0) ", prhobs.Count, orderofdecimation);
			string filterclause = String.Format("(FilterUID = {0} OR FilterUID IS NULL)", (int)eFilterID.eUSBL);

			using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
			using (SqlCommand myCommand = new SqlCommand())

			if (targetConnection != null && myCommand != null)
			{
				myCommand.Connection = targetConnection;
				myCommand.CommandType = CommandType.Text;
				string timestampcolumns;
				string timeClause;
				string orderbyclause;
                if (Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", Version.SchemaVersion) >= 0)
                {
                    timeClause = string.Format("(([CommonTimeStampTicks] >= '{0}') AND ([CommonTimeStampTicks] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " [TimeStamp], [CommonTimeStampTicks] AS TimeTicks, ";
                    orderbyclause = "[CommonTimeStampTicks]";
                }
                else
                {
                    timeClause = string.Format("(([PtpTimeStampNanoSeconds] >= '{0}') AND ([PtpTimeStampNanoSeconds] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " [TimeStamp], [PtpTimeStampNanoSeconds] AS TimeTicks,";
                    orderbyclause = "[PtpTimeStampNanoSeconds]";
                }
				// Unioned SELECTs must match in column count and order, so each source fills the
				// parts it lacks with NULL, and the USBLRangeObs branch forces both validity bits
				// to 1. UNION drops exact duplicates, so an identical row from two sources is
				// returned once.
				myCommand.CommandText = string.Format(@"SET NOCOUNT ON " + 
				"SELECT " +
				"ObsUID" +
				",SourceUID" +
				",SourceUIDType" +
				",ParentUID" +
				",ParentUIDType" +
				",AssocUID" +
				",{0}" +
				" RecordUID" +
				",Pitch" +
				",PitchValid" +
				",Roll" +
				",RollValid" +
				",Heading" +
				",HeadingValid" +
				" FROM" +
				" PitchRollHeadingObs" +
				" WHERE {1} AND {2}" +
				" UNION " +
				"SELECT " +
				"ObsUID" +
				",SourceUID" +
				",SourceUIDType" +
				",ParentUID" +
				",ParentUIDType" +
				",AssocUID" +
				",{0}" +
				" RecordUID" +
				",Pitch" +
				",PitchValid" +
				",Roll" +
				",RollValid" +
				",NULL" +
				",NULL" +
				" FROM" +
				" PitchRollObs" +
				" WHERE {1} AND {2}" +
				" UNION " +
				"SELECT " +
				"ObsUID" +
				",SourceUID" +
				",SourceUIDType" +
				",ParentUID" +
				",ParentUIDType" +
				",AssocUID" +
				",{0}" +
				" RecordUID" +
				",NULL" +
				",NULL" +
				",NULL" +
				",NULL" +
				",Heading" +
				",HeadingValid" +
				" FROM" +
				" HeadingObs" +
				" WHERE {1} AND {2}" +
                " UNION " +
                "SELECT " +
                "ObsUID" +
                ",SourceUID" +
                ",SourceUIDType" +
                ",ParentUID" +
                ",ParentUIDType" +
                ",AssocUID" +
                ",{0}" +
                " RecordUID" +
                ",InternalPitch as Pitch" +    
                ",CONVERT(bit, 1) as PitchValid" +
                ",InternalRoll as Roll" +
                ",CONVERT(bit, 1) as RollValid" +
                ",NULL" +
                ",NULL" +
                " FROM" +
                " USBLRangeObs" +
                " WHERE {1} AND {2}" +
				" ORDER BY {4} ASC", timestampcolumns, timeClause, decimationclause, filterclause, orderbyclause);

				targetConnection.Open();
				SqlDataReader myReader = myCommand.ExecuteReader();
				if (myReader.HasRows)
				{
					if (prhobs == null)
					{
						prhobs = new List<IPitchRollHeadingObs>();
					}
					SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
					DataTable schemaTable = myReader.GetSchemaTable();
					foreach (DataRow dataRow in schemaTable.Rows)
					{
						DataColumn column = schemaTable.Columns[0];
						columns.Add((string)dataRow[column], (string)dataRow[column]);
					}

					while (myReader.Read())
					{
						// record might be invalid - all values invalid
						ObservationUID obsUID = null;
						PhysicalObjectUID sourceUID = null;
						ReferenceFrameUID parentUID = null;
						AssociationUID assocUID = null;
						InstrumentTime timestamp = InstrumentTime.MinValue;
						long timeticks = 0;

						// ObsUID is read before the SourceUID test and outside any try, so it must
						// never be NULL, even on rows that are then skipped.
						obsUID = new ObservationUID((long)myReader["ObsUID"]);
						
						if ((long)myReader["SourceUID"] != -1) // this is actually invalid in a PDF (which is the only reason this check exists)
						{
							sourceUID = (PhysicalObjectUID)BaseUID.GenerateUIDFromHashCode((int)(myReader["SourceUIDType"]), (long)myReader["SourceUID"]);

							timeticks = (long)myReader["TimeTicks"];
							try
							{
								timestamp = new InstrumentTime(timeticks, 0);
							}
							catch (Exception ex)
							{
								WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51617);
							}

							if (myReader["ParentUID"] != System.DBNull.Value)
							{
								parentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode((int)myReader["ParentUIDType"], (long)myReader["ParentUID"]);
							}

							if (myReader["AssocUID"] != System.DBNull.Value)
							{
								assocUID = new AssociationUID((long)myReader["AssocUID"]);
							}

							try
							{
								double pitch = Double.NaN;
								double roll = Double.NaN;
								double heading = Double.NaN;
								bool pitchvalid = false;
								bool rollvalid = false;
								bool headingvalid = false;

								// Roll is read whenever Pitch is present, so a row with a pitch
								// but a NULL roll fails the cast and is skipped by the catch; a
								// NULL pitch makes pitch and roll zero and invalid.
								if (myReader["Pitch"] != System.DBNull.Value)
								{
									pitch = (double)myReader["Pitch"];
									pitchvalid = (bool)myReader["PitchValid"];
									roll = (double)myReader["Roll"];
									rollvalid = (bool)myReader["RollValid"];
								}
								else
								{
									pitch = 0;
									pitchvalid = false;
									roll = 0;
									rollvalid = false;
								}

								// A NULL heading marks rows from PitchRollObs or USBLRangeObs; the
								// heading is then zero and invalid.
								if (myReader["Heading"] != System.DBNull.Value)
								{
									heading = (double)myReader["Heading"];
									headingvalid = (bool)myReader["HeadingValid"];
								}
								else
								{
									heading = 0;
									headingvalid = false;
								}

								// The typed UID carries the same numeric value as the row's
								// ObsUID.
								PitchRollHeadingObsUID prhobsUID = new PitchRollHeadingObsUID(obsUID.Value);
								PitchRollHeadingObs prhobs1 = new PitchRollHeadingObs(prhobsUID, sourceUID, parentUID, assocUID, timestamp,
								pitch, pitchvalid, roll, rollvalid, heading, headingvalid);

								prhobs.Add(prhobs1);
							}
							catch (Exception ex)
							{
								WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.", 51618);
							}
						} // end if
					}// while
				} // if myreader has rows

				myReader.Close();
			}

			return prhobs;
		}

		/// <summary>
		/// Returns grid positions between from and to, each with its parent's X, Y and Z
		/// interpolated to the row's own time. The query aliases GridPositionObs as this, and for
		/// each axis a correlated subquery finds the nearest valid parent sample at or before and
		/// at or after the row, matched on SourceUID equal to this.ParentUID and the same
		/// FilterUID, then interpolates linearly. A missing parent value leaves that coordinate 0
		/// and its flag false.
		/// </summary>
		public List<IDATGridPositionObs> ReadGridPositionObs(
            string repository, 
            IRepositoryVersion Version, 
            CommonTime from, 
            CommonTime to, 
            int orderofdecimation)
		{
			List<IDATGridPositionObs> gpos = new List<IDATGridPositionObs>();
			// RecordUID is qualified with this because the self join to parent would make a bare
			// column name ambiguous.
			string decimationclause = String.Format("((({0} + this.RecordUID) % {1}) = 0) ", gpos.Count, orderofdecimation);
			string filterclause = "";

			using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
			using (SqlCommand myCommand = new SqlCommand())

			if (targetConnection != null && myCommand != null)
			{
				string orderbyclause;
				string TimeClauseOrderBy;
				// {0} is filled twice with the time column name, so one template serves both
				// schema versions.
				string TimeClauseWhere = "((this.[{0}] >= '{1}') AND (this.[{0}] <= '{2}'))";

				// Template for one interpolated parent coordinate: {0} is the time column, {1} the
				// axis and {2} its validity column, and the result is named Parent{1}, such as
				// ParentX. Example: a previous valid parent sample at time 100 with X 10 and a
				// next one at 300 with X 30 give, for a row at 200, 10 + (30 - 10) * (200 - 100) /
				// (300 - 100) = 20. When only one side exists it is used as is, and equal times
				// use the previous sample, which also avoids dividing by zero.
				string coalesceQuery = "     (         SELECT CASE WHEN next.[{0}] IS NULL " +
				" THEN prev.{1}" +
				"                     WHEN prev.[{0}] IS NULL " +
				" THEN next.{1}" +
				"                     WHEN next.[{0}] = prev.[{0}] " +
				" THEN prev.{1}" +
				"                     ELSE  " +
				" prev.{1} + ((next.{1} - prev.{1}) * (this.[{0}]-prev.[{0}]) /" +
				"                                       (next.[{0}] - prev.[{0}]))" +
				"                END AS [{1}]" +
				"         FROM" +
				"         (SELECT TOP 1 [{0}], [{1}] FROM[GridPositionObs]" +
				"               WHERE [{2}]=1 AND [{0}] <= this.[{0}] and this.ParentUID = SourceUID AND this.filteruid = filteruid" +
				"               ORDER BY [{0}] DESC" +
				"         ) AS prev" +
				"         full outer JOIN" +
				"         (SELECT TOP 1 [{0}], [{1}] FROM[GridPositionObs]" +
				"               WHERE [{2}]=1 AND [{0}] >= this.[{0}] and this.ParentUID = SourceUID AND this.filteruid = filteruid" +
				"               ORDER BY [{0}] ASC" +
				"         ) AS next" +
				"         on(prev.[{0}] <= next.[{0}])" +
				"         where (next.[{0}] - this.[{0}] < 100000000) or (this.[{0}] - prev.[{0}] < 100000000)) AS Parent{1}";

				string timestampcolumns;
                if (Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", Version.SchemaVersion) >= 0)
                {
                    TimeClauseOrderBy = "CommonTimeStampTicks";
                    TimeClauseWhere = string.Format(TimeClauseWhere, TimeClauseOrderBy, from.Ticks, to.Ticks);
                    timestampcolumns = " this.[TimeStamp], this.[CommonTimeStampTicks] AS TimeTicks ";
                    orderbyclause = string.Format("this.[{0}]", TimeClauseOrderBy);
                }
                else
                {
                    TimeClauseOrderBy = "PtpTimeStampNanoSeconds";
                    TimeClauseWhere = string.Format(TimeClauseWhere, TimeClauseOrderBy, from.Ticks, to.Ticks);
                    timestampcolumns = " this.[TimeStamp], this.[PtpTimeStampNanoSeconds] AS TimeTicks ";
                    orderbyclause = string.Format("this.[{0}]", TimeClauseOrderBy);
                }

				myCommand.Connection = targetConnection;
				myCommand.CommandType = CommandType.Text;
				// {5}, {6} and {7} are the X, Y and Z subqueries. Each keeps its result only when
				// the next parent sample is less than 100000000 time-column units after the row or
				// the previous one is less than that before it; otherwise the subquery returns no
				// row and the column comes back NULL.
				myCommand.CommandText = string.Format(@"SET NOCOUNT ON SELECT " +
					"this.[SourceUID]" +
					",this.[SourceUIDType]" +
					", {0}" +
					",this.[FilterUID]" +
					",this.X" +
					",this.Y" +
					",this.Z" +
					",this.[XValid]" +
					",this.[YValid]" +
					",this.[ZValid]" +
					", {5} " + // interpolated parent X Value
					", {6} " +
					", {7} " +
					",this.[HoriPosSD]" +
					",this.[VertPosSD]" +
					",this.[UTMZone]" +
					" FROM [GridPositionObs] this " +
					" LEFT OUTER JOIN [GridPositionObs] parent ON this.ParentUID = parent.SourceUID AND this.filteruid = parent.filteruid AND this.AssocUID = parent.AssocUID " +
					" WHERE {1} AND {2} order by {4} ASC"

				, timestampcolumns, TimeClauseWhere, decimationclause, filterclause, orderbyclause

				, string.Format(coalesceQuery, TimeClauseOrderBy, 'X', "XValid")
				, string.Format(coalesceQuery, TimeClauseOrderBy, 'Y', "YValid")
				, string.Format(coalesceQuery, TimeClauseOrderBy, 'Z', "ZValid")
					);

				targetConnection.Open();
				SqlDataReader myReader = myCommand.ExecuteReader();
				if (myReader.HasRows)
				{
					if (gpos == null)
					{
						gpos = new List<IDATGridPositionObs>();
					}
					SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
					DataTable schemaTable = myReader.GetSchemaTable();
					foreach (DataRow dataRow in schemaTable.Rows)
					{
						DataColumn column = schemaTable.Columns[0];
						columns.Add((string)dataRow[column], (string)dataRow[column]);
					}

					while (myReader.Read())
					{
						PhysicalObjectUID sourceUID = null;
						InstrumentTime timestamp = InstrumentTime.MinValue;
						long timeticks = 0;
						eFilterID filterid = eFilterID.eUSBL;

						// SourceUID and its type are cast without NULL checks outside the per-row
						// try, so a bad value here ends the whole read.
						sourceUID = (PhysicalObjectUID)BaseUID.GenerateUIDFromHashCode((int)(myReader["SourceUIDType"]), (long)myReader["SourceUID"]);

						timeticks = (long)myReader["TimeTicks"];
						try
						{
							// A zero tick count leaves the timestamp at InstrumentTime.MinValue
							// without constructing one.
							if (timeticks != 0)
							{
								timestamp = new InstrumentTime(timeticks, 0);
							}
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex, "[LOG]:[GPOL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51502);
						}

						// FilterUID comes back as a bigint, so it is unboxed as long before
						// narrowing to the enum; NULL keeps eUSBL.
						if (myReader["FilterUID"] != System.DBNull.Value)
						{
							filterid = (eFilterID)(int)(long)myReader["FilterUID"];
						}

						try
						{
							double parentX = 0;
							double parentY = 0;
							double parentZ = 0;
							bool parentxtype = false;
							bool parentytype = false;
							bool parentztype = false;
							double x = 0;
							double y = 0;
							double z = 0;
							bool xvalid = false;
							bool yvalid = false;
							bool zvalid = false;
							double horizposSD = 0;
							double vertposSD = 0;
							string utmzone = string.Empty;

							// The row's own coordinates and flags are cast without NULL checks, so
							// a NULL here drops the row through the catch below.
							x = (double)myReader["X"];
							y = (double)myReader["Y"];
							z = (double)myReader["Z"];
							xvalid = (bool)myReader["XValid"];
							yvalid = (bool)myReader["YValid"];
							zvalid = (bool)myReader["ZValid"];

							if (myReader["HoriPosSD"] != System.DBNull.Value)
							{
								horizposSD = (double)myReader["HoriPosSD"];
							}

							if (myReader["VertPosSD"] != System.DBNull.Value)
							{
								vertposSD = (double)myReader["VertPosSD"];
							}

							// A NULL Parent column means no parent sample qualified, leaving that
							// coordinate 0 and its has-value flag false.
							if (myReader["ParentX"] != System.DBNull.Value)
							{
								parentX = (double)myReader["ParentX"];
								parentxtype = true;
							}

							if (myReader["ParentY"] != System.DBNull.Value)
							{
								parentY = (double)myReader["ParentY"];
								parentytype = true;
							}

							if (myReader["ParentZ"] != System.DBNull.Value)
							{
								parentZ = (double)myReader["ParentZ"];
								parentztype = true;
							}
							// ToString turns a NULL UTM zone into an empty string rather than
							// throwing.
							utmzone = myReader["UTMZone"].ToString();

							DATGridPositionObs gp = new DATGridPositionObs(sourceUID, timestamp, parentX, parentxtype, parentY, parentytype, parentZ, parentztype, x, xvalid, y, yvalid, z, zvalid, horizposSD, vertposSD, utmzone, filterid);
							gpos.Add(gp);
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex, "[LOG]:[GPOL] Unexpected exception thrown when extracting obs data.", 51503);
						}
					}// while
				} // if myreader has rows

				myReader.Close();
			}

			return gpos;
		}

		/// <summary>
		/// Reads DepthObs rows between from and to in time order, one DepthObs per row, following
		/// the pattern of ReadPRHObs over a single table with no UNION. Rows with SourceUID -1 are
		/// skipped, and a NULL depth becomes 0 and invalid.
		/// </summary>
		public List<IDepthObs> ReadDepthObs(string repository, IRepositoryVersion Version, CommonTime from, CommonTime to, int orderofdecimation)
		{
			List<IDepthObs> depthobs = new List<IDepthObs>();
			string decimationclause = String.Format("((({0} + RecordUID) % {1}) = 0) ", depthobs.Count, orderofdecimation);

			using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
			using (SqlCommand myCommand = new SqlCommand())

			if (targetConnection != null && myCommand != null)
			{
				myCommand.Connection = targetConnection;
				myCommand.CommandType = CommandType.Text;
				string timestampcolumns;
				string timeClause;
				string orderbyclause;
                if (Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", Version.SchemaVersion) >= 0)
                {
                    timeClause = string.Format("(([CommonTimeStampTicks] >= '{0}') AND ([CommonTimeStampTicks] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " [TimeStamp], [CommonTimeStampTicks] AS TimeTicks, ";
                    orderbyclause = "[CommonTimeStampTicks]";
                }
                else
                {
                    timeClause = string.Format("(([PtpTimeStampNanoSeconds] >= '{0}') AND ([PtpTimeStampNanoSeconds] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " [TimeStamp], [PtpTimeStampNanoSeconds] AS TimeTicks,";
                    orderbyclause = "[PtpTimeStampNanoSeconds]";
                }
				// {0} ends with a comma, so RecordUID follows directly, and the ORDER BY keyword
				// stays separate from the WHERE only because the decimation clause ends in a
				// space.
				myCommand.CommandText = string.Format(@"SET NOCOUNT ON " + 
				"SELECT " +
				"ObsUID" +
				",SourceUID" +
				",SourceUIDType" +
				",ParentUID" +
				",ParentUIDType" +
				",AssocUID" +
				",{0}" +
				"RecordUID" +
				",Depth" +
				",DepthValid" +
				" FROM" +
				" DepthObs" +
				" WHERE {1} AND {2}" +
				"ORDER BY {3} ASC", timestampcolumns, timeClause, decimationclause, orderbyclause);

				targetConnection.Open();
				SqlDataReader myReader = myCommand.ExecuteReader();
				if (myReader.HasRows)
				{
					if (depthobs == null)
					{
						depthobs = new List<IDepthObs>();
					}
					SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
					DataTable schemaTable = myReader.GetSchemaTable();
					foreach (DataRow dataRow in schemaTable.Rows)
					{
						DataColumn column = schemaTable.Columns[0];
						columns.Add((string)dataRow[column], (string)dataRow[column]);
					}

					while (myReader.Read())
					{
						// record might be invalid - all values invalid
						ObservationUID obsUID = null;
						PhysicalObjectUID sourceUID = null;
						ReferenceFrameUID parentUID = null;
						AssociationUID assocUID = null;
						InstrumentTime timestamp = InstrumentTime.MinValue;
						long timeticks = 0;

						obsUID = new ObservationUID((long)myReader["ObsUID"]);

						if ((long)myReader["SourceUID"] != -1) // this is actually invalid in a PDF (which is the only reason this check exists)
						{
							sourceUID = (PhysicalObjectUID)BaseUID.GenerateUIDFromHashCode((int)(myReader["SourceUIDType"]), (long)myReader["SourceUID"]);

							timeticks = (long)myReader["TimeTicks"];
							try
							{
								timestamp = new InstrumentTime(timeticks, 0);
							}
							catch (Exception ex)
							{
								WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51617);
							}

							if (myReader["ParentUID"] != System.DBNull.Value)
							{
								parentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode((int)myReader["ParentUIDType"], (long)myReader["ParentUID"]);
							}

							if (myReader["AssocUID"] != System.DBNull.Value)
							{
								assocUID = new AssociationUID((long)myReader["AssocUID"]);
							}

							try
							{
								double depth = Double.NaN;
								bool depthvalid = false;

								// DepthValid is read only when Depth is present; with a NULL depth
								// both fall back to 0 and false.
								if (myReader["Depth"] != System.DBNull.Value)
								{
									depth = (double)myReader["Depth"];
									depthvalid = (bool)myReader["DepthValid"];
								}
								else
								{
									depth = 0;
									depthvalid = false;
								}

								DepthObsUID depthobsUID = new DepthObsUID(obsUID.Value);
								DepthObs depthobs1 = new DepthObs(depthobsUID, sourceUID, parentUID, assocUID, timestamp, depth, depthvalid);

								depthobs.Add(depthobs1);
							}
							catch (Exception ex)
							{
								WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.", 51618);
							}
						} // end if
					}// while
				} // if myreader has rows

				myReader.Close();
			}

			return depthobs;
		}

        /// <summary>
        /// Returns latitude, longitude and altitude observations between from and to, with GNSS
        /// quality, HDOP and satellite count where they exist. The union has three parts:
        /// unparented LatLongObs rows joined to GPSLatLongObs by AssocUID; unparented rows with no
        /// GPSLatLongObs match, carrying NULL quality fields; and parented rows whose latitude and
        /// longitude come from the ProcessGPSObs row with the same AssocUID and FilterUID whose
        /// SourceUID is the parent. NULL values become 0 and invalid.
        /// </summary>
        public List<IGPSLatLongObs> ReadLatLongObs(string repository, IRepositoryVersion Version, CommonTime from, CommonTime to, int orderofdecimation)
        {
            List<IGPSLatLongObs> latlongobs = new List<IGPSLatLongObs>();
            string decimationclause = String.Format("((({0} + l.RecordUID) % {1}) = 0) ", latlongobs.Count, orderofdecimation);

            using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
            using (SqlCommand myCommand = new SqlCommand())

            if (targetConnection != null && myCommand != null)
            {
                myCommand.Connection = targetConnection;
                myCommand.CommandType = CommandType.Text;
                string timestampcolumns;
                string timeClause;
                string orderbyclause;
                if (Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", Version.SchemaVersion) >= 0)
                {
                    timeClause = string.Format("((l.[CommonTimeStampTicks] >= '{0}') AND (l.[CommonTimeStampTicks] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " l.[TimeStamp], l.[CommonTimeStampTicks] AS TimeTicks, ";
                    orderbyclause = "l.[CommonTimeStampTicks]";
                }
                else
                {
                    timeClause = string.Format("((l.[PtpTimeStampNanoSeconds] >= '{0}') AND (l.[PtpTimeStampNanoSeconds] <= '{1}'))", from.Ticks, to.Ticks);
                    timestampcolumns = " l.[TimeStamp], l.[PtpTimeStampNanoSeconds] AS TimeTicks,";
                    orderbyclause = "l.[PtpTimeStampNanoSeconds]";
                }
                // All three SELECTs alias LatLongObs as l, so the shared time, decimation and
                // ORDER BY clauses, which name l, apply to each of them. In the third part
                // ProcessGPSObs supplies the coordinates while altitude still comes from
                // LatLongObs.
                myCommand.CommandText = string.Format(@"SET NOCOUNT ON " +
                "SELECT " +
                "l.[ObsUID]" +
                ", l.[SourceUID]" +
                ", l.[SourceUIDType]" +
                ", l.[ParentUID]" +
                ", l.[ParentUIDType]" +
                ", l.[AssocUID]" +
                ",{0}" +
                "l.[RecordUID]" +
                ", l.[Latitude]" +
                ", l.[LatitudeValid]" +
                ", l.[Longitude]" +
                ", l.[LongitudeValid]" +
                ", l.[Altitude]" +
                ", l.[AltitudeValid]" +
                ", g.[Quality]" +
                ", g.[HDOP]" +
                ", g.[Satellites]" +
                " FROM [LatLongObs] l" +
                " , [GPSLatLongObs] g" +
                " WHERE l.ParentUID is null" +
                " AND l.[AssocUid]=g.[AssocUid] and {1} AND {2}" +
                " union " +
                "SELECT " +
                "l.[ObsUID]" +
                ", l.[SourceUID]" +
                ", l.[SourceUIDType]" +
                ", l.[ParentUID]" +
                ", l.[ParentUIDType]" +
                ", l.[AssocUID]" +
                ",{0}" +
                "l.[RecordUID]" +
                ", l.[Latitude]" +
                ", l.[LatitudeValid]" +
                ", l.[Longitude]" +
                ", l.[LongitudeValid]" +
                ", l.[Altitude]" +
                ", l.[AltitudeValid]" +
                ", NULL, NULL, NULL" +
                " FROM [LatLongObs] l" +
                " WHERE l.ParentUID is null" +
                " AND l.AssocUID NOT IN (select AssocUID from GPSLatLongObs)" +
                " and {1} AND {2}" +
                " union " +
                "SELECT " +
                "l.[ObsUID]" +
                ", l.[SourceUID]" +
                ", l.[SourceUIDType]" +
                ", l.[ParentUID]" +
                ", l.[ParentUIDType]" +
                ", l.[AssocUID]" +
                ",{0}" +
                "l.[RecordUID]" +
                ", gp.Latitude" +
                ", gp.LatitudeValid" +
                ", gp.Longitude" +
                ", gp.LongitudeValid" +
                ", l.[Altitude]" +
                ", l.[AltitudeValid]" +
                ", g.[Quality]" +
                ", g.[HDOP]" +
                ", g.[Satellites]" +
                " FROM [LatLongObs] l" +
                " , [GPSLatLongObs] g" +
                " , [ProcessGPSObs] gp" +
                " WHERE l.ParentUID is not null" +
                " AND l.[AssocUid]=g.[AssocUid]" +
                " AND l.[AssocUid]=gp.[AssocUid]" +
                " AND l.filteruid=gp.filteruid" +
                " and gp.SourceUID = l.ParentUID" +
                " and {1} AND {2}" +
                " ORDER BY {3} ASC", timestampcolumns, timeClause, decimationclause, orderbyclause);

                targetConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    if (latlongobs == null)
                    {
                        latlongobs = new List<IGPSLatLongObs>();
                    }
                    SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
                    DataTable schemaTable = myReader.GetSchemaTable();
                    foreach (DataRow dataRow in schemaTable.Rows)
                    {
                        DataColumn column = schemaTable.Columns[0];
                        columns.Add((string)dataRow[column], (string)dataRow[column]);
                    }

                    while (myReader.Read())
                    {
                        // record might be invalid - all values invalid
                        ObservationUID obsUID = null;
                        PhysicalObjectUID sourceUID = null;
                        ReferenceFrameUID parentUID = null;
                        AssociationUID assocUID = null;
                        InstrumentTime timestamp = InstrumentTime.MinValue;
                        long timeticks = 0;

                        obsUID = new ObservationUID((long)myReader["ObsUID"]);

                        if ((long)myReader["SourceUID"] != -1) // this is actually invalid in a PDF (which is the only reason this check exists)
                        {
                            sourceUID = (PhysicalObjectUID)BaseUID.GenerateUIDFromHashCode((int)(myReader["SourceUIDType"]), (long)myReader["SourceUID"]);

                            timeticks = (long)myReader["TimeTicks"];
                            try
                            {
                                timestamp = new InstrumentTime(timeticks, 0);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51617);
                            }

                            if (myReader["ParentUID"] != System.DBNull.Value)
                            {
                                parentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode((int)myReader["ParentUIDType"], (long)myReader["ParentUID"]);
                            }

                            if (myReader["AssocUID"] != System.DBNull.Value)
                            {
                                assocUID = new AssociationUID((long)myReader["AssocUID"]);
                            }

                            try
                            {
                                double latitude = Double.NaN;
                                bool latitudevalid = false;
                                double longitude = Double.NaN;
                                bool longitudevalid = false;
                                double altitude = Double.NaN;
                                bool altitudevalid = false;

                                // Quality, satellites and HDOP stay 0 when a row supplies NULL for
                                // them; Quality and Satellites are tinyint columns and HDOP a
                                // float.
                                byte quality = 0;
                                byte satellites = 0;
                                double HDOP = 0.0;

                                // No date column is selected, so every observation gets
                                // DateTime.MinValue for its date.
                                DateTime datetime = DateTime.MinValue;

                                // latlongobs
                                if (myReader["Latitude"] != System.DBNull.Value)
                                {
                                    latitude = (double)myReader["Latitude"];
                                    latitudevalid = (bool)myReader["LatitudeValid"];
                                }
                                else
                                {
                                    latitude = 0;
                                    latitudevalid = false;
                                }
                                if (myReader["Longitude"] != System.DBNull.Value)
                                {
                                    longitude = (double)myReader["Longitude"];
                                    longitudevalid = (bool)myReader["LongitudeValid"];
                                }
                                else
                                {
                                    longitude = 0;
                                    longitudevalid = false;
                                }
                                if (myReader["Altitude"] != System.DBNull.Value)
                                {
                                    altitude = (double)myReader["Altitude"];
                                    altitudevalid = (bool)myReader["AltitudeValid"];
                                }
                                else
                                {
                                    altitude = 0;
                                    altitudevalid = false;
                                }

                                // gpslatlongobs
                                if (myReader["Quality"] != System.DBNull.Value)
                                {
                                    quality = (byte)myReader["Quality"];
                                }

                                if (myReader["Satellites"] != System.DBNull.Value)
                                {
                                    satellites = (byte)myReader["Satellites"];
                                }

                                if (myReader["HDOP"] != System.DBNull.Value)
                                {
                                    HDOP = (double)myReader["HDOP"];
                                }

                                GPSLatLongObsUID latlongobsUID = new GPSLatLongObsUID(obsUID.Value);
                                // The cast to GPSFixQuality keeps the raw byte, so a quality code
                                // that matches no enum member still passes through as its number.
                                GPSLatLongObs latlongobsrow = new GPSLatLongObs(latlongobsUID, sourceUID, parentUID, assocUID, timestamp, latitude, latitudevalid, longitude, longitudevalid,
                                    altitude, altitudevalid, (GPSFixQuality)quality, HDOP, satellites, datetime);

                                latlongobs.Add(latlongobsrow);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.", 51618);
                            }
                        } // end if
                    }// while
                } // if myreader has rows

                myReader.Close();
            }

            return latlongobs;
        }

        /// <summary>
        /// Builds a time-ordered list of validity markers from many tables of one repository. Each
        /// SELECT of the inner union tags its rows with a Name, its RecordUID, a time column
        /// aliased TimeTicks, a Valid bit and a readable Description. The outer query filters by
        /// time and decimation, DISTINCT removes repeated rows, and each Name is mapped to an
        /// ObsType through the enum's description attributes.
        /// </summary>
        public List<IObsValid> ReadObsValid(string repository, IRepositoryVersion Version, CommonTime from, CommonTime to, int orderofdecimation)
        {
            List<IObsValid> obsvalid = new List<IObsValid>();
            // this does grab from tables we are interested in
            string decimationclause = String.Format("((({0} + RecordUID) % {1}) = 0) ", obsvalid.Count, orderofdecimation);

            using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
            using (SqlCommand myCommand = new SqlCommand())

            if (targetConnection != null && myCommand != null)
            {
                myCommand.Connection = targetConnection;
                myCommand.CommandType = CommandType.Text;
                string xccalc;
                string dbvcalc;
                if (Version == null || RepositoryVersion.CompareVersionNumbers("1.00.00.20", Version.SchemaVersion) >= 0)
                {
                    xccalc = "case when CrossCorrelation < 0.0 then 0.0 else CrossCorrelation end";
                    dbvcalc = "case when DecibelVoltage > -100.0 then DecibelVoltage else 0.0 end";
                }
                else
                {
                    xccalc = "0";
                    dbvcalc = "0";
                }
                string orderbyclause;
                // Unlike the other readers, orderbyclause here holds a select-list item, the
                // column plus AS TimeTicks, because the time filter and ORDER BY run on the outer
                // query, where only the alias exists.
                if (Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", Version.SchemaVersion) >= 0)
                {
                    orderbyclause = " [CommonTimeStampTicks] AS TimeTicks ";
                }
                else
                {
                    orderbyclause = " [PtpTimeStampNanoSeconds] AS TimeTicks";
                }
                string orderbyclause2 = "[TimeTicks]";
                // The outer query applies the time range to the TimeTicks alias and the decimation
                // test to the RecordUID of whichever table each row came from, so one modulo test
                // spans RecordUIDs of different tables.
                string timeClause = string.Format("(([TimeTicks] >= '{0}') AND ([TimeTicks] <= '{1}')) ", from.Ticks, to.Ticks);
                // Inner SELECTs must match in column count and order. The | and & operators act on
                // bit columns, so LatLong, GridPos and Battery are valid when any flag is set,
                // while SoundSpeed and Attitude need both. A and V mark valid and invalid parts.
                // LS Status shows four characters starting at the seventh of RejectCode's hex
                // text. Heading rows come from HeadingObs only where FilterUID is NULL, and from
                // PitchRollHeadingObs unless HeadingType is 255. Range and USBL Vector
                // descriptions cite NodeID2.
                myCommand.CommandText = string.Format(@"SET NOCOUNT ON "
				+ "SELECT distinct [Name], {3}, [Valid], [Description] from ("

				+ "   SELECT 'GNSS' [Name], RecordUID, {0}, GPSValid [Valid],"
				+ "   'Src:'+convert(varchar, SourceUID) +"
				+ "   '| Quality: '+convert(varchar, Quality)+"
				+ "   ', HDOP: '+convert(varchar, HDOP)+"
				+ "   ', Satellites: '+convert(varchar, Satellites) [Description] FROM [GPSLatLongObs]"
				+ "   UNION"
				+ "   SELECT 'LatLong' [Name], RecordUID, {0}, LatitudeValid | LongitudeValid | AltitudeValid [Valid], "
				+ "   'Src:'+convert(varchar, SourceUID) +"
				+ "   '| Lat: '+ case when LatitudeValid<>0 THEN 'A' ELSE 'V' END +"
				+ "   ', Long: '+ case when LongitudeValid<>0 THEN 'A' ELSE 'V' END +"
				+ "   ', Alt: '+ case when AltitudeValid<>0 THEN 'A' ELSE 'V' END [Description] FROM [LatLongObs]"
				+ "   UNION"
				+ "   SELECT 'JobSave' [Name], "
				+ "   RecordUID, {0}, cast(1 as bit) [Valid], '' [Description] FROM [Job]"
				+ "   UNION"
				+ "   SELECT 'CalEvent' [Name], RecordUID, {0}, cast(case when Type = 0 or Type = 1 THEN 1 ELSE 0 END as bit) [Valid],"
				+ "   case when Type=0 then 'CASIUS Start'"
				+ "   when Type = 1 then 'CASIUS LegStart'"
				+ "   when Type = 2 then 'CASIUS LegEnd'"
				+ "   when Type = 3 then 'CASIUS End' else '' end[Description] FROM [CalibrationEvents]"
				+ "   UNION"
				+ "   SELECT 'Alarm' [Name], RecordUID, {0}, cast(case when State = 0 THEN 0 ELSE 1 END as bit) [Valid], Summary [Description] FROM [Alarms]"
				+ "   UNION"
				+ "   SELECT 'Range' [Name], r.RecordUID, {0}, TravelTimeValid [Valid],"
				+ "   'Src:'+convert(varchar, n.NodeID2) +"
				+ "   '| XC: '+convert(varchar, {5})+"
				+ "   ', SL: '+convert(varchar, SignalLevel)+"
				+ "   ', SNR: '+convert(varchar, SignalNoiseRatio)+"
				+ "   ', dBV: '+convert(varchar, {6}) [Description] FROM [RangeObs] as r"
				+ "   JOIN Nodes as n ON r.ObsUID = n.ObsUID"
				+ "   UNION"
				+ "   SELECT 'USBL Vector' [Name], v.RecordUID, {0}, Valid [Valid],"
				+ "   'Src:'+convert(varchar, n.NodeID2) +"
				+ "   '| RT: '+convert(varchar, GoodSamples)+"
				+ "   ', QjSum: '+convert(varchar, QBSum) [Description] FROM [USBLVectorObs] as v"
				+ "   JOIN Nodes as n ON v.ObsUID = n.ObsUID"
				+ "   UNION"
				+ "   SELECT 'Battery' [Name], RecordUID, {0}, VoltageValid | CountValid [Valid]," + // bitwise (bits set vs 0), not logic (true vs. false)
				"       'Src:'+convert(varchar, SourceUID) + '| Voltage: '+convert(varchar,Voltage)+', Count: '+convert(varchar,Count) [Description]" +
				"       FROM [BatteryObs]"  // valid if either voltage or count was valid (voltage and count presumably likely to be on the same piece of hardware always in these versions at least)
				+ "   UNION"
				+ "   SELECT 'LS Status' [Name], RecordUID, {0},cast(case when RejectCode <> 0 THEN 0 ELSE 1 END as bit) [Valid], 'Code: '+substring(master.dbo.fn_varbintohexstr(RejectCode),7,4) [Description] FROM [MUSBLObs]"
				+ "   UNION"
				+ "   SELECT 'GridPos' [Name], RecordUID, {0}, XValid | YValid | ZValid [Valid],"
				+ "   'Src:'+convert(varchar, SourceUID) +"
				+ "   ', F:'+convert(varchar, FilterUID) +"
				+ "   '| X: '+ case when XValid=1 THEN 'A' ELSE 'V' END + " +
				"   ', Y: '+ case when YValid=1 THEN 'A' ELSE 'V' END + " +
				"   ', Z: '+ case when ZValid=1 THEN 'A' ELSE 'V' END [Description] FROM [GridPositionObs]"
				+ "   UNION"
				+ "   SELECT 'SoundSpeed' [Name], RecordUID, {0}, SpeedValid & DepthValid [Valid],"
				+ "   'D: ' + case when DepthValid = 1 THEN 'A' ELSE 'V' END + " +
				"   ', P: '+ case when PressureValid=1 THEN 'A' ELSE 'V' END + " +
				"   ', T: '+ case when TemperatureValid=1 THEN 'A' ELSE 'V' END + " +
				"   ', S: '+ case when SalinityValid=1 THEN 'A' ELSE 'V' END [Description] FROM [SoundSpeedObs]"
				+ "   UNION"
				+ "   SELECT 'Attitude' [Name], RecordUID, {0}, PitchValid & RollValid [Valid], " +
				"       'Src:'+convert(varchar, SourceUID) + '| AttitudeType: '+convert(varchar, AttitudeType) [Description] FROM [PitchRollObs]"
				+ "   UNION"
				+ "   SELECT 'Attitude' [Name], RecordUID, {0}, PitchValid & RollValid [Valid], " +
				"   'Src:'+convert(varchar, SourceUID) + '| AttitudeType: '+convert(varchar, AttitudeType) [Description] FROM [PitchRollHeadingObs]"
				+ "   UNION"
				+ "   SELECT 'Heading' [Name], RecordUID, {0}, HeadingValid [Valid], " +
				"   'Src:'+convert(varchar, SourceUID) + '| HeadingType: '+convert(varchar, HeadingType) [Description] FROM [HeadingObs]" + " where FilterUID is null"
				+ "   UNION"
				+ "   SELECT 'Heading' [Name], RecordUID, {0}, HeadingValid [Valid], " +
				"   'Src:'+convert(varchar, SourceUID) + '| HeadingType: '+convert(varchar, HeadingType) [Description] FROM [PitchRollHeadingObs]" + " where headingtype != 255"
				+ "   UNION"
				+ "   SELECT 'Depth' [Name], RecordUID, {0}, DepthValid [Valid], " +
				"   'Src:'+convert(varchar, SourceUID) + '| '+" +
				" case when DepthValid = 1 THEN 'Valid' ELSE 'Invalid' END [Description] FROM [DepthObs]"
				+ "   UNION"
				+ "   SELECT 'UserTrans' [Name], RecordUID, {0}, cast(1 as bit) [Valid], [Message] [Description] FROM [Events] where [Type] = 3"
				+ ") as a WHERE {1} AND {2} ORDER BY {3} ASC"

				, orderbyclause, timeClause, decimationclause, orderbyclause2, (int)eEventType.transaction, xccalc, dbvcalc);

                targetConnection.Open();
                SqlDataReader myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    if (obsvalid == null)
                    {
                        obsvalid = new List<IObsValid>();
                    }
                    SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
                    DataTable schemaTable = myReader.GetSchemaTable();
                    foreach (DataRow dataRow in schemaTable.Rows)
                    {
                        DataColumn column = schemaTable.Columns[0];
                        columns.Add((string)dataRow[column], (string)dataRow[column]);
                    }

                    while (myReader.Read())
                    {
                        // record might be invalid - all values invalid
                        InstrumentTime timestamp = InstrumentTime.MinValue;
                        long timeticks = 0;
                        // TimeTicks is cast outside any try, so it must not be NULL.
                        timeticks = (long)myReader["TimeTicks"];
                        try
                        {
                            timestamp = new InstrumentTime(timeticks, 0);
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51617);
                        }
                        try
                        {
                            bool valid = false;
                            // Starts as the all-bits-set value and keeps it when Name is NULL.
                            ObsType obstype = (ObsType)(~0);

                            if (myReader["Valid"] != System.DBNull.Value)
                            {
                                valid = (bool)myReader["Valid"];
                            }
                            if (myReader["Name"] != System.DBNull.Value)
                            {
                                string nameString = myReader["Name"].ToString();
                                // Maps the literal Name, such as GNSS or Battery, to the ObsType
                                // member whose description matches; any exception from the lookup
                                // is caught below and skips the row.
                                obstype = (ObsType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ObsType), nameString);
                            }
                            ObsValid obsvalid1 = new ObsValid(timestamp, obstype, valid);
                            // Description is optional; a NULL leaves the ObsValid's description as
                            // the constructor set it.
                            if (myReader["Description"] != System.DBNull.Value)
                            {
                                obsvalid1.Description = myReader["Description"].ToString();
                            }
                            obsvalid.Add(obsvalid1);
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.", 51618);
                        }
                    }// while
                } // if myreader has rows

                myReader.Close();
            }

            return obsvalid;
        }


        /// <summary>
        /// Rounds to the nearest whole hour, with half an hour rounding up: 2 h 29 min gives 2 h
        /// and 2 h 30 min gives 3 h. Negative spans are rounded by magnitude and negated, so -2 h
        /// 30 min gives -3 h. Only the minute component is tested after (int)TotalHours truncates,
        /// so 2 h 29 min 59 s still gives 2 h.
        /// </summary>
        public static TimeSpan Round(TimeSpan input)
		{
			if (input < TimeSpan.Zero) return -Round(-input);
			int h = (int)input.TotalHours;
			if (input.Minutes >= 30) h++;
			return TimeSpan.FromHours(h);
		}


		/// <summary>
		/// Loads the most recent JobFile XML, by TimeStamp, into doc from the first repository that
		/// has one, walking m_RepositoryList in reverse. LoadRepositories already reversed the
		/// sorted file list, so this walk follows the order GetMDFFilesinOrder produced. Returns
		/// true once a document loads; a repository whose XML fails to load is logged and the next
		/// one is tried. The list must have been built first, since it is null before
		/// LoadRepositories.
		/// </summary>
		public bool ReadJob(ref XmlDocument doc)
		{
			bool foundjob = false;

			foreach (IRepositoryDetails rep in m_RepositoryList.Reverse<IRepositoryDetails>())
			{
				if (rep != null)
				{
					string repository = rep.Name;
					using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
					using (SqlCommand myCommand = new SqlCommand())

					if (targetConnection != null && myCommand != null)
					{
						myCommand.Connection = targetConnection;
						myCommand.CommandType = CommandType.Text;
						myCommand.CommandText = string.Format(@"SET NOCOUNT ON SELECT TOP (1) [JobFile] FROM [Job] order by [TimeStamp] desc");

						targetConnection.Open();
						SqlDataReader myReader = myCommand.ExecuteReader();
						if (myReader.HasRows && myReader.Read())
						{
							try
							{
								// Loading replaces whatever content doc already held.
								doc.Load(myReader.GetSqlXml(0).CreateReader());
								foundjob = true;
								break;
							}
							catch (Exception ex)
							{
								WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when job from database.", 51488);
							}
						}
						myReader.Close();
					}
				}
			}

			return foundjob;
		}

        /// <summary>
        /// Collects Events rows from every repository into one list, in m_RepositoryList order,
        /// choosing each repository's time column by its own schema version, so repositories of one
        /// job may differ. Each row becomes an Event with its stored type and message; a row that
        /// fails conversion is logged and skipped.
        /// </summary>
        public List<IEvent> ReadEvents(int orderofdecimation)
        {
            List<IEvent> obsvalid = new List<IEvent>();

            foreach (IRepositoryDetails rep in m_RepositoryList)
            {
                string repository = rep.Name;

                // this doesnt grab from tables we are interested in
                string timeClause = string.Format("([TimeStamp] <= '{0}')", new CommonTime(System.DateTime.UtcNow).ToString("yyyyMMdd HH:mm:ss.FFF"));
                // The offset is the number of events already collected from earlier repositories.
                // If the first repository contributed 7 and the order is 5, the next one is
                // filtered by ((7 + RecordUID) % 5) = 0, keeping RecordUID 3, 8, 13 and so on.
                string decimationclause = String.Format("((({0} + RecordUID) % {1}) = 0) ", obsvalid.Count, orderofdecimation);

                using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
                using (SqlCommand myCommand = new SqlCommand())

                if (targetConnection != null && myCommand != null)
                {
                    // check repo version for doing timestamp right
                    string tsname;
                    bool timestampTicks = false;
                    if (rep.Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", rep.Version.SchemaVersion) >= 0)            
                    {
                        tsname = "[CommonTimeStampTicks]";
                        timestampTicks = true;
                    }
                    else
                    {
                        tsname = "[PtpTimeStampNanoSeconds]";
                    }

                    myCommand.Connection = targetConnection;
                    myCommand.CommandType = CommandType.Text;
                    // The WHERE holds the decimation clause, and rows come back ordered by the
                    // chosen time column. SELECT * lets the reader fetch columns by name, so only
                    // the time column the version implies has to exist.
                    myCommand.CommandText = string.Format(@"SET NOCOUNT ON SELECT  * FROM Events WHERE {1} ORDER BY {2} ASC", timeClause, decimationclause, tsname);

                    targetConnection.Open();
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    if (myReader.HasRows)
                    {
                        if (obsvalid == null)
                        {
                            obsvalid = new List<IEvent>();
                        }

                        while (myReader.Read())
                        {
                            // record might be invalid - all values invalid
                            ObservationUID obsUID = null;
                            BaseUID sourceUID = null;
                            ReferenceFrameUID parentUID = null;
                            AssociationUID assocUID = null;
                            InstrumentTime timestamp = InstrumentTime.MinValue;
                            long timeticks = 0;

                            obsUID = new ObservationUID((long)myReader["ObsUID"]);

                            // The flag set together with tsname decides which time column is
                            // unboxed for each row.
                            if (timestampTicks)
                            {
                                timeticks = (long)myReader["CommonTimeStampTicks"];
                            }
                            else
                            {
                                timeticks = (long)myReader["PtpTimeStampNanoSeconds"];
                            }
                            try
                            {
                                timestamp = new InstrumentTime(timeticks, 0);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51488);
                            }

                            // SourceUID is optional for events and kept as a plain BaseUID, unlike
                            // the observation readers, which cast it to PhysicalObjectUID.
                            if (myReader["SourceUID"] != System.DBNull.Value)
                            {
                                sourceUID = BaseUID.GenerateUIDFromHashCode((int)myReader["SourceUIDType"], (long)myReader["SourceUID"]);
                            }

                            if (myReader["ParentUID"] != System.DBNull.Value)
                            {
                                parentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode((int)myReader["ParentUIDType"], (long)myReader["ParentUID"]);
                            }

                            if (myReader["AssocUID"] != System.DBNull.Value)
                            {
                                assocUID = new AssociationUID((long)myReader["AssocUID"]);
                            }

                            try
                            {
                                short type = 0;
                                string message = string.Empty;

                                // Type is a tinyint unboxed as byte; the cast to eEventType keeps
                                // codes without a member as their numbers. Message uses ToString,
                                // so NULL becomes an empty string.
                                type = (byte)myReader["Type"];
                                message = myReader["Message"].ToString();

                                EventUID eventuid = null;
                                if (obsUID != null)
                                {
                                    eventuid = new EventUID(obsUID.Value);
                                }
                                else
                                {
                                    eventuid = new EventUID();
                                }
                                IEvent obsvalid1 = new Ixmebex.EventModel.Event(eventuid, sourceUID, parentUID, assocUID, timestamp, (eEventType)type, message, false);
                                obsvalid.Add(obsvalid1);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when extracting obs data.", 51489);
                            }
                        }// while
                    } // if myreader has rows

                    myReader.Close();
                }
            }

            return obsvalid;
        }

        /// <summary>
        /// Follows ReadEvents over the Alarms table: the same walk over every repository, the same
        /// growing decimation offset and the same per-repository time column. Each row becomes an
        /// Alarm with its type ID, severity, state, text fields and optional originator and
        /// category; a row that fails conversion is logged and skipped.
        /// </summary>
        public List<IAlarm> ReadAlarms(int orderofdecimation)
        {
            List<IAlarm> obsvalid = new List<IAlarm>();

            foreach (IRepositoryDetails rep in m_RepositoryList)
            {
                string repository = rep.Name;

                // this doesnt grab from tables we are interested in
                string timeClause = string.Format("([TimeStamp] <= '{0}')", new CommonTime(System.DateTime.UtcNow).ToString("yyyyMMdd HH:mm:ss.FFF"));
                string decimationclause = String.Format("((({0} + RecordUID) % {1}) = 0) ", obsvalid.Count, orderofdecimation);

                using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
                using (SqlCommand myCommand = new SqlCommand())

                if (targetConnection != null && myCommand != null)
                {
                    // check repo for doing timestamp right
                    string tsname;
                    bool timestampTicks = false;
                    if (rep.Version == null || RepositoryVersion.CompareVersionNumbers("2.00.00.21", rep.Version.SchemaVersion) >= 0)
                    {
                        tsname = "[CommonTimeStampTicks]";
                        timestampTicks = true;
                    }
                    else
                    {
                        tsname = "[PtpTimeStampNanoSeconds]";
                    }

                    myCommand.Connection = targetConnection;
                    myCommand.CommandType = CommandType.Text;
                    myCommand.CommandText = string.Format(@"SET NOCOUNT ON SELECT  * FROM Alarms WHERE {1} ORDER BY {2} ASC", timeClause, decimationclause, tsname);

                    targetConnection.Open();
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    if (myReader.HasRows)
                    {
                        if (obsvalid == null)
                        {
                            obsvalid = new List<IAlarm>();
                        }

                        while (myReader.Read())
                        {
                            // record might be invalid - all values invalid
                            ObservationUID obsUID = null;
                            BaseUID sourceUID = null;
                            ReferenceFrameUID parentUID = null;
                            AssociationUID assocUID = null;
                            InstrumentTime timestamp = InstrumentTime.MinValue;
                            long timeticks = 0;

                            obsUID = new ObservationUID((long)myReader["ObsUID"]);

                            if (timestampTicks)
                            {
                                timeticks = (long)myReader["CommonTimeStampTicks"];
                            }
                            else
                            {
                                timeticks = (long)myReader["PtpTimeStampNanoSeconds"];
                            }
                            try
                            {
                                timestamp = new InstrumentTime(timeticks, 0);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when creating timestamp from ticks count (2).", 51488);
                            }

                            if (myReader["SourceUID"] != System.DBNull.Value)
                            {
                                sourceUID = BaseUID.GenerateUIDFromHashCode((int)myReader["SourceUIDType"], (long)myReader["SourceUID"]);
                            }

                            if (myReader["ParentUID"] != System.DBNull.Value)
                            {
                                parentUID = (ReferenceFrameUID)BaseUID.GenerateUIDFromHashCode((int)myReader["ParentUIDType"], (long)myReader["ParentUID"]);
                            }

                            if (myReader["AssocUID"] != System.DBNull.Value)
                            {
                                assocUID = new AssociationUID((long)myReader["AssocUID"]);
                            }

                            try
                            {
                                ReferenceFrameUID originator = null;
                                DataObjectUID category = null;
                                int alarmtypeid = 0;
                                short severity = 0;
                                short state = 0;
                                string summary = string.Empty;
                                string description = string.Empty;
                                string url = string.Empty;

                                // AlarmTypeID is an int and Severity and State are tinyints; the
                                // enum casts keep unknown codes as numbers. Summary, Description
                                // and URL use ToString, so NULL becomes an empty string.
                                alarmtypeid = (int)myReader["AlarmTypeID"];
                                severity = (byte)myReader["Severity"];
                                state = (byte)myReader["State"];
                                summary = myReader["Summary"].ToString();
                                description = myReader["Description"].ToString();
                                url = myReader["URL"].ToString();
                                if (myReader["Originator"] != System.DBNull.Value)
                                {
                                    originator = new ReferenceFrameUID((long)myReader["Originator"]);
                                }
                                if (myReader["Category"] != System.DBNull.Value)
                                {
                                    // Category is typed as DataObjectUID but built as an
                                    // AssociationUID from the stored value.
                                    category = new AssociationUID((long)myReader["Category"]);
                                }

                                AlarmUID alarmuid = null;
                                if (obsUID != null)
                                {
                                    alarmuid = new AlarmUID(obsUID.Value);
                                }
                                else
                                {
                                    alarmuid = new AlarmUID();
                                }
                                IAlarm obsvalid1 = new Ixmebex.AlarmModel.Alarm(alarmuid, sourceUID, parentUID, assocUID, timestamp, alarmtypeid, (eSeverity)severity, originator, category, (eState)state, summary, description, url);
                                obsvalid.Add(obsvalid1);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when extracting obs data.", 51489);
                            }
                        }// while
                    } // if myreader has rows

                    myReader.Close();
                }
            }

            return obsvalid;
        }

        /// <summary>
        /// Completes the repository entries found by LoadRepositories from a saved logger XML
        /// string. It takes the job name from the first LoggerRepository element, then, for each
        /// RepositoryDetails child of Repositories whose name matches an attached repository, fills
        /// in connection settings, file location, schema version, legend colours and statistics,
        /// writes the entry over its placeholder and appends it to m_DataRepositoriesList. Entries
        /// for databases that were not attached are ignored, and any exception is logged and ends
        /// the load.
        /// </summary>
        public bool LoadDatabaseProperties(string XmlStr)
		{
			bool result = false;

			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(XmlStr);

				// The element is matched by the full type name of LoggerRepository, so renaming or
				// moving that type changes which element is found; when none exists, the as-cast
				// keeps a null element and the job name step is skipped.
				XmlElement element = doc.DocumentElement.GetElementsByTagName(typeof(Ixmebex.NLogger.Repository.LoggerRepository).ToString())[0] as XmlElement;

				if (element != null) // first line is logger repositories (job name)
				{
					if (String.IsNullOrEmpty(m_JobName))
					{
						// The ! default comes back when the attribute is missing, which lets a
						// missing attribute be told apart from an empty one.
						string JobName = XMLHelper.LoadAttribute(element, "JobName", "!");
						if (JobName == "!")
						{
							WindowsEvent.Log("[DAT]:(LoadDatabaseProperties)LoggerRepository with blank JobName!!!");
						}
						else if (string.IsNullOrEmpty(JobName))
						{
							WindowsEvent.Log("[DAT]:LoadFromXml with blank JobName!!!");
						}
						else
						{
							m_JobName = JobName;
						}
					}
				}
				element = doc.DocumentElement.GetElementsByTagName("Repositories")[0] as XmlElement;
				if (element != null)
				{
					XmlNodeList repositories = element.ChildNodes;
					if (repositories != null)
					{
						int count = 0;
						IRepositoryAdmin repadmin = new RepositoryAdminSQLServer();
						// Children are cast to XmlElement, so the Repositories element must hold
						// only elements; only those named after the RepositoryDetails type are
						// loaded.
						foreach (XmlElement repositoryNode in repositories)
						{
							if (repositoryNode != null && repositoryNode.Name == typeof(RepositoryDetails).ToString())
							{
								IRepositoryDetails repository = new RepositoryDetails();
								repository.Load(repositoryNode);
								// Matching is by database name only; a saved entry whose name is
								// not among the attached repositories is skipped.
								int index = m_RepositoryList.FindIndex(delegate (IRepositoryDetails rd)
								{
									{
										return rd.Name == repository.Name;
									}
								}
								);
								if (index > -1)
								{
									// An entry saved without a job name takes the one read above
									// and the current LogFiles folder as its path.
									if (String.IsNullOrEmpty(repository.JobName))   // capture for post 4.1
									{
										repository.JobName = m_JobName;
										repository.Path = m_LogFolder;
										WindowsEvent.Log("[DAT]:Blank JobName found.");
									}
									// Connection settings come from this manager rather than the
									// saved XML, so the current session's credentials always win.
									repository.Server = m_Server;
									repository.User = m_User;
									repository.Password = m_Password;
									repository.SysAdminPwd = m_SysAdminPwd;
									// When the saved path differs from the LogFiles folder, the
									// folder is used only if both <name>_Data.mdf and
									// <name>_Log.ldf exist there, letting files beside the opened
									// job replace a stale saved path.
									string backupLogFiles = m_LogFolder;
									if (backupLogFiles != repository.Path) // try backup location if it exists with files in it
									{
										string mdfpath = backupLogFiles + "\\" + repository.Name + "_Data.mdf";
										string ldfpath = backupLogFiles + "\\" + repository.Name + "_Log.ldf";
										if (File.Exists(mdfpath) && File.Exists(ldfpath))
										{
											repository.Path = backupLogFiles;
										}
									}
									repository.Version = new RepositoryVersion();
									// Reads the version from the repository's SysVersion table, so
									// the database must already be attached; the readers use this
									// version to pick their time and cross-correlation columns.
									repository.Version.SchemaVersion = ReadDatabaseVersion(repository.Name);
									MergeDictionaries(ReadUID2Legend(repository.Name));
									// An entry with no closed time gets its statistics from
									// RepositoryAdminSQLServer, which receives it by reference and
									// so may replace it.
									if (repository.DTClosed == CommonTime.MinValue)    // calculate from last entry in jobchangelog
									{
										repadmin.GetDatabaseStatistics(ref repository);
									}
									// Writing back at the found index keeps m_RepositoryList's
									// order while swapping the bare-name placeholder for the full
									// entry.
									m_RepositoryList[index] = repository;
									m_DataRepositoriesList.Add(repository);
									// Stops once as many entries have been matched as repositories
									// were attached.
									if (++count >= m_RepositoryList.Count) break;
								}
							}
						}
					}
				}
				result = true;
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e, "[DAT]:Unexpected exception thrown  getting repository details.", 51723);
			}

			return result;
		}

		/// <summary>
		/// An empty dictionary is ignored. The first non-empty one is adopted as the same instance,
		/// and later ones go through the Merge extension, whose result replaces m_Uid2Name.
		/// </summary>
		private void MergeDictionaries(Dictionary<string, RefFrameProperties> uid2name)
		{
			if (uid2name.Count > 0)
			{
				if (m_Uid2Name.Count == 0)
				{
					m_Uid2Name = uid2name;
				}
				else // merge colors
				{
					m_Uid2Name = m_Uid2Name.Merge(uid2name);
				}
			}
		}

		/// <summary>
		/// Expands each path to its full form and orders the result with CustomSort. A path
		/// FileInfo rejects stops the expansion silently, leaving only the paths before it, and a
		/// null array gives an empty sorted list.
		/// </summary>
		public List<string> GetMDFFilesinOrder(string[] files)
		{
			List<string> batchaddresses = new List<string>();
			try
			{
				files.ToList().ForEach(delegate (String f) { batchaddresses.Add(new FileInfo(f).FullName); });
			}
			catch
			{
				//sink
			}
			var ordered = batchaddresses.CustomSort().ToList();
			return ordered;
		}

		/// <summary>
		/// Attaches the job's log databases to m_Server and records their names in a new
		/// m_RepositoryList. If the first path is an .mdf file the given files are used; otherwise
		/// every .mdf in the LogFiles folder beside it is. Files are ordered by GetMDFFilesinOrder,
		/// each database name is cut from the file name, unattached databases are attached with
		/// their matching log file, and the list is capped at the MaxRepositories setting before
		/// being reversed. Returns true when at least one repository is attached; any exception is
		/// logged and gives false.
		/// </summary>
		public bool LoadRepositories(string[] sFilePath)
		{
			bool result = false;
			try
			{
				// m_LogFolder is set from the first path even when .mdf files are passed directly,
				// because LoadDatabaseProperties later looks there for data files. An empty array
				// makes First throw, which the catch turns into false.
				m_LogFolder = Path.GetDirectoryName(sFilePath.First());
				if (m_LogFolder != null) m_LogFolder += @"\LogFiles";
				// Uses the stored user credentials rather than the sysadmin password;
				// ConnectTimeout is in seconds.
				ServerConnection server = new ServerConnection(m_Server, m_User, m_Password); // no sysadmin
				server.ConnectTimeout = 30;

				ApplicationSerializer appSerializer = ApplicationSerializer.Open(false);

				// Defaults to 999 when no setting is stored; a stored value Convert.ToInt16 cannot
				// parse throws, and the whole load returns false.
				short maxreps = 999;
				if (appSerializer != null)
				{
					string maxrepository = appSerializer.GetSettingsData("DataAnalysisTool", "MaxRepositories");
					if (!string.IsNullOrEmpty(maxrepository))
					{
						maxreps = Convert.ToInt16(maxrepository);
					}
				}

				List<string> dirs = new List<string>();
				// stick to extension file not "Data" folder for more complete capture of repository info (attempt to find all in folders of more than 1 job)
				if (String.Compare(Path.GetExtension(sFilePath.First()), ".MDF", true) == 0)
				{
					dirs = GetMDFFilesinOrder(sFilePath);
				}
				else
				{
					string[] files = Directory.GetFiles(m_LogFolder, "*.mdf");
					dirs = GetMDFFilesinOrder(files);
				}

				m_RepositoryList = new List<IRepositoryDetails>();
				foreach (string s in dirs)
				{
					String dirname = Path.GetFileNameWithoutExtension(s);
					// Group 1 keeps everything up to the last underscore-and-digits run that is
					// followed by one character from the bracket set, such as an underscore or a
					// space: Survey_12_Data gives Survey_12, and Survey_12 Data File also gives
					// Survey_12.
					Regex regex = new Regex(@"(.+_[0-9]+)[_Data| Data File]");
					Match match = regex.Match(dirname);
					if (match.Groups.Count > 0)
					{
						string databasename = match.Groups[1].Value;
						// Attach is tried only for databases not yet on the server; existing ones
						// are reused as they are.
						if (!IsDatabaseAttached(server, databasename))
						{
							// X_Data.mdf pairs with X_Log.ldf; when that replacement changes
							// nothing, the older naming is tried, pairing X Data File.mdf with X
							// Log File.ldf.
							string logfile = s.Replace("Data.mdf", "Log.ldf");
							if (logfile == s) logfile = s.Replace("Data File.mdf", "Log File.ldf");  // old version (1, 4.1)
							AttachDatabase(server, databasename, s, logfile);
						}
						// Checked again after attaching, because AttachDatabase returns false for
						// several different outcomes; only databases present on the server now are
						// recorded.
						if (IsDatabaseAttached(server, databasename))
						{
							IRepositoryDetails repositorydetails = new RepositoryDetails();
							repositorydetails.Name = databasename;
							m_RepositoryList.Add(repositorydetails);
							// The cap counts recorded repositories only; once it is reached, the
							// remaining files are neither examined nor attached.
							if (m_RepositoryList.Count >= maxreps) break; // gets a reverse at the end pretty much
						}
					}
				}

				if (m_RepositoryList.Count == 0)
				{
					MessageBox.Show("No repositories could be attached from that job.\r\n\r\nCould be that none exist (?)");
				}
				else
				{
					m_RepositoryList.Reverse(); // want to iterate opposite way for most recent event d/b
					result = true;
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e);
			}

			return result;
		}

		/// <summary>
		/// Detaches every repository in m_RepositoryList using a new server connection for each,
		/// removing each success from m_DataRepositoriesList and logging each failure. The list is
		/// cleared afterwards whatever the outcome, so ReadJob, ReadEvents and ReadAlarms find
		/// nothing until LoadRepositories runs again. Exceptions go to Trace only, so the caller is
		/// never told of them.
		/// </summary>
		public void DetachOldRepositoriesSynchronously()
		{
			try
			{
				// try direct
				if (m_RepositoryList != null)
				{
					foreach (IRepositoryDetails rep in m_RepositoryList)
					{
						string repository = rep.Name;
						ServerConnection server = new ServerConnection(m_Server, m_User, m_Password); // no sysadmin
						server.ConnectTimeout = 30;
						Console.WriteLine(repository + " is detaching...");
						// DetachDatabase also returns true when the database is already absent, so
						// such a repository counts as detached; every data entry with the same
						// name is then removed.
						if (DetachDatabase(server, repository))
						{
							Console.WriteLine(repository + "detached OK!");
							m_DataRepositoriesList.RemoveAll(delegate (IRepositoryDetails n) { return n.Name == repository; });
						}
						else
						{
							WindowsEvent.Log("FAILED to detach " + repository, 51490);
							Console.WriteLine("FAILED to detach " + repository);
						}

					}
					m_RepositoryList.Clear(); // in sep method for obvious reasons
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error experienced closing the logger.  Info: " + e);  //dont want window event pop ups
			}
		}

		/// <summary>
		/// Wraps RestoreDatabase, logging any exception that escapes it and returning false in that
		/// case.
		/// </summary>
		public bool RestoreRepository(ServerConnection SvrCon, string sDatabase, string sArchiveFileName, string sFolder, long nLogSizeDefault, long nLogMaxSizeDefault, bool bDeleteExisting)
		{
			bool bRetVal = false;
			try
			{
				bRetVal = RestoreDatabase(SvrCon, sDatabase, sArchiveFileName, sFolder, nLogSizeDefault, nLogMaxSizeDefault, bDeleteExisting);
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[RA] Unexpected exception thrown when restoring repository.", 51305);
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// Takes a database off the server in stages, each guarded on its own so one failure does
		/// not stop the next: owner change to sa and collection of file names, killing sessions,
		/// single-user mode with immediate rollback, then offline and detach. Returns true once the
		/// database was found, whatever the later stages did, and also when it is not on the
		/// server; false for null or empty inputs or an exception from the server lookup.
		/// </summary>
		public bool DetachDatabase(ServerConnection SvrCon, string sDatabase)
		{
			bool bRetVal = false;

			try
			{
				if (SvrCon != null && !String.IsNullOrEmpty(sDatabase))
				{
					Server sqlServer = new Server(SvrCon);
					if (sqlServer != null)
					{
						if (sqlServer.Databases.Contains(sDatabase)) // database restored
						{
							List<string> fileList = new List<string>();
							Database database = sqlServer.Databases[sDatabase];
							if (database != null)
							{
								try
								{
									// Runs sp_changedbowner inside the database, assigning
									// ownership to the sa login.
									database.ExecuteNonQuery("EXEC sp_changedbowner 'sa'");
									// get paths to files before they get detached this seems to work on multi file databases, probably not optimal THOUGH
									// (list readonly at that point)
									foreach (FileGroup fileGroup in database.FileGroups)
									{
										foreach (DataFile dataFile in fileGroup.Files)
										{
											fileList.Add(dataFile.FileName);
										}
									}

									foreach (LogFile logFile in database.LogFiles)
									{
										fileList.Add(logFile.FileName);
									}
								}
								catch (Exception e)
								{
									string eventString = String.Format("Unexpected exception thrown when calling sp_changedbowner when detaching the database '{0}'.", sDatabase);
									Trace.WriteLine(e.ToString());
									WindowsEvent.Log(e, eventString, 51491);
								}

								try
								{
									// Kills every session using the database; a failure here is
									// logged as information only.
									sqlServer.KillAllProcesses(database.Name); // ensure no transaction lock errors on detach
								}
								catch (Exception e)
								{
									string eventString = String.Format("Unexpected exception experienced killing database processes for database ({0}) which can be ignored.", sDatabase);
									WindowsEvent.Log(e, eventString, 0, EventLogEntryType.Information);
								}

								try
								{
									// Single-user mode with immediate rollback leaves no other
									// session holding the database before it is taken offline.
									database.DatabaseOptions.UserAccess = DatabaseUserAccess.Single;
									database.Alter(TerminationClause.RollbackTransactionsImmediately);
								}
								catch (Exception e)
								{
									string eventString = String.Format("Transitional exception experienced when altering database ({0}) which can be ignored.", sDatabase);
									WindowsEvent.Log(e, eventString, 0, EventLogEntryType.Information);
								}

								// detach database makes off-line
								// some versions of smo do not support either off-line or detach
								// we don't really want to detach as we allow the database
								// to be locked and deleted so we don't end up with loads of empty databases
								try
								{
									// Takes the database offline and then detaches it, passing
									// false both for updating statistics and for removing the
									// full-text index file.
									sqlServer.Databases[sDatabase].SetOffline();
									sqlServer.DetachDatabase(sDatabase, false, false);
								}
								catch (Exception e)
								{
									// trap for SMO2008 and earlier
									WindowsEvent.Log(e);
								}

								bRetVal = true;
							}
						}
						else
						{
							// version tidyup messes with whats already there, still want to return true
							bRetVal = true;
						}
					}
				}

			}
			catch (Exception e)
			{
				Trace.WriteLine(e);   //dont want window event pop ups
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// Restores sBackupFileName into sDatabase. An existing database is dropped first when
		/// bDeleteExisting is set; otherwise the method returns false without touching it.
		/// CreateDatabase then attaches or creates the target, and the SMO restore overwrites it,
		/// relocating data and log files into sFolder when one is given. Any exception is logged
		/// and returns false.
		/// </summary>
		private bool RestoreDatabase(ServerConnection SvrCon, string sDatabase, string sBackupFileName, string sFolder, long nLogSizeDefault, long nLogMaxSizeDefault, bool bDeleteExisting)
		{
			bool bRetVal = false;
			Server server = null;
			Restore restore = null;
			RelocateFile dataRelocateFile = null;
			RelocateFile logRelocateFile = null;
			try
			{
				if (SvrCon != null && !String.IsNullOrEmpty(sDatabase))
				{
					server = new Server(SvrCon);
					// Unlike CreateDatabase, an existing database that is kept here gives false,
					// so the restore never runs over a database the caller asked to keep.
					if (server.Databases.Contains(sDatabase)) // database exists
					{
						if (bDeleteExisting)
						{
							Database database = server.Databases[sDatabase];
							server.KillAllProcesses(sDatabase); // ensure no transaction lock errors on detach
							database.DatabaseOptions.UserAccess = DatabaseUserAccess.Multiple;
							database.Alter(TerminationClause.RollbackTransactionsImmediately);
							database.Drop();
						}
						else
						{
							return bRetVal;
						}

					}

					// CreateDatabase must succeed before the restore runs; with the old database
					// dropped above, it either attaches files already in sFolder or creates an
					// empty database sized from the two size arguments.
					if (CreateDatabase(SvrCon, sDatabase, sFolder, nLogSizeDefault, nLogMaxSizeDefault, bDeleteExisting))
					{
						restore = new Restore();
						restore.Database = sDatabase;
						restore.Action = RestoreActionType.Database;
						restore.Devices.AddDevice(sBackupFileName, DeviceType.File);
						restore.UnloadTapeAfter = true;
						restore.ReplaceDatabase = true; // overwrite existing, we already killed it earlier
						if (!String.IsNullOrEmpty(sFolder))
						{
							// Relocation maps the logical names <db> Data File and <db> Log File
							// to <db>_Data.mdf and <db>_Log.ldf in sFolder; the backup's logical
							// file names must match these for the restore to accept the mapping.
							string sBackupDataFileName = sDatabase + " Data File";
							string sBackupDataFilePath = sFolder + "\\" + sDatabase + "_Data.mdf";
							string sBackupLogFileName = sDatabase + " Log File";
							string sBackupLogFilePath = sFolder + "\\" + sDatabase + "_Log.ldf";
							dataRelocateFile = new RelocateFile(sBackupDataFileName, sBackupDataFilePath);
							logRelocateFile = new RelocateFile(sBackupLogFileName, sBackupLogFilePath);
							restore.RelocateFiles.Add(dataRelocateFile);
							restore.RelocateFiles.Add(logRelocateFile);
						}

						// SqlRestore runs synchronously, so the method returns only after the
						// restore finishes or throws.
						restore.SqlRestore(server);
						bRetVal = true;
					}
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[RA] Unexpected exception thrown restoring database.", 51293);
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// Ensures sDatabase exists on the server. An existing one is dropped when bDeleteExisting
		/// is set and otherwise left alone with a true result. Next, if &lt;db&gt; Data File.mdf
		/// and &lt;db&gt; Log File.ldf already exist in sFolder they are attached, added to
		/// m_RepositoryList when now present, and the attach result is returned. Only otherwise is
		/// a new database created, sized from nSize and nMaxSize and owned by the connection's
		/// login.
		/// </summary>
		private bool CreateDatabase(ServerConnection SvrCon, string sDatabase, string sFolder, long nSize, long nMaxSize, bool bDeleteExisting)
		{
			bool bRetVal = false;
			try
			{
				if (SvrCon != null && !String.IsNullOrEmpty(sDatabase))
				{
					Server sqlServer = new Server(SvrCon);
					if (sqlServer != null)
					{
						if (sqlServer.Databases.Contains(sDatabase)) // database exists
						{
							if (bDeleteExisting)
							{
								Database existingDatabase = sqlServer.Databases[sDatabase];
								sqlServer.KillAllProcesses(sDatabase); // ensure no transaction lock errors on detach
								existingDatabase.DatabaseOptions.UserAccess = DatabaseUserAccess.Multiple;
								existingDatabase.Alter(TerminationClause.RollbackTransactionsImmediately);
								existingDatabase.Drop();
							}
							else
							{
								bRetVal = true;
								return bRetVal;
							}
						
						}

						// we need to attach, it doesn't exist though.
						string sDataFile = sFolder + "\\" + sDatabase + " Data File.mdf";
						string sLogFile = sFolder + "\\" + sDatabase + " Log File.ldf";

						if (File.Exists(sDataFile) && File.Exists(sLogFile))
						{
							// The attach result is returned whether or not the database shows up
							// afterwards; only a database present after attaching is added to
							// m_RepositoryList, which must already exist at that point.
							bRetVal = AttachDatabase(SvrCon, sDatabase, sDataFile, sLogFile);
							if (IsDatabaseAttached(SvrCon, sDatabase))
							{
								IRepositoryDetails repositorydetails = new RepositoryDetails();
								repositorydetails.Name = sDatabase;
								m_RepositoryList.Add(repositorydetails);
							}
							return bRetVal;
						}

						// create a new database, log if exists will end up getting overwritten anyway

						double dDefaultDataSize = 5120;
						double dDefaultDataMaxSize = 10240;
						// SMO file sizes are in KB, so dividing by 1024 treats the arguments as
						// bytes; the results are then raised to floors of 5120 and 10240 KB. For
						// example nSize 1048576 gives 1024 KB, raised to 5120, while 20971520
						// gives 20480 KB and stays.
						double dDataSize = nSize / 1024d;
						double dDataMaxSize = nMaxSize / 1024d;
						double dDefaultLogSize = 2048;

						// can't be less than minimum allowed size and can't be bigger than the max size
						if (dDefaultDataSize > dDataSize)
						{
							dDataSize = dDefaultDataSize;
						}
						if (dDefaultDataMaxSize > dDataMaxSize)
						{
							dDataMaxSize = dDefaultDataMaxSize;
						}

						// Data and log files both grow by 10 percent; the log starts at 2048 KB
						// and shares the data file's maximum size.
						Database database = new Database(sqlServer, sDatabase);
						FileGroup fgPrimary = new FileGroup(database, "PRIMARY");
						DataFile dataFile = new DataFile(fgPrimary, sDatabase + " Data File", sDataFile);
						dataFile.Size = dDataSize;  // value is in KB, read only DB now
						dataFile.GrowthType = FileGrowthType.Percent;
						dataFile.Growth = 10.0d;
						dataFile.MaxSize = dDataMaxSize;  // value is in KB, read only DB now
						LogFile logFile = new LogFile(database, sDatabase + " Log File", sLogFile);
						logFile.Size = dDefaultLogSize;
						logFile.GrowthType = FileGrowthType.Percent;
						logFile.Growth = 10.0d;
						logFile.MaxSize = dDataMaxSize;  // value is in KB, read only DB now
						database.FileGroups.Add(fgPrimary);
						fgPrimary.Files.Add(dataFile);
						database.LogFiles.Add(logFile);
						database.DatabaseOptions.AutoClose = false;  // defaults to true, need it off as we don't call close ideally
						// we should call close at end of DAT though but this is ok

						database.Create();

						// set ownership, helpful for restore
						database.SetOwner(SvrCon.TrueLogin);
						bRetVal = true;

					}

				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[RA] Unexpected exception thrown creating database.", 51692);
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// True only when the server's database collection contains the name; a null connection, an
		/// empty name or an exception gives false, and only the exception is logged.
		/// </summary>
		private bool IsDatabaseAttached(ServerConnection svrConnection, string sDatabaseName)
		{
			bool bRetVal = false;
			try
			{
				if (svrConnection != null && !String.IsNullOrEmpty(sDatabaseName))
				{
					Server server = new Server(svrConnection);
					if (server != null && server.Databases.Contains(sDatabaseName))
					{
						bRetVal = true;
					}
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e);
			}

			return bRetVal;
		}

		/// <summary>
		/// Reads SchemaVersion from the first SysVersion row. On an empty table Read returns false
		/// and the column access throws; that, like any connection error, is logged and the initial
		/// value is returned. The column must hold character data for the string cast to succeed.
		/// </summary>
		private string ReadDatabaseVersion(string repository)
		{
			string version = "";
			using (SqlConnection targetConnection = new SqlConnection(string.Format("Server={0};Database={1};User ID={2};Password={3};Trusted_Connection=False;", m_Server, repository, m_User, m_Password)))
			using (SqlCommand myCommand = new SqlCommand())

			if (targetConnection != null && myCommand != null)
			{
				myCommand.Connection = targetConnection;
				myCommand.CommandType = CommandType.Text;
				myCommand.CommandText = string.Format(@"SELECT SchemaVersion FROM SysVersion");

				try
				{
					targetConnection.Open();
					SqlDataReader myReader = myCommand.ExecuteReader();
					if (myReader.HasRows)
					{
						SortedDictionary<string, string> columns = new SortedDictionary<string, string>();
						DataTable schemaTable = myReader.GetSchemaTable();

						foreach (DataRow dataRow in schemaTable.Rows)
						{
							DataColumn column = schemaTable.Columns[0];
							columns.Add((string)dataRow[column], (string)dataRow[column]);
						}
					}

					myReader.Read();

					version = (string)myReader["SchemaVersion"];

					myReader.Close();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
			return version;
		}

		/// <summary>
		/// Attaches the given data and log files as sDatabaseName. Returns false when the name is
		/// already on the server, when either path is empty or missing, or on an error, and true
		/// once the SMO attach succeeds. Afterwards it sets the owner to the connection's login and
		/// turns AutoClose off, committing both with Alter; failures there are logged and the
		/// result stays true.
		/// </summary>
		private bool AttachDatabase(ServerConnection svrConnection, string sDatabaseName, string sDataFile, string sLogFile)
		{
			bool bIsRetVal = false;

			try
			{
				if (svrConnection != null && !String.IsNullOrEmpty(sDatabaseName))
				{
					Server server = new Server(svrConnection);
					if (server != null)
					{
						// don't attach if already attached
						if (server.Databases.Contains(sDatabaseName))
						{
							// return false is correct, qeueing logic only loops if returns true
							bIsRetVal = false;
						}
						else if (sDataFile != "" && sLogFile != "" && File.Exists(sDataFile) && File.Exists(sLogFile))
						{
							// Both files go into one collection so SMO attaches them together as a
							// single database.
							StringCollection filesCollection = new StringCollection();
							filesCollection.Add(sDataFile);
							filesCollection.Add(sLogFile);
							// reset deleted repository files permission settings as it may have been lost
							SystemSecurity.CheckAndSetFileSecurity(sDataFile, true, true);
							SystemSecurity.CheckAndSetFileSecurity(sLogFile, true, true);
							server.AttachDatabase(sDatabaseName, filesCollection);
							try
							{
								Database db = server.Databases[sDatabaseName];
								if (db != null)
								{
									db.SetOwner(svrConnection.TrueLogin);
									db.DatabaseOptions.AutoClose = false;
									try
									{
										db.Alter();
									}
									catch (Exception ex)
									{
										WindowsEvent.Log(ex, "Unexpected exception thrown altering re-attached database owner for database '" + sDatabaseName + "'.", 51785);
									}
								}
							}
							catch (Exception ex)
							{
								WindowsEvent.Log(ex);
							}
							bIsRetVal = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e);
				bIsRetVal = false;
			}
			return bIsRetVal;
		}
	}
}

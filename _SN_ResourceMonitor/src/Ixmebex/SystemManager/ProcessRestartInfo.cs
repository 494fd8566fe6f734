/*
 * Holds which processes to kill and which one to restart, with its arguments, after a resource
 * trip, stored as XML. Save writes the object with XmlSerializer, replacing any existing file, but
 * only when the target folder exists. Load reads it back and returns null when the file is
 * missing, when its root element does not match, or when deserialisation throws; it logs every one
 * of these cases except the root mismatch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    [Serializable]
    public class ProcessRestartInfo
    {
        /// <summary>
        /// Starts empty, so a file without this element loads as an empty list rather than null.
        /// </summary>
        public List<string> ProcessesToKill = new List<string>();
        public string ProcessToRestart = string.Empty;
        public string ProcessToRestartCommandLineArguments = string.Empty;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public ProcessRestartInfo()
        {
        }

        public static void Save( string path, ProcessRestartInfo pp )
        {
            string dir_part = Path.GetDirectoryName( path );
            // GetDirectoryName returns null for a root path; in that case, or when the folder is
            // missing, Save writes nothing and logs nothing.
            if ( dir_part != null && Directory.Exists( dir_part ) )
            {
                StreamWriter sw = null;
                try
                {
                    sw = new StreamWriter( path );
                    var s = new XmlSerializer( pp.GetType() );
                    s.Serialize( sw, pp );
                }
                catch ( Exception e )
                {
                    WindowsEvent.Log( e, "ProcessRestartInfo.Save() to path failed: \r\n " + path );
                }
                finally
                {
                    if ( sw != null )
                    {
                        sw.Close();
                    }
                }
            }
        }

        public static ProcessRestartInfo Load( string path )
        {
            ProcessRestartInfo ret_val = null;
            StreamReader sr = null;
            XmlTextReader reader = null;

            try
            {
                if ( File.Exists( path ) == true )
                {
                    sr = new StreamReader( path );
                    reader = new XmlTextReader( sr );
                    // A null resolver stops external DTDs and entities from being fetched while
                    // reading.
                    reader.XmlResolver = null;

                    var ser = new XmlSerializer( typeof( ProcessRestartInfo ) );
                    // If the root element is not ProcessRestartInfo, ret_val stays null and
                    // nothing is logged.
                    if ( ser.CanDeserialize( reader ) == true )
                    {
                        try
                        {
                            ret_val = ser.Deserialize( reader ) as ProcessRestartInfo;
                        }
                        catch ( Exception e )
                        {
                            WindowsEvent.Log( e, "ProcessRestartInfo.Load() Deserialize exception" );
                            ret_val = null;
                        }
                    }
                    reader.Close();
                    sr.Close();
                }
                else
                {
                    WindowsEvent.Log( "ProcessRestartInfo.Load() " + path + " does not exist" );
                }
            }
            catch ( Exception e )
            {
                WindowsEvent.Log( e, "ProcessRestartInfo.Load() exception" );
                ret_val = null;
            }
            finally
            {
                if ( reader != null )
                {
                    reader.Close();
                }
                if ( sr != null )
                {
                    sr.Close();
                }
            }
            return ret_val;
        }
    }
}

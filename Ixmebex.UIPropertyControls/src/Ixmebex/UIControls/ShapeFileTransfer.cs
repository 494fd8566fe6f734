/*
 * Uploads the bytes of a local file to the reference-frame service's shape store under a bare file
 * name. It returns the name the service reports, or null when the source file does not exist.
 */
#region Using Directives

using System;
using System.IO;

using Ixmebex;

#endregion

namespace Ixmebex.UIControls
{
    public class ShapeFileTransfer : IFileTransfer
    {
        #region Private Attributes

        /// <summary>
        /// The service that receives the bytes; it is set once in the constructor and used by every
        /// send.
        /// </summary>
        NReferenceFrame.IReferenceFrame m_IReferenceFrame;

        #endregion

        #region Constructors

        public ShapeFileTransfer(NReferenceFrame.IReferenceFrame iRF)
        {
            m_IReferenceFrame = iRF;
        }

        #endregion

        #region Public Methods

        public string SendFile(string sSourceFileName, string sDestinationFileName = null)
        {
            // Path names: excludes extra path information but names are case sensitive
            string sFile = string.Empty;
            if (sDestinationFileName != null)
            {
                // GetFileName drops the folders, so "C:\out\zone.shp" is sent as "zone.shp".
                sFile = Path.GetFileName(sDestinationFileName);
            }
            else
            {
                sFile = Path.GetFileName(sSourceFileName);
            }

            // Reject file which doesn't exist.
            if (File.Exists(sSourceFileName) == false)
            {
                // This return comes before any read, so null means nothing was read or sent.
                return null;
            }

            // Retrieve raw file bytes
            Byte[] rgBytes = File.ReadAllBytes(sSourceFileName);

            // Attempt to send file. Return value will be the actual name of the file written in IRF shapes folder.
            // It may be appended with a number to make it unique.
            return m_IReferenceFrame.SaveShapeFile(sFile, rgBytes);
         }

        #endregion
    }
}

/*
 * Packs text into Base64 holding a 4-byte UTF-8 length prefix followed by GZip data, and unpacks
 * that layout back into text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Ixmebex.SystemManager
{
	static class StringCompressor
	{
		/// <summary>
		/// Compress a string 
		/// </summary>
		/// <param name="text">string to compress</param>
		/// <returns>Compressed base64 string</returns>
		public static string CompressString(string text)
		{
			byte[] buffer = Encoding.UTF8.GetBytes(text);
			MemoryStream ms = new MemoryStream();
			// leaveOpen keeps ms usable after disposal, and disposal writes the final block, so ms
			// is read only after this block ends.
			using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
			{
				zip.Write(buffer, 0, buffer.Length);
			}
		
			ms.Position = 0;
			byte[] compressed = new byte[ms.Length];
			ms.Read(compressed, 0, compressed.Length);
		
			byte[] gzBuffer = new byte[compressed.Length + 4];
			System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
			// The prefix is the uncompressed byte count in BitConverter's platform byte order,
			// read back the same way when decompressing.
			System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
			return Convert.ToBase64String(gzBuffer);
		}

		/// <summary>
		/// Decompress a base64 string text
		/// </summary>
		/// <param name="compressedText">compressed base64 string</param>
		/// <returns>Decompressed string</returns>
		public static string DecompressString(string compressedText)
		{
			byte[] gzBuffer = Convert.FromBase64String(compressedText);
			using (MemoryStream ms = new MemoryStream())
			{
				int msgLength = BitConverter.ToInt32(gzBuffer, 0);
				ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

				// The prefix sets the buffer size exactly. The loop repeats because a Read may
				// return fewer bytes than requested. It stops at the prefix length or end of data,
				// and any bytes never filled stay zero.
				byte[] buffer = new byte[msgLength];

				ms.Position = 0;
				using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
				{
					int totalRead = 0;
					int bytesRead;
					while (totalRead < buffer.Length && (bytesRead = zip.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
					{
						totalRead += bytesRead;
					}
				}

				return Encoding.UTF8.GetString(buffer);
			}
		}
	}
}

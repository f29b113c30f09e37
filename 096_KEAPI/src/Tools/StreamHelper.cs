/*
 * Copies a stream from its current position to the end into a byte array, reading 16 KB blocks
 * until Read returns 0.
 */
using System.IO;

namespace KE.API.Tools
{
	internal static class StreamHelper
	{
		public static byte[] ReadFully(Stream input)
		{
			var buffer = new byte[16384];
			using (var ms = new MemoryStream())
			{
				int read;
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					ms.Write(buffer, 0, read);
				}
				return ms.ToArray();
			}
		}
	}
}

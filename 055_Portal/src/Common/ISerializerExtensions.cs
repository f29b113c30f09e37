/*
 * Deserializes without throwing: any exception gives false, with item set to default(T).
 */
using System.IO;

namespace Portal.Common
{
	public static class ISerializerExtensions
	{
		public static bool TryDeserialize<T>(this ISerializer serializer, Stream inputStream, out T item)
		{
			try
			{
				item = serializer.Deserialize<T>(inputStream);
				return true;
			}
			catch
			{
				item = default(T);
				return false;
			}
		}
	}
}

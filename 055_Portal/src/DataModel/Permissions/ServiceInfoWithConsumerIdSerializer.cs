/*
 * Line-based text format for permission entries that keeps the consumer id. Each line is the
 * consumer Guid, a tab, then the entry's short plain-text form. SerializeArray concatenates these
 * lines, and DeserializeArray reads a stream line by line through TryDeserialize and drops any
 * line that fails. Because the short form leaves out Flags, entries read back always come out
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Kontur.Utilities;

namespace Portal.DataModel.Permissions
{
    public class ServiceInfoWithConsumerIdSerializer
    {
        public string Serialize(ServiceInfo serviceInfo)
        {
            // The short form already ends with CRLF, so each call produces one complete line.
            return $"{serviceInfo.ConsumerId}\t{serviceInfo.SerializeToPlainTextShort()}";
        }

        public string SerializeArray(ServiceInfo[] serviceInfos)
        {
            var stringBuilder = new StringBuilder();
            foreach (var serviceInfo in serviceInfos)
                stringBuilder.Append(Serialize(serviceInfo));
            return stringBuilder.ToString();
        }

        public ServiceInfo TryDeserialize(string serializedServiceInfo)
        {
            var consumerIdWithServiceInfo = serializedServiceInfo.SplitOnFirst('\t');
            // Needs exactly two pieces, the Guid text and the entry text; otherwise the line is
            // rejected with null.
            if (consumerIdWithServiceInfo.Length != 2)
                return null;

            if (!Guid.TryParse(consumerIdWithServiceInfo[0], out var consumerId))
                return null;
            var permission = consumerIdWithServiceInfo[1];
            // The entry text keeps its own tabs for ServiceInfo.TryParse, and consumerId replaces
            // the Guid.Empty that parsing sets.
            return !ServiceInfo.TryParse(consumerId, permission, out var serviceInfo) ? null : serviceInfo;
        }

        public ServiceInfo[] DeserializeArray(Stream stream)
        {
            var parsedPermissions = new List<ServiceInfo>();
            // Disposing the reader also closes the stream that was passed in.
            using (var reader = new StreamReader(stream))
            {
                string serviceInfoLine;
                while ((serviceInfoLine = reader.ReadLine()) != null)
                {
                    var deserializedPermission = TryDeserialize(serviceInfoLine);
                    if (deserializedPermission != null)
                        parsedPermissions.Add(deserializedPermission);
                }
            }
            return parsedPermissions.ToArray();
        }
    }
}

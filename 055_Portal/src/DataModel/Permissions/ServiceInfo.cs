/*
 * Represents one permission entry: a consumer's access to a resource id between two tick
 * timestamps, with flags and a free-form Extend string. The constructor derives the Since and UpTo
 * day bounds from the ticks, and IsAllowed checks the flags and compares the current local time
 * against those bounds. Entries travel as tab-separated text, through Parse and TryParse and the
 * two plain-text writers, or as binary records through Kontur.Binary. Equality and hashing use the
 * stored fields and leave out the derived dates.
 */
using System;
using System.IO;
using Kontur.Binary;
using Kontur.Utilities;
using Vostok.Logging.Abstractions;

namespace Portal.DataModel.Permissions
{
    [Serializable]
    public class ServiceInfo
    {
        public ServiceInfo()
        {
        }

        /// <summary>
        /// Since is the date part of begin, and UpTo is the date part of end plus one day so that
        /// the whole end day is included. The day is not added for resource id "4" or when UpTo
        /// falls in year 9999, which keeps DateTime.MaxValue from overflowing. Ticks outside
        /// DateTime's range make the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public ServiceInfo(Guid consumerId, string resourceId, long begin, long end, ServiceInfoFlag flags, string extend)
        {
            ConsumerId = consumerId;
            ResourceId = resourceId;
            Begin = begin;
            Since = new DateTime(begin).Date;
            End = end;
            UpTo = new DateTime(end).Date;
            Flags = flags;
            // A null extend is stored as "", so Extend is non-null right after construction.
            Extend = extend ?? "";
            if ("4" == resourceId)
                return;
            if (UpTo.Year < 9999)
                UpTo = UpTo.AddDays(1);
        }

        public ServiceInfo(Guid consumerId, Resource resource, long begin, long end, ServiceInfoFlag flags, string extend)
            : this(consumerId, resource.Mask, begin, end, flags, extend)
        {
        }

        public Guid ConsumerId { get; set; }
        public string ResourceId { get; set; }
        public long Begin { get; set; }
        public DateTime Since { get; set; }
        public long End { get; set; }
        public DateTime UpTo { get; set; }
        public ServiceInfoFlag Flags { get; set; }
        public string Extend { get; set; }

        public bool IsEnabled => (Flags & ServiceInfoFlag.Enabled) == ServiceInfoFlag.Enabled;
        public bool IsDeleted => (Flags & ServiceInfoFlag.Deleted) == ServiceInfoFlag.Deleted;

        public static ServiceInfo Parse(Guid consumerId, string info)
        {
            // Throws on invalid text; the given consumerId then replaces the Guid.Empty that Parse
            // sets.
            var serviceInfo = Parse(info);
            serviceInfo.ConsumerId = consumerId;
            return serviceInfo;
        }

        public static bool TryParse(Guid consumerId, string info, out ServiceInfo result)
        {
            if (!TryParse(info, out result))
                return false;
            result.ConsumerId = consumerId;
            return true;
        }

        /// <summary>
        /// Fields are tab-separated. Four fields are resource, begin, end and extend, with flags
        /// set to Enabled, for example "1.77\t100\t200\tabc". Five fields put an int flags value
        /// before extend, as in "1.77\t100\t200\t1\tabc". A single field yields a deleted entry
        /// whose begin is DateTime.MaxValue ticks and end is DateTime.MinValue ticks, so IsAllowed
        /// rejects it. Any other field count throws ArgumentException, and bad numbers throw from
        /// long.Parse or int.Parse.
        /// </summary>
        public static ServiceInfo Parse(string info)
        {
            var parts = info.Split('\t');
            if (parts.Length == 4 || parts.Length == 5)
            {
                var resourceId = parts[0];
                var begin = long.Parse(parts[1]);
                var end = long.Parse(parts[2]);
                var flags = parts.Length == 4 ? ServiceInfoFlag.Enabled : (ServiceInfoFlag)int.Parse(parts[3]);
                var extend = parts.Length == 5 ? parts[4] : parts[3];
                return new ServiceInfo(Guid.Empty, resourceId, begin, end, flags, extend);
            }
            if (parts.Length == 1)
            {
                return new ServiceInfo(Guid.Empty, parts[0], DateTime.MaxValue.Ticks, DateTime.MinValue.Ticks, ServiceInfoFlag.Deleted, "");
            }
            throw new ArgumentException("info has invalid format");
        }

        /// <summary>
        /// Catches every exception from Parse, including the one raised by null info, and then
        /// returns false with result set to null.
        /// </summary>
        public static bool TryParse(string info, out ServiceInfo result)
        {
            result = null;
            try
            {
                result = Parse(info);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the fields in the same order Serialize writes them, and VerifyRecord runs before
        /// the entry is built; Since and UpTo are then recomputed by the constructor.
        /// </summary>
        public static ServiceInfo Deserialize(Stream stream)
        {
            var reader = BinaryDeserializer.BeginRecord(stream);
            var consumerId = reader.ReadGuid();
            var resourceId = reader.ReadString();
            var begin = reader.ReadInt64();
            var end = reader.ReadInt64();
            var flags = (ServiceInfoFlag)reader.ReadInt32();
            var extend = reader.ReadString();
            reader.VerifyRecord();
            return new ServiceInfo(consumerId, resourceId, begin, end, flags, extend);
        }

        /// <summary>
        /// Any exception is logged and turned into false with result set to null.
        /// </summary>
        public static bool TryDeserialize(Stream stream, ILog log, out ServiceInfo result)
        {
            try
            {
                result = Deserialize(stream);
                return true;
            }
            catch (Exception e)
            {
                log.Error(e, "Cannot deserialize permission: {0}");
                result = null;
                return false;
            }
        }

        /// <summary>
        /// The field order must stay in step with Deserialize. Since and UpTo are not written
        /// because the constructor derives them from Begin and End on reading.
        /// </summary>
        public void Serialize(Stream stream)
        {
            var serializer = BinarySerializer.BeginRecord(stream);
            serializer
                .Write(ConsumerId)
                .Write(ResourceId)
                .Write(Begin)
                .Write(End)
                .Write((int)Flags)
                .Write(Extend);
            serializer.FinalizeRecord();
        }

        /// <summary>
        /// Flags are left out, so reading this back through Parse always gives Enabled, whatever
        /// the original flags were.
        /// </summary>
        public string SerializeToPlainTextShort()
        {
            return $"{ResourceId}\t{Begin}\t{End}\t{Extend}\r\n";
        }

        /// <summary>
        /// Five-field form that keeps Flags as an int, so Parse restores the same flags.
        /// </summary>
        public string SerializeToPlainTextFull()
        {
            return $"{ResourceId}\t{Begin}\t{End}\t{(int)Flags}\t{Extend}\r\n";
        }

        public bool IsAllowed()
        {
            // Uses local time and strict comparisons: the entry is allowed from just after
            // midnight of Since until just before midnight of UpTo, and only while it is enabled
            // and not deleted.
            return IsEnabled && !IsDeleted && Since < DateTime.Now && DateTime.Now < UpTo;
        }

        public override int GetHashCode()
        {
            // Combines the field hashes with OR, using the same fields that Equals compares, so
            // equal entries get equal hashes. ResourceId and Extend must be non-null here.
            return ConsumerId.GetHashCode() | ResourceId.GetHashCode() | Begin.GetHashCode() | End.GetHashCode() | Flags.GetHashCode() | Extend.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Because of the is check, instances of derived types also go on to the field-by-field
            // comparison.
            if (obj == null || !(obj is ServiceInfo))
                return false;
            return Equals((ServiceInfo)obj);
        }

        public bool Equals(ServiceInfo obj)
        {
            if (obj == null)
                return false;
            return ConsumerId == obj.ConsumerId
                   && ResourceId == obj.ResourceId
                   && Begin == obj.Begin
                   && End == obj.End
                   && Flags == obj.Flags
                   && Extend == obj.Extend;
        }

        public override string ToString()
        {
            return string.Format(
                @"ConsumerId: {0}, ResourceId: {1}, Begin: {2} ({3}), End: {4} ({5}), Flags: {6}, Extend: {7}",
                ConsumerId,
                ResourceId,
                Since.ToString("d"),
                Begin,
                UpTo.ToString("d"),
                End,
                Flags,
                Extend);
        }

        public static bool operator ==(ServiceInfo left, ServiceInfo right)
        {
            // Calls the static object.Equals, which handles null on either side before invoking
            // the virtual Equals, so this operator does not call itself.
            return Equals(left, right);
        }

        public static bool operator !=(ServiceInfo left, ServiceInfo right)
        {
            return !Equals(left, right);
        }
    }
}

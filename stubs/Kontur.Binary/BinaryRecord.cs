// Stand-in for Kontur.Binary (not served by any registry): length-prefixed binary records with a checksum.
// A record on the stream is: int32 payload length, payload, int32 checksum of the payload.
using System;
using System.IO;
using System.Text;

namespace Kontur.Binary
{
    internal static class RecordChecksum
    {
        public static int Of(byte[] data, int count)
        {
            unchecked
            {
                var hash = (int)2166136261;
                for (var i = 0; i < count; i++)
                    hash = (hash ^ data[i]) * 16777619;
                return hash;
            }
        }
    }

    public class BinarySerializer
    {
        private readonly Stream stream;
        private readonly MemoryStream payload = new MemoryStream();
        private readonly BinaryWriter writer;

        private BinarySerializer(Stream stream)
        {
            this.stream = stream;
            writer = new BinaryWriter(payload, Encoding.UTF8, true);
        }

        public static BinarySerializer BeginRecord(Stream stream) => new BinarySerializer(stream);

        public BinarySerializer Write(Guid value) { writer.Write(value.ToByteArray()); return this; }
        public BinarySerializer Write(int value) { writer.Write(value); return this; }
        public BinarySerializer Write(long value) { writer.Write(value); return this; }

        /// <summary>A null string is written as length -1, so it reads back as null.</summary>
        public BinarySerializer Write(string value)
        {
            if (value == null)
            {
                writer.Write(-1);
                return this;
            }
            var bytes = Encoding.UTF8.GetBytes(value);
            writer.Write(bytes.Length);
            writer.Write(bytes);
            return this;
        }

        public void FinalizeRecord()
        {
            writer.Flush();
            var data = payload.GetBuffer();
            var length = (int)payload.Length;
            using (var output = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                output.Write(length);
                output.Write(data, 0, length);
                output.Write(RecordChecksum.Of(data, length));
            }
        }
    }

    public class BinaryDeserializer
    {
        private readonly BinaryReader reader;
        private readonly byte[] data;
        private readonly int checksum;

        private BinaryDeserializer(byte[] data, int checksum)
        {
            this.data = data;
            this.checksum = checksum;
            reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
        }

        /// <summary>Reads one whole record from the stream; a cut record throws EndOfStreamException.</summary>
        public static BinaryDeserializer BeginRecord(Stream stream)
        {
            using (var input = new BinaryReader(stream, Encoding.UTF8, true))
            {
                var length = input.ReadInt32();
                if (length < 0)
                    throw new InvalidDataException($"Bad record length {length}");
                var data = input.ReadBytes(length);
                if (data.Length != length)
                    throw new EndOfStreamException("Record is cut short");
                return new BinaryDeserializer(data, input.ReadInt32());
            }
        }

        public Guid ReadGuid() => new Guid(reader.ReadBytes(16));
        public int ReadInt32() => reader.ReadInt32();
        public long ReadInt64() => reader.ReadInt64();

        public string ReadString()
        {
            var length = reader.ReadInt32();
            return length < 0 ? null : Encoding.UTF8.GetString(reader.ReadBytes(length));
        }

        /// <summary>Throws when the checksum does not match or the fields read did not use up the record.</summary>
        public void VerifyRecord()
        {
            if (RecordChecksum.Of(data, data.Length) != checksum)
                throw new InvalidDataException("Record checksum mismatch");
            if (reader.BaseStream.Position != data.Length)
                throw new InvalidDataException("Record has unread data");
        }
    }
}

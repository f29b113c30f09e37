using TelnoVik.Billy.Core.Serialization;
using Xunit;

namespace Tests.TelnoVikBillySerialization
{
    /// <summary>
    /// The string form of GroBuf's and protobuf's binary output (part 087).
    /// </summary>
    public class GroBufSerializerTests
    {
        [System.Runtime.Serialization.DataContract]
        public class Note
        {
            [System.Runtime.Serialization.DataMember(Order = 1)]
            public string Text { get; set; }
        }

        [Fact]
        public void A_stringified_object_reads_back()
        {
            // A 200-character text makes the binary form hold bytes that are not UTF-8.
            var note = new Note {Text = new string('a', 200)};
            var serializer = new GroBufSerializer();
            var registry = new SerializerRegistry(new ITypedSerializer[] {serializer});

            Assert.Equal(note.Text, serializer.Deserialize<Note>(serializer.Stringify(note, typeof(Note))).Text);
            Assert.Equal(note.Text, registry.Deserialize<Note>(SerializationType.Grobuf, registry.Stringify(SerializationType.Grobuf, note)).Text);
            var protobuf = new ProtobufSerializer();
            Assert.Equal(note.Text, protobuf.Deserialize<Note>(protobuf.Stringify(note, typeof(Note))).Text);
        }
    }
}

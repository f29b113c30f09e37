// Replacement MongoDB server: the loopback TCP listener and MongoDB's wire protocol: OP_MSG (sections of
// kind 0 and 1) for commands, and OP_QUERY/OP_REPLY for the legacy handshake the driver opens with.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace MongoServer;

public sealed class WireServer : IDisposable
{
    private const int OpReply = 1;
    private const int OpQuery = 2004;
    private const int OpMsg = 2013;

    private readonly Commands _commands = new(new Store());
    private readonly TcpListener _listener;
    private readonly CancellationTokenSource _stop = new();
    private int _nextConnectionId;
    private int _nextRequestId;

    /// <summary>Listens on the loopback address; port 0 takes a free port (see Port).</summary>
    public WireServer(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public void Start()
    {
        _listener.Start();
        _ = AcceptLoop();
    }

    public void Dispose()
    {
        _stop.Cancel();
        _listener.Stop();
    }

    private async Task AcceptLoop()
    {
        while (!_stop.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await _listener.AcceptTcpClientAsync(_stop.Token);
            }
            catch (Exception) when (_stop.IsCancellationRequested)
            {
                return;
            }
            catch (SocketException)
            {
                continue;
            }

            client.NoDelay = true;
            _ = Serve(client, Interlocked.Increment(ref _nextConnectionId));
        }
    }

    private async Task Serve(TcpClient client, int connectionId)
    {
        using (client)
        {
            var stream = client.GetStream();
            var header = new byte[16];
            try
            {
                while (!_stop.IsCancellationRequested)
                {
                    await stream.ReadExactlyAsync(header, _stop.Token);
                    var length = BinaryPrimitives.ReadInt32LittleEndian(header);
                    var requestId = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(4));
                    var opCode = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(12));
                    // No limit is put on the length read from the header here, unlike a MongoDB
                    // server, which refuses a message above its maximum message size.
                    var body = new byte[length - 16];
                    await stream.ReadExactlyAsync(body, _stop.Token);

                    byte[] reply;
                    if (opCode == OpMsg)
                        reply = HandleMsg(body, requestId, connectionId);
                    else if (opCode == OpQuery)
                        reply = HandleQuery(body, requestId, connectionId);
                    else
                        throw new IOException($"Unsupported opCode {opCode}");

                    if (reply != null)
                        await stream.WriteAsync(reply, _stop.Token);
                }
            }
            catch (Exception e) when (e is IOException or EndOfStreamException or OperationCanceledException or SocketException or ObjectDisposedException)
            {
                // The client closed the connection (or the server stops).
            }
        }
    }

    private byte[] HandleMsg(byte[] body, int requestId, int connectionId)
    {
        var flags = BinaryPrimitives.ReadUInt32LittleEndian(body);
        // When flag bit 0 is set, the trailing 4-byte checksum is only cut off and never verified
        // here, whereas a MongoDB server checks that CRC-32C.
        var end = (flags & 1) != 0 ? body.Length - 4 : body.Length;
        var position = 4;
        BsonDocument command = null;
        var sequences = new List<(string, BsonArray)>();
        while (position < end)
        {
            var kind = body[position++];
            if (kind == 0)
            {
                var size = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(position));
                command = ReadDocument(body, position, size);
                position += size;
            }
            else
            {
                // Every section kind other than 0 is read as a kind 1 document sequence here; a
                // MongoDB server rejects a kind it does not know.
                var size = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(position));
                var sectionEnd = position + size;
                var p = position + 4;
                var nameEnd = Array.IndexOf(body, (byte)0, p);
                var identifier = Encoding.UTF8.GetString(body, p, nameEnd - p);
                p = nameEnd + 1;
                var docs = new BsonArray();
                while (p < sectionEnd)
                {
                    var docSize = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(p));
                    docs.Add(ReadDocument(body, p, docSize));
                    p += docSize;
                }

                sequences.Add((identifier, docs));
                position = sectionEnd;
            }
        }

        foreach (var (identifier, docs) in sequences)
            command[identifier] = docs;
        var db = command.GetValue("$db", "admin").AsString;
        var result = _commands.Execute(db, command, connectionId);
        // moreToCome from the client: an unacknowledged write that gets no answer.
        if ((flags & 2) != 0)
            return null;

        var doc = WriteDocument(result);
        var reply = new byte[16 + 4 + 1 + doc.Length];
        WriteHeader(reply, requestId, OpMsg);
        reply[20] = 0;
        doc.CopyTo(reply, 21);
        return reply;
    }

    private byte[] HandleQuery(byte[] body, int requestId, int connectionId)
    {
        var p = 4;
        var nameEnd = Array.IndexOf(body, (byte)0, p);
        var fullName = Encoding.UTF8.GetString(body, p, nameEnd - p);
        p = nameEnd + 1 + 8;
        var size = BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(p));
        var query = ReadDocument(body, p, size);
        if (query.Contains("$query"))
            query = query["$query"].AsBsonDocument;
        var db = fullName.Split('.')[0];
        var result = fullName.EndsWith(".$cmd")
                         ? _commands.Execute(db, query, connectionId)
                         : new BsonDocument { { "$err", "OP_QUERY is only served for commands" }, { "code", 352 } };

        var doc = WriteDocument(result);
        var reply = new byte[16 + 20 + doc.Length];
        WriteHeader(reply, requestId, OpReply);
        BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(16), 0);
        BinaryPrimitives.WriteInt64LittleEndian(reply.AsSpan(20), 0);
        BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(28), 0);
        BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(32), 1);
        doc.CopyTo(reply, 36);
        return reply;
    }

    private void WriteHeader(byte[] reply, int responseTo, int opCode)
    {
        BinaryPrimitives.WriteInt32LittleEndian(reply, reply.Length);
        BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(4), Interlocked.Increment(ref _nextRequestId));
        BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(8), responseTo);
        BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(12), opCode);
    }

    private static BsonDocument ReadDocument(byte[] buffer, int offset, int size)
    {
        using var stream = new MemoryStream(buffer, offset, size, false);
        using var reader = new BsonBinaryReader(stream);
        return BsonDocumentSerializer.Instance.Deserialize(BsonDeserializationContext.CreateRoot(reader));
    }

    private static byte[] WriteDocument(BsonDocument doc)
    {
        using var stream = new MemoryStream();
        using (var writer = new BsonBinaryWriter(stream))
            BsonDocumentSerializer.Instance.Serialize(BsonSerializationContext.CreateRoot(writer), doc);
        return stream.ToArray();
    }
}

/*
 * The SQLite file every stored message lives in, one row per message: its id, time, channel code,
 * the linked sender's name and world (for the tell history) and the sender and content strings in
 * the game's encoding. The main connection is shared under a lock; long reads (previews, export,
 * the database viewer) take a connection of their own, which the write-ahead log lets run beside
 * writes.
 */
using System.Collections;
using Dalamud.Game.Text.SeStringHandling;
using IxroTra.Code;
using IxroTra.Util;
using Microsoft.Data.Sqlite;

namespace IxroTra;

internal sealed class MessageStore : IDisposable
{
    private const string Columns = "Id, Date, ChatType, Source, Target, Sender, Content";

    private readonly string _path;
    private readonly string _connectionString;
    private readonly SqliteConnection _connection;

    public MessageStore(string path)
    {
        _path = path;
        _connectionString = new SqliteConnectionStringBuilder { DataSource = path }.ToString();
        _connection = OpenSecondaryConnection();
        Execute("""
            PRAGMA journal_mode = WAL;
            PRAGMA synchronous = NORMAL;
            CREATE TABLE IF NOT EXISTS messages (
                Id BLOB PRIMARY KEY,
                Date INTEGER NOT NULL,
                ChatType INTEGER NOT NULL,
                Source INTEGER NOT NULL,
                Target INTEGER NOT NULL,
                SenderName TEXT NOT NULL,
                SenderWorld INTEGER NOT NULL,
                Sender BLOB NOT NULL,
                Content BLOB NOT NULL
            );
            CREATE INDEX IF NOT EXISTS messages_date ON messages (Date);
            CREATE INDEX IF NOT EXISTS messages_type_date ON messages (ChatType, Date);
            CREATE INDEX IF NOT EXISTS messages_sender ON messages (SenderName, SenderWorld);
            """);
    }

    /// <summary>A new open connection to the file, for a read that may take a while.</summary>
    internal SqliteConnection OpenSecondaryConnection()
    {
        var connection = new SqliteConnection(_connectionString);
        connection.Open();
        return connection;
    }

    internal void Insert(Message message)
    {
        var sender = ChunkUtil.TryGetPlayerPayload(message.SenderSource);
        Execute($"INSERT OR REPLACE INTO messages ({Columns}, SenderName, SenderWorld) VALUES ($id, $date, $type, $source, $target, $sender, $content, $name, $world)",
            ("$id", message.Id.ToByteArray()),
            ("$date", message.Date.ToUnixTimeMilliseconds()),
            ("$type", (int)message.Code.Type),
            ("$source", (int)message.Code.Source),
            ("$target", (int)message.Code.Target),
            ("$sender", message.SenderSource.Encode()),
            ("$content", message.ContentSource.Encode()),
            ("$name", sender?.PlayerName ?? string.Empty),
            ("$world", sender?.World.RowId ?? 0));
    }

    /// <summary>The newest <paramref name="limit"/> messages since <paramref name="since"/> (all when null), oldest first.</summary>
    internal List<Message> GetRecentMessages(DateTimeOffset? since, int limit) =>
        ReadNewest("WHERE Date >= $since", limit, ("$since", since?.ToUnixTimeMilliseconds() ?? long.MinValue));

    /// <summary>The newest <paramref name="limit"/> tells to or from the player, oldest first.</summary>
    internal List<Message> GetTellHistory(string name, uint world, int limit) =>
        ReadNewest("WHERE ChatType IN ($in, $out) AND SenderName = $name AND SenderWorld = $world", limit,
            ("$in", (int)ChatType.TellIncoming), ("$out", (int)ChatType.TellOutgoing), ("$name", name), ("$world", world));

    /// <summary>Messages of <paramref name="types"/> (all when null) from <paramref name="from"/> to before
    /// <paramref name="to"/>, oldest first, read one at a time on <paramref name="connection"/>.</summary>
    internal MessageReader StreamForExport(SqliteConnection connection, List<int>? types, DateTimeOffset? from, DateTimeOffset? to)
    {
        var command = connection.CreateCommand();
        var typeList = types is null ? "" : string.Join(", ", types.Select((_, i) => $"$t{i}"));
        command.CommandText = $"SELECT {Columns} FROM messages WHERE Date >= $from AND Date < $to"
                              + (types is null ? "" : $" AND ChatType IN ({typeList})")
                              + " ORDER BY Date, rowid";
        command.Parameters.AddWithValue("$from", from?.ToUnixTimeMilliseconds() ?? long.MinValue);
        command.Parameters.AddWithValue("$to", to?.ToUnixTimeMilliseconds() ?? long.MaxValue);
        for (var i = 0; i < (types?.Count ?? 0); i++)
            command.Parameters.AddWithValue($"$t{i}", types![i]);
        return new MessageReader(command);
    }

    internal long DatabaseSize() => FileSize(_path);

    internal long DatabaseLogSize() => FileSize(_path + "-wal");

    internal int MessageCount()
    {
        lock (_connection)
        {
            using var command = _connection.CreateCommand();
            command.CommandText = "SELECT COUNT(*) FROM messages";
            return Convert.ToInt32(command.ExecuteScalar());
        }
    }

    internal void ClearMessages() => Execute("DELETE FROM messages");

    internal void PerformMaintenance() => Execute("VACUUM; REINDEX; ANALYZE;");

    /// <summary>The number of stored messages per chat type code.</summary>
    internal Dictionary<int, long> GetMessageCountsByChatType(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT ChatType, COUNT(*) FROM messages GROUP BY ChatType";
        using var reader = command.ExecuteReader();
        var counts = new Dictionary<int, long>();
        while (reader.Read())
            counts[reader.GetInt32(0)] = reader.GetInt64(1);
        return counts;
    }

    /// <summary>Deletes the messages of <paramref name="types"/>; returns how many.</summary>
    internal int CleanupDeleteTypes(IReadOnlyCollection<int> types) => DeleteTypes("IN", types);

    /// <summary>Deletes the messages of every type but <paramref name="types"/>; returns how many.</summary>
    internal int CleanupRetainOnly(IReadOnlyCollection<int> types) => DeleteTypes("NOT IN", types);

    /// <summary>
    /// Deletes each chat type's messages older than its retention in days; a type kept for 0 days
    /// is kept for good. Returns how many were deleted.
    /// </summary>
    internal int DeleteExpired(Func<ChatType, int> retentionDays, DateTimeOffset now)
    {
        var types = new List<int>();
        lock (_connection)
        {
            using var command = _connection.CreateCommand();
            command.CommandText = "SELECT DISTINCT ChatType FROM messages";
            using var reader = command.ExecuteReader();
            while (reader.Read())
                types.Add(reader.GetInt32(0));
        }

        var deleted = 0;
        foreach (var type in types)
        {
            var days = retentionDays((ChatType)(ushort)type);
            if (days > 0)
                deleted += Execute("DELETE FROM messages WHERE ChatType = $type AND Date < $cutoff",
                    ("$type", type), ("$cutoff", now.AddDays(-days).ToUnixTimeMilliseconds()));
        }
        return deleted;
    }

    public void Dispose()
    {
        lock (_connection)
        {
            SqliteConnection.ClearPool(_connection);
            _connection.Dispose();
        }
    }

    private int DeleteTypes(string op, IReadOnlyCollection<int> types)
    {
        var names = types.Select((_, i) => $"$t{i}").ToList();
        return Execute($"DELETE FROM messages WHERE ChatType {op} ({string.Join(", ", names)})",
            types.Select((type, i) => (names[i], (object)type)).ToArray());
    }

    /// <summary>A long read (a tab refill reads up to ten thousand rows): it takes a connection of its own.</summary>
    private List<Message> ReadNewest(string where, int limit, params (string Name, object Value)[] parameters)
    {
        using var connection = OpenSecondaryConnection();
        using var command = connection.CreateCommand();
        command.CommandText = $"SELECT {Columns} FROM messages {where} ORDER BY Date DESC, rowid DESC LIMIT $limit";
        command.Parameters.AddWithValue("$limit", limit);
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value);
        using var reader = command.ExecuteReader();
        var messages = new List<Message>();
        while (reader.Read())
            messages.Add(ReadMessage(reader));
        messages.Reverse();
        return messages;
    }

    private int Execute(string sql, params (string Name, object Value)[] parameters)
    {
        lock (_connection)
        {
            using var command = _connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value);
            return command.ExecuteNonQuery();
        }
    }

    private static long FileSize(string path) => File.Exists(path) ? new FileInfo(path).Length : 0;

    private static Message ReadMessage(SqliteDataReader reader)
    {
        var type = (ChatType)(ushort)reader.GetInt32(2);
        var sender = SeString.Parse((byte[])reader["Sender"]);
        var content = SeString.Parse((byte[])reader["Content"]);
        return new Message
        {
            Id = new Guid((byte[])reader["Id"]),
            Date = DateTimeOffset.FromUnixTimeMilliseconds(reader.GetInt64(1)).ToLocalTime(),
            Code = new ChatCode(type, (ChatSource)reader.GetInt32(3), (ChatSource)reader.GetInt32(4)),
            Sender = ChunkUtil.ToChunks(sender, ChunkSource.Sender, type),
            Content = ChunkUtil.ToChunks(content, ChunkSource.Content, type),
            SenderSource = sender,
            ContentSource = content,
        };
    }

    /// <summary>Rows of an open query, read as messages while enumerated; disposing ends the query.</summary>
    internal sealed class MessageReader(SqliteCommand command) : IEnumerable<Message>, IDisposable
    {
        public IEnumerator<Message> GetEnumerator()
        {
            using var reader = command.ExecuteReader();
            while (reader.Read())
                yield return ReadMessage(reader);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() => command.Dispose();
    }
}

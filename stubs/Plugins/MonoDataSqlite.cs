// Stand-in for the Mono.Data.Sqlite names that src/ uses, over the real Microsoft.Data.Sqlite.
using System.Data;
using System.IO;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(connectionString) { }
        public static void CreateFile(string databaseFileName) { File.WriteAllBytes(databaseFileName, new byte[0]); }
    }

    public class SqliteConnectionStringBuilder : Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { }

    public class SqliteParameter : Microsoft.Data.Sqlite.SqliteParameter
    {
        public SqliteParameter(string parameterName, object value) : base(parameterName, value ?? System.DBNull.Value) { }
    }

    public class SqliteCommand : Microsoft.Data.Sqlite.SqliteCommand
    {
        public SqliteCommand(string commandText, SqliteConnection connection) : base(commandText, connection) { }
        public new SqliteDataReader ExecuteReader() { return new SqliteDataReader(base.ExecuteReader()); }
    }

    /// <summary>The reader members src/ reads, over Microsoft.Data.Sqlite's reader.</summary>
    public class SqliteDataReader
    {
        /// <summary>
        /// This reader offers only Read, FieldCount, GetName, GetValue and Close, unlike
        /// Mono.Data.Sqlite's SqliteDataReader, which is a full DbDataReader.
        /// </summary>
        readonly Microsoft.Data.Sqlite.SqliteDataReader m_Reader;
        internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader reader) { m_Reader = reader; }
        public bool Read() { return m_Reader.Read(); }
        public int FieldCount { get { return m_Reader.FieldCount; } }
        public string GetName(int i) { return m_Reader.GetName(i); }
        public object GetValue(int i) { return m_Reader.GetValue(i); }
        public void Close() { m_Reader.Close(); }
    }
}

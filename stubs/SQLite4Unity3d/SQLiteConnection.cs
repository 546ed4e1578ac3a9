// Stand-in for the SQLite4Unity3d plugin (sqlite-net for Unity): SQLiteConnection opens a real
// SQLite database through Microsoft.Data.Sqlite. Query fills one object per row, each column
// into the public field or settable property of the same name (case ignored); the game's rows
// keep their data in fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SQLite4Unity3d
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadWrite = 2,
        Create = 4
    }

    public class SQLiteConnection : IDisposable
    {
        private readonly SqliteConnection _connection;

        /// <summary>
        /// storeDateTimeAsTicks is ignored; in sqlite-net it chooses between ticks and text for
        /// DateTime columns.
        /// </summary>
        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
        {
            DatabasePath = databasePath;
            SqliteOpenMode mode = SqliteOpenMode.ReadOnly;
            if ((openFlags & SQLiteOpenFlags.ReadWrite) != 0)
            {
                mode = (openFlags & SQLiteOpenFlags.Create) != 0 ? SqliteOpenMode.ReadWriteCreate : SqliteOpenMode.ReadWrite;
            }
            var builder = new SqliteConnectionStringBuilder
            {
                DataSource = databasePath,
                Mode = mode,
                Pooling = false
            };
            _connection = new SqliteConnection(builder.ToString());
            _connection.Open();
        }

        public string DatabasePath { get; }

        public List<T> Query<T>(string query) where T : new()
        {
            var result = new List<T>();
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.CommandText = query;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    var members = new MemberInfo[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        members[i] = FindMember(typeof(T), reader.GetName(i));
                    }

                    while (reader.Read())
                    {
                        object row = new T();
                        for (int i = 0; i < members.Length; i++)
                        {
                            if (members[i] == null || reader.IsDBNull(i))
                            {
                                continue;
                            }
                            SetValue(row, members[i], reader.GetValue(i));
                        }
                        result.Add((T) row);
                    }
                }
            }
            return result;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        /// <summary>
        /// Fields are matched as well as properties; sqlite-net fills only properties.
        /// </summary>
        private static MemberInfo FindMember(Type type, string column)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            PropertyInfo property = type.GetProperty(column, flags);
            if (property != null && property.CanWrite)
            {
                return property;
            }
            return type.GetField(column, flags);
        }

        private static void SetValue(object row, MemberInfo member, object value)
        {
            Type memberType = member is PropertyInfo property ? property.PropertyType : ((FieldInfo) member).FieldType;
            Type type = Nullable.GetUnderlyingType(memberType) ?? memberType;
            object converted;
            if (type.IsEnum)
            {
                converted = value is string text ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
            }
            else if (type.IsInstanceOfType(value))
            {
                converted = value;
            }
            else
            {
                converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            if (member is PropertyInfo propertyInfo)
            {
                propertyInfo.SetValue(row, converted);
            }
            else
            {
                ((FieldInfo) member).SetValue(row, converted);
            }
        }
    }
}

// Stand-in for the SimpleSQL asset's SimpleSQLManager: hands queries on to Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL {

    public class SimpleSQLManager : MonoBehaviour {

        /// <summary>
        /// File name in Application.persistentDataPath; a missing file is made from data/<name>.sql.
        /// </summary>
        public string databaseFile;

        // One open connection until Dispose, so BEGIN and END span the commands between them.
        private SqliteConnection connection;

        /// <summary>
        /// Each result column is set onto the public property or field of the same name
        /// (any case) of T; NULL columns are skipped.
        /// </summary>
        public List<T> Query<T>(string sql, params object[] args) where T : new() {
            List<T> rows = new List<T>();
            using (SqliteCommand command = CreateCommand(sql, args))
            using (SqliteDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    object row = new T();
                    for (int i = 0; i < reader.FieldCount; i++) {
                        if (!reader.IsDBNull(i)) {
                            SetMember(row, reader.GetName(i), reader.GetValue(i));
                        }
                    }
                    rows.Add((T) row);
                }
            }
            return rows;
        }

        public int Execute(string sql, params object[] args) {
            using (SqliteCommand command = CreateCommand(sql, args)) {
                return command.ExecuteNonQuery();
            }
        }

        public void Dispose() {
            if (connection != null) {
                connection.Dispose();
                connection = null;
            }
        }

        private void OnDestroy() {
            Dispose();
        }

        private SqliteConnection GetConnection() {
            if (connection == null) {
                string path = Path.Combine(Application.persistentDataPath, databaseFile);
                string script = null;
                if (!File.Exists(path)) {
                    script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data",
                        Path.GetFileNameWithoutExtension(databaseFile) + ".sql"));
                    Directory.CreateDirectory(Application.persistentDataPath);
                }
                connection = new SqliteConnection("Data Source=" + path + ";Pooling=False");
                connection.Open();
                if (script != null) {
                    using (SqliteCommand command = connection.CreateCommand()) {
                        command.CommandText = script;
                        command.ExecuteNonQuery();
                    }
                }
            }
            return connection;
        }

        private SqliteCommand CreateCommand(string sql, object[] args) {
            SqliteCommand command = GetConnection().CreateCommand();
            // Microsoft.Data.Sqlite does not bind anonymous parameters, so each '?' outside a
            // string literal becomes $p0, $p1... bound to the argument in that position.
            StringBuilder text = new StringBuilder();
            bool inLiteral = false;
            int n = 0;
            foreach (char c in sql) {
                if (c == '\'') {
                    inLiteral = !inLiteral;
                }
                if (c == '?' && !inLiteral) {
                    text.Append("$p" + n);
                    command.Parameters.AddWithValue("$p" + n, args[n] ?? DBNull.Value);
                    n++;
                } else {
                    text.Append(c);
                }
            }
            command.CommandText = text.ToString();
            return command;
        }

        private static void SetMember(object row, string name, object value) {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            PropertyInfo property = row.GetType().GetProperty(name, flags);
            if (property != null && property.CanWrite) {
                property.SetValue(row, ConvertTo(value, property.PropertyType));
                return;
            }
            FieldInfo field = row.GetType().GetField(name, flags);
            if (field != null) {
                field.SetValue(row, ConvertTo(value, field.FieldType));
            }
        }

        private static object ConvertTo(object value, Type type) {
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}

using System;
using System.Data.SQLite;

namespace sqlitemngr
{
    public class SqliteManager
    {
        private SQLiteCommand command = null;
        private SQLiteConnection connection = null;

        public string DBFilePath {
            get {
                return dbFilePath;
            }
            set {
                this.dbFilePath = value;
            }
        }

        private string dbFilePath = string.Empty;
        private string password   = string.Empty;
        /// <summary>
        /// The lock is static, so every SqliteManager instance serializes its work, even ones
        /// opened on different files.
        /// </summary>
        private static readonly object locker = new object();

        public SqliteManager(string dbFilePath, string password) {
            this.dbFilePath = dbFilePath;
            this.password   = password;
        }

        /// <summary>
        /// Opens its own short-lived connection with oldPassword, separate from Open's connection.
        /// Any failure, including a wrong old password, is swallowed and reported as false, and
        /// leaves the password that Open uses as it was.
        /// </summary>
        public bool SetPassword(string oldPassword, string newPassword) {
            lock (locker) {
                try {
                    string connectionString = string.Format("Data Source={0};Password={1};Version=3;", dbFilePath, oldPassword);
                    using (SQLiteConnection conn = new SQLiteConnection(connectionString)) {
                        conn.Open();
                        conn.ChangePassword(newPassword);
                        conn.Close();
                    }

                    // Open uses the new password from now on.
                    this.password = newPassword;

                    return true;
                }
                catch (Exception) {}
            }

            return false;
        }

        /// <summary>
        /// Close runs before taking the lock because Close takes the same lock itself; reopening
        /// always discards any earlier connection and command first.
        /// </summary>
        public void Open() {
            this.Close();

            lock (locker) {
                connection = new SQLiteConnection(string.Format("Data Source={0};Password={1};Version=3;", dbFilePath, password));
                connection.Open();
                command    = connection.CreateCommand();
            }
        }

        /// <summary>
        /// Requires Open to have been called; otherwise connection is null.
        /// </summary>
        public void ExecuteNonQuery(string commandText) {
            lock(locker) {
                using (SQLiteCommand command = connection.CreateCommand()) {
                    command.CommandText   = commandText;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Takes the values as parameters; returns the number of rows changed.
        /// </summary>
        public int ExecuteNonQuery(string commandText, params SQLiteParameter[] parameters) {
            lock(locker) {
                using (SQLiteCommand command = CreateCommand(commandText, parameters)) {
                    return command.ExecuteNonQuery();
                }
            }
        }

        public SQLiteDataReader ExecuteReader(string commandText, params SQLiteParameter[] parameters) {
            lock(locker) {
                // A command disposed under an open reader is let go when the reader is.
                using (SQLiteCommand command = CreateCommand(commandText, parameters)) {
                    return command.ExecuteReader();
                }
            }
        }

        private SQLiteCommand CreateCommand(string commandText, SQLiteParameter[] parameters) {
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText   = commandText;
            command.Parameters.AddRange(parameters);
            return command;
        }

        /// <summary>
        /// The reader is returned after the lock is released, so reading rows is not serialized.
        /// The caller owns the reader and must dispose it.
        /// </summary>
        public SQLiteDataReader ExecuteReader(string commandText) {
            lock(locker) {
                // A command disposed under an open reader is let go when the reader is.
                using (SQLiteCommand command = connection.CreateCommand()) {
                    command.CommandText   = commandText;
                    return command.ExecuteReader();
                }
            }
        }

        public void Close() {
            lock(locker) {
                if (command != null) {
                    command.Dispose();
                    command = null;
                }

                if (connection != null) {
                    connection.Close();
                    connection.Dispose();
                    connection = null;
                }
            }
        }

        public string StringParse(Object obj) {
            if (obj != null) {
                return obj.ToString();
            }

            return null;
        }

        /// <summary>
        /// Null, or a NULL column value (DBNull), gives 0; text that is not a whole number, or is
        /// outside the Int32 range, makes int.Parse throw.
        /// </summary>
        public int Int32Parse(Object obj) {
            if (obj != null && !(obj is DBNull)) {
                return int.Parse(obj.ToString() );
            }

            return 0;
        }
    }
}

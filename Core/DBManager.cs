/*
 * Stores server settings and user accounts in one SQLite database, reached through the single
 * lazily created Instance. InitializeDB must run before any data method: it opens the file,
 * creates the three tables if they are absent, and only then keeps the manager, so IsOpen turns
 * true once the schema exists. The data methods pass SQL with positional placeholders @p0, @p1 and
 * so on to Execute, Query or QueryValue. Those bind the values in argument order and run each
 * statement under one lock. Reads copy every row into memory before the lock is released; writes
 * report whether any row changed.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using sqlitemngr;
using VelvaTra;

namespace Core
{
    /// <summary>
    /// The settings and user store, one password-protected SQLite file opened through
    /// SqliteManager. InitializeDB creates the tables when they are missing.
    /// </summary>
    public class DBManager
    {
        /// <summary>
        /// Created on the first read of Instance; the private constructor leaves that getter as the
        /// only place an instance is made.
        /// </summary>
        private static DBManager instance;

        public static DBManager Instance
        {
            get
            {
                if (instance == null) {
                    instance = new DBManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Null until InitializeDB completes and again after Close; the data methods use it without
        /// a check, so calling them then throws a NullReferenceException.
        /// </summary>
        private SqliteManager sqliteManager;
        /// <summary>
        /// One lock shared by Execute and Query, so statements on the single connection run one at
        /// a time.
        /// </summary>
        private readonly object locker = new object();

        public bool IsOpen
        {
            get { return sqliteManager != null; }
        }

        private DBManager()
        {
        }

        public void InitializeDB(string dbFilePath, string password)
        {
            SqliteManager manager = new SqliteManager(dbFilePath, password);
            manager.Open();
            manager.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS ServerSettings (property TEXT PRIMARY KEY, value TEXT)");
            // The UNIQUE id is what turns a taken ID into an ignored insert or update that returns
            // false.
            manager.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS Users (userIndex INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT NOT NULL UNIQUE, pw TEXT NOT NULL)");
            // Rows refer to Users.userIndex without a foreign key, so deleting a user leaves them
            // in place until Users_DeleteUserRootPath removes them.
            manager.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS UserRootPaths (rootPathIndex INTEGER PRIMARY KEY AUTOINCREMENT, userIndex INTEGER NOT NULL, path TEXT, permission TEXT)");
            // Assigned only after every CREATE succeeded, so an exception above leaves the
            // previous manager and IsOpen unchanged.
            sqliteManager = manager;
        }

        public void Close()
        {
            // Does nothing when the database was never opened or is already closed.
            if (sqliteManager != null)
            {
                sqliteManager.Close();
                sqliteManager = null;
            }
        }

        #region Server settings
        /// <summary>
        /// Null when the property has no row.
        /// </summary>
        public string ServerSettings_SelectProperty(string property)
        {
            return sqliteManager.StringParse(QueryValue("SELECT value FROM ServerSettings WHERE property = @p0", property));
        }

        public bool ServerSettings_InsertNewProperty(string property, string value)
        {
            // An existing property keeps its value and the call returns false; changing it takes
            // ServerSettings_UpdateProperty.
            return Execute("INSERT OR IGNORE INTO ServerSettings (property, value) VALUES (@p0, @p1)", property, value);
        }

        public bool ServerSettings_UpdateProperty(string property, string value)
        {
            // Touches no row and returns false when the property was never inserted.
            return Execute("UPDATE ServerSettings SET value = @p1 WHERE property = @p0", property, value);
        }
        #endregion

        #region Users
        /// <summary>
        /// The user's root folders for the right password; none for a wrong one.
        /// </summary>
        public VelvaTraRootPath[] Users_Autenticate(string userID, string userPW)
        {
            List<VelvaTraRootPath> roots = new List<VelvaTraRootPath>();
            // The inner join needs at least one root folder, so a user with the right password and
            // no folders also gets an empty array.
            foreach (object[] row in Query("SELECT r.path, r.permission FROM Users u JOIN UserRootPaths r ON r.userIndex = u.userIndex WHERE u.id = @p0 AND u.pw = @p1 ORDER BY r.rootPathIndex", userID, userPW))
            {
                roots.Add(new VelvaTraRootPath(sqliteManager.StringParse(row[0]), sqliteManager.StringParse(row[1])));
            }

            return roots.ToArray();
        }

        public VelvaTraUser[] Users_SelectAllUserIDs()
        {
            List<VelvaTraUser> users = new List<VelvaTraUser>();
            // Only the index and ID are filled; the root path fields keep their defaults.
            foreach (object[] row in Query("SELECT userIndex, id FROM Users ORDER BY userIndex"))
            {
                VelvaTraUser user = new VelvaTraUser();
                user.userIndex = sqliteManager.Int32Parse(row[0]);
                user.id = sqliteManager.StringParse(row[1]);
                users.Add(user);
            }

            return users.ToArray();
        }

        public VelvaTraUser[] Users_SelectUserRootPath(int userIndex)
        {
            List<VelvaTraUser> rootPaths = new List<VelvaTraUser>();
            // Each returned VelvaTraUser carries one root folder, with the given userIndex and a
            // null id.
            foreach (object[] row in Query("SELECT rootPathIndex, path, permission FROM UserRootPaths WHERE userIndex = @p0 ORDER BY rootPathIndex", userIndex))
            {
                VelvaTraUser rootPath = new VelvaTraUser();
                rootPath.userIndex = userIndex;
                rootPath.rootPathIndex = sqliteManager.Int32Parse(row[0]);
                rootPath.rootPath = new VelvaTraRootPath(sqliteManager.StringParse(row[1]), sqliteManager.StringParse(row[2]));
                rootPaths.Add(rootPath);
            }

            return rootPaths.ToArray();
        }

        public string Users_SelectUserIDAt(int userIndex)
        {
            return sqliteManager.StringParse(QueryValue("SELECT id FROM Users WHERE userIndex = @p0", userIndex));
        }

        /// <summary>
        /// False when the ID is taken.
        /// </summary>
        public bool Users_InsertNewUser(string userID, string userPW)
        {
            return Execute("INSERT OR IGNORE INTO Users (id, pw) VALUES (@p0, @p1)", userID, userPW);
        }

        public bool Users_UpdateUserID(int userIndex, string userID)
        {
            // OR IGNORE skips a rename to an ID another user already holds; no row changes and the
            // result is false.
            return Execute("UPDATE OR IGNORE Users SET id = @p1 WHERE userIndex = @p0", userIndex, userID);
        }

        public bool Users_UpdateUserPW(int userIndex, string userPW)
        {
            return Execute("UPDATE Users SET pw = @p1 WHERE userIndex = @p0", userIndex, userPW);
        }

        public bool Users_DeleteUser(int userIndex)
        {
            return Execute("DELETE FROM Users WHERE userIndex = @p0", userIndex);
        }

        public bool Users_DeleteUserRootPath(int userIndex)
        {
            return Execute("DELETE FROM UserRootPaths WHERE userIndex = @p0", userIndex);
        }

        public bool Users_InsertNewRootPath(int userIndex, string rootPath, string permission)
        {
            // The userIndex is stored as given; nothing here checks that such a user exists.
            return Execute("INSERT INTO UserRootPaths (userIndex, path, permission) VALUES (@p0, @p1, @p2)", userIndex, rootPath, permission);
        }

        public bool Users_UpdateRootPath(int rootPathIndex, string rootPath, string permission)
        {
            return Execute("UPDATE UserRootPaths SET path = @p1, permission = @p2 WHERE rootPathIndex = @p0", rootPathIndex, rootPath, permission);
        }

        /// <summary>
        /// The index of the user's newest root folder, or -1 when the user has none.
        /// </summary>
        public int Users_SelectLastInsertedRootPath(int userIndex)
        {
            object last = QueryValue("SELECT MAX(rootPathIndex) FROM UserRootPaths WHERE userIndex = @p0", userIndex);
            // MAX over no rows still returns one row holding NULL, read back as DBNull, so that is
            // the no-folder case. QueryValue's null never arises for an aggregate.
            return last is System.DBNull ? -1 : sqliteManager.Int32Parse(last);
        }

        public int Users_SelectUserRootPathCount(int userIndex)
        {
            // COUNT(*) always yields one row, holding 0 when the user has no folders.
            return sqliteManager.Int32Parse(QueryValue("SELECT COUNT(*) FROM UserRootPaths WHERE userIndex = @p0", userIndex));
        }
        #endregion

        private static SQLiteParameter[] Parameters(object[] values)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Names follow argument position, so the values must come in placeholder order.
                // For example, Users_UpdateUserID(5, "bob") binds @p0 = 5 and @p1 = "bob" for "SET
                // id = @p1 WHERE userIndex = @p0".
                parameters[i] = new SQLiteParameter("@p" + i, values[i]);
            }

            return parameters;
        }

        /// <summary>
        /// True when a row was changed.
        /// </summary>
        private bool Execute(string commandText, params object[] values)
        {
            lock (locker)
            {
                return sqliteManager.ExecuteNonQuery(commandText, Parameters(values)) > 0;
            }
        }

        private List<object[]> Query(string commandText, params object[] values)
        {
            List<object[]> rows = new List<object[]>();
            lock (locker)
            {
                // All rows are read while the lock is held, and the reader is disposed before the
                // lock is released, so callers iterate a plain list with no open reader.
                using (SQLiteDataReader reader = sqliteManager.ExecuteReader(commandText, Parameters(values)))
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        // Fills one slot per column, giving SQL NULL as DBNull rather than null.
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }

            return rows;
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row.
        /// </summary>
        private object QueryValue(string commandText, params object[] values)
        {
            List<object[]> rows = Query(commandText, values);
            // Null means no row; a row whose first column is NULL returns DBNull instead.
            return rows.Count > 0 ? rows[0][0] : null;
        }
    }
}

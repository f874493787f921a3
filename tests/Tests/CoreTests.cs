/*
 * Tests the storage layer and helpers: settings and user records kept in DBManager's single
 * database, the password on a SqliteManager file, the encrypted error log, the licence check, and
 * the path and string helpers. The database tests share DBManager.Instance. TempDb.Open therefore
 * closes whatever database that instance holds and opens a new file in the temp folder, and the
 * "db" collection keeps those tests from running side by side. The logger and the licence
 * validator are shared instances too, so each of their tests points them at a temp path of its
 * own.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Core;
using RenroZo;
using sqlitemngr;
using VelraZo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test that opens DBManager's single database runs in this collection, one at a time.
    /// </summary>
    [CollectionDefinition("db", DisableParallelization = true)]
    public class DbCollection { }

    public static class TempDb
    {
        public static string Open()
        {
            // Each call names its file with a fresh GUID, so no test sees rows written by another
            // test.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            // DBManager holds one database at a time, so a database left open by an earlier test
            // is closed before the new file is initialised.
            if (DBManager.Instance.IsOpen)
            {
                DBManager.Instance.Close();
            }
            DBManager.Instance.InitializeDB(path, "test-password");
            return path;
        }
    }

    [Collection("db")]
    public class CoreTests
    {
        [Fact]
        public void SettingsStore_WritesDefaultsThenReadsStoredValues()
        {
            TempDb.Open();
            // The test expects the first load on an empty database to store the defaults, which is
            // why the raw "port" setting then reads back as the string "21".
            ServerConfiguration.LoadFromDB();
            Assert.Equal(21, ServerConfiguration.Port);
            Assert.Equal("all", ServerConfiguration.IPAddress);
            Assert.Equal(1024, ServerConfiguration.TransferBufferSize);
            Assert.Equal("21", DBManager.Instance.ServerSettings_SelectProperty("port"));

            // The test expects these setters to store their values, so that the reload below
            // returns them rather than the defaults.
            ServerConfiguration.Port = 2121;
            ServerConfiguration.WelcomeMessage = "It's here";
            ServerConfiguration.LoadFromDB();
            Assert.Equal(2121, ServerConfiguration.Port);
            Assert.Equal("It's here", ServerConfiguration.WelcomeMessage);
        }

        [Fact]
        public void UserStore_AddsRenamesAuthenticatesAndDeletes()
        {
            TempDb.Open();
            DBManager db = DBManager.Instance;
            Assert.True(db.Users_InsertNewUser("alice", "pw1"));
            Assert.True(db.Users_InsertNewUser("bob", "pw2"));
            // An id that is already taken is refused, and alice's first password still works
            // further down, so the refused insert changed nothing.
            Assert.False(db.Users_InsertNewUser("alice", "other"));
            // The user's index, looked up here by id, is the key that the root-path, update and
            // delete calls take.
            int alice = db.Users_SelectAllUserIDs().Single(u => u.id == "alice").userIndex;

            Assert.Equal(0, db.Users_SelectUserRootPathCount(alice));
            Assert.True(db.Users_InsertNewRootPath(alice, "/srv/a", "Read Only"));
            int root = db.Users_SelectLastInsertedRootPath(alice);
            // The update replaces path and permission in place: the count stays at 1, and the
            // permission text "Read/Write" comes back from authentication as ReadWrite.
            Assert.True(db.Users_UpdateRootPath(root, "/srv/b", "Read/Write"));
            Assert.Equal(1, db.Users_SelectUserRootPathCount(alice));

            VelvaTra.VelvaTraRootPath[] roots = db.Users_Autenticate("alice", "pw1");
            Assert.Equal("/srv/b", roots.Single().path);
            Assert.Equal(VelvaTra.VelvaTraPermissionTypes.ReadWrite, roots[0].Permission);
            // A wrong password gives an empty array, not null and not an exception, since
            // Assert.Empty would fail on either.
            Assert.Empty(db.Users_Autenticate("alice", "wrong"));

            // Renaming to an id that another user holds is refused; a rename to a free id keeps
            // the same index, so the later calls still use alice's number.
            Assert.False(db.Users_UpdateUserID(alice, "bob"));
            Assert.True(db.Users_UpdateUserID(alice, "carol"));
            Assert.True(db.Users_UpdateUserPW(alice, "pw3"));
            Assert.Equal("carol", db.Users_SelectUserIDAt(alice));
            Assert.Single(db.Users_Autenticate("carol", "pw3"));
            // The renamed user keeps its place ahead of bob, so the list is not sorted by name.
            Assert.Equal(new[] { "carol", "bob" }, db.Users_SelectAllUserIDs().Select(u => u.id));

            // Deleting a user and deleting its roots are separate calls, and both must report
            // success; a second delete of the same index returns false.
            Assert.True(db.Users_DeleteUser(alice));
            Assert.True(db.Users_DeleteUserRootPath(alice));
            Assert.Empty(db.Users_SelectUserRootPath(alice));
            Assert.Equal(new[] { "bob" }, db.Users_SelectAllUserIDs().Select(u => u.id));
            Assert.False(db.Users_DeleteUser(alice));
        }

        [Fact]
        public void DatabasePassword_OnlyTheCurrentPasswordReadsTheFile()
        {
            // This test works on its own SqliteManager and file, so DBManager's database is left
            // alone.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            SqliteManager manager = new SqliteManager(path, "first");
            manager.Open();
            manager.ExecuteNonQuery("CREATE TABLE t (v TEXT)");
            manager.Close();

            Assert.ThrowsAny<Exception>(() => Read(path, "second"));
            // SetPassword takes the current password first and refuses the change when it does not
            // match; after a change, only the new password opens the file.
            Assert.False(manager.SetPassword("second", "third"));
            Assert.True(manager.SetPassword("first", "second"));
            Assert.ThrowsAny<Exception>(() => Read(path, "first"));
            Read(path, "second");

            // The manager itself now opens with the new password, and a NULL column reads as 0.
            manager.Open();
            try
            {
                // COUNT(*) always yields one row, so the NULL in the second column can be read and
                // passed to Int32Parse.
                using (SQLiteDataReader reader = manager.ExecuteReader("SELECT COUNT(*), NULL FROM sqlite_master"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(0, manager.Int32Parse(reader[1]));
                }
            }
            finally
            {
                manager.Close();
            }
        }

        /// <summary>
        /// Opening and running one query shows whether the password is accepted; the reader is
        /// disposed at once, and the manager is closed even when the open or the query throws.
        /// </summary>
        private static void Read(string path, string password)
        {
            SqliteManager manager = new SqliteManager(path, password);
            try
            {
                manager.Open();
                manager.ExecuteReader("SELECT COUNT(*) FROM sqlite_master").Dispose();
            }
            finally
            {
                manager.Close();
            }
        }

        [Fact]
        public void ErrorLog_AppendsEncryptedEntriesOnceEnabled()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            // The file starts with a known line, so the test can check that the entry is appended
            // after it rather than replacing it.
            File.WriteAllText(path, "earlier\r\n");
            FenvavelErrorLogger logger = FenvavelErrorLogger.Instance;
            logger.LogFilePath = path;
            // before and after bound the timestamp the entry could carry, for the encryption check
            // at the end.
            DateTime before = DateTime.Now;
            // The error is logged while the logger is still disabled; the wait below expects the
            // file to grow once Enabled is set, so an entry logged earlier is still written.
            logger.LogError("disk full");
            DateTime after = DateTime.Now;
            logger.Enabled = true;
            try
            {
                // Only the length is polled, until it has grown and then held still: an open read
                // handle would make the writer's open fail.
                long initial = "earlier\r\n".Length, seen = initial;
                // At most 200 polls of 20 ms, about four seconds; the loop stops at the first poll
                // whose length is above the starting 9 characters and equal to the length seen on
                // the previous poll.
                for (int i = 0; i < 200; i++)
                {
                    Thread.Sleep(20);
                    long now = new FileInfo(path).Length;
                    if (now > initial && now == seen)
                    {
                        break;
                    }

                    seen = now;
                }
            }
            finally
            {
                // Enabled is reset even if the wait throws, because the logger is one shared
                // instance.
                logger.Enabled = false;
            }

            string text;
            // FileShare.ReadWrite lets the file be read even while the logger may still hold it
            // open for writing.
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                text = reader.ReadToEnd();
            }

            Assert.StartsWith("earlier", text);
            // A length over 20 shows that more than the first line is there, and the plain message
            // must not appear, so the entry was stored encrypted.
            Assert.True(text.Length > 20);
            Assert.DoesNotContain("disk full", text);

            // Nor is the entry what the key that the program once held in its code gives.
            FenvavelCryption known = new FenvavelCryption("YOUR_ENCRYPTION_KEY");
            // The entry's time is printed to the second, so each whole second from one before the
            // logging to one after is tried.
            for (DateTime t = before.AddSeconds(-1); t <= after.AddSeconds(1); t = t.AddSeconds(1))
            {
                string entry = string.Format("==========================\r\n{0}\r\n==========================\r\n{1}\r\n", t, "disk full");
                Assert.DoesNotContain(known.Encrypt(entry, "YOUR_ENCRYPTION_SALT"), text);
            }
        }

        [Fact]
        public void LicenceCheck_RefusesMissingAndForeignFiles()
        {
            FenvavelProductKeyValidator validator = FenvavelProductKeyValidator.Instance;
            // A fresh GUID name in the temp folder is a path with no file behind it: the
            // missing-licence case.
            validator.LicensePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.False(validator.IsLicensed());

            // A licence file encrypted under another key must be refused, just as a missing one
            // is.
            File.WriteAllText(validator.LicensePath, new FenvavelCryption("another key").Encrypt("001122AABBCC", "salt"));
            Assert.False(validator.IsLicensed());
        }

        [Fact]
        public void Helpers_NormalizeSlashesAndReverse()
        {
            // Backslashes become slashes and runs of slashes collapse into one, so \\a\/b///c
            // gives /a/b/c.
            Assert.Equal("/a/b/c", VelvaTraHelper.NormalizePath_quick(@"\\a\/b///c"));
            Assert.Equal("cba", AlsatraHelpers.ReverseStr("abc"));
            // Each MAC address must have no colon separators; an empty list also passes, since
            // Assert.All checks only the items present.
            Assert.All(AlsatraHelpers.GetMacAddresses(), mac => Assert.DoesNotContain(":", mac));
        }
    }
}

/*
 * Runs the SyvoNo service's FTP server inside the test process. It is driven through the real
 * remote-control client and through the raw FtpClient. ServiceFixture rebuilds the service's
 * startup state by reflection on private members, and xUnit builds it once per test class and
 * shares it. Tests that change login permission or the block list therefore restore them in
 * finally. Remote-control answers come back through client events, which are queued as strings.
 * Next takes them one at a time with a timeout, matching each request to its answer in order.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Core;
using VelvaTra;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The service as OnStart leaves it once the licence check has passed: database open,
    /// settings loaded and copied into its FTP server, remote control on; then a controller
    /// allows logins and starts the server, and a user with a root folder is added.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Takes the server the service itself holds, so the tests and the service act on the same
        /// object.
        /// </summary>
        public readonly VelvaTra.VelvaTra Server;
        public readonly FTPServerRC_Client Client = new FTPServerRC_Client();
        /// <summary>
        /// Queued answers are "started", "state" for either running answer, or the statistics
        /// payload string itself.
        /// </summary>
        public readonly BlockingCollection<string> Events = new BlockingCollection<string>();
        /// <summary>
        /// Root is a fresh folder under the temp directory. Outside, a sibling named Root plus
        /// "-outside", must stay untouched by the FTP commands.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        public readonly string Outside;

        public ServiceFixture()
        {
            SyvoNo.SyvoNo service = SyvoNo.SyvoNo.Instance;
            const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
            Server = (VelvaTra.VelvaTra)typeof(SyvoNo.SyvoNo).GetField("velvaTra", field).GetValue(service);

            // The database is opened before the service is given DBManager and before settings are
            // loaded from it.
            TempDb.Open();
            typeof(SyvoNo.SyvoNo).GetField("dbManager", field).SetValue(service, DBManager.Instance);
            ServerConfiguration.LoadFromDB();
            ServerConfiguration.Port = FtpClient.FreePort();
            ServerConfiguration.LoadFromDB();

            // Runs only after Port has been replaced, so the copied settings make the FTP server
            // listen on the free port.
            typeof(SyvoNo.SyvoNo).GetMethod("ApplyServerConfiguration", field).Invoke(service, null);
            // The remote control gets a separate free port of its own.
            Server.FTPServerRC_Server.Port = FtpClient.FreePort();
            Server.FTPServerRC_Server.Enable = true;

            Client.Port = Server.FTPServerRC_Server.Port;
            Client.OnServerStarted += s => Events.Add("started");
            Client.OnServerIsRunning += s => Events.Add("state");
            Client.OnServerIsNotRunning += s => Events.Add("state");
            Client.OnServerStatistics += (s, p) => Events.Add((string)p);
            // Retries the connection up to 50 times at 100 ms, about five seconds in all, until
            // the listener accepts.
            for (int i = 0; i < 50 && !Client.Connect(); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            AllowLogins("1");
            Client.Send(FTPServerRC_RequestTypes.StartServer, "");
            // The server has to report started before the user and root are added.
            Assert.Equal("started", Next());

            Directory.CreateDirectory(Root);
            Outside = Root + "-outside";
            Directory.CreateDirectory(Outside);
            DBManager.Instance.Users_InsertNewUser("alice", "secret");
            // In the fresh database alice is the only user, so entry 0 is hers.
            DBManager.Instance.Users_InsertNewRootPath(DBManager.Instance.Users_SelectAllUserIDs()[0].userIndex, Root, "Read/Write");
        }

        public string Next()
        {
            string e;
            // Waits up to 10 seconds for an answer; a timeout fails the test with this message.
            Assert.True(Events.TryTake(out e, 10000), "no answer from the remote control");
            return e;
        }

        /// <summary>
        /// AllowLogins has no answer; the IsRunning after it comes back once it is done.
        /// </summary>
        public void AllowLogins(string flag)
        {
            Client.Send(FTPServerRC_RequestTypes.AllowLogins, flag);
            Client.Send(FTPServerRC_RequestTypes.IsRunning, "");
            Assert.Equal("state", Next());
        }

        public FtpClient Login()
        {
            // Server.Port is the free port chosen above, now that the configuration has been
            // applied.
            FtpClient ftp = new FtpClient(Server.Port);
            ftp.Login("alice", "secret");
            return ftp;
        }

        public void Dispose()
        {
            Client.Disconnect();
            Server.Enabled = false;
        }
    }

    [Collection("db")]
    public class SyvoNoTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public SyvoNoTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void Login_RightPasswordOnlyWhileLoginsAreAllowed()
        {
            using (FtpClient ftp = new FtpClient(service.Server.Port))
            {
                Assert.StartsWith("220 Welcome", ftp.Greeting);
                Assert.StartsWith("331 ", ftp.Send("USER alice"));
                // After a wrong password the session needs USER again before the next PASS.
                Assert.StartsWith("530 ", ftp.Send("PASS wrong"));
                Assert.StartsWith("331 ", ftp.Send("USER alice"));
                Assert.StartsWith("230 ", ftp.Send("PASS secret"));
                Assert.Equal("215 UNIX Type: L8", ftp.Send("SYST"));
                Assert.Equal("200 OK", ftp.Send("NOOP"));
                // CTCN is answered with code 500, yet it carries the connection count.
                Assert.StartsWith("500 Current Connections : ", ftp.Send("CTCN"));
                Assert.StartsWith("221 ", ftp.Send("QUIT"));
            }

            // With logins disallowed, even the right password gets 530. The finally restores the
            // permission for the other tests sharing this fixture.
            service.AllowLogins("0");
            try
            {
                using (FtpClient ftp = new FtpClient(service.Server.Port))
                {
                    ftp.Send("USER alice");
                    Assert.StartsWith("530 ", ftp.Send("PASS secret"));
                }
            }
            finally
            {
                service.AllowLogins("1");
            }
        }

        [Fact]
        public void Listing_ListAndNlstOverPasvAndPort_PwdCwdCdup()
        {
            // A five-byte file lets the LIST line be checked for the size " 5 ".
            File.WriteAllText(Path.Combine(service.Root, "list.txt"), "12345");
            Directory.CreateDirectory(Path.Combine(service.Root, "docs"));
            File.WriteAllText(Path.Combine(service.Root, "docs", "inner.txt"), "x");
            string reply;
            using (FtpClient ftp = service.Login())
            {
                string list = Encoding.UTF8.GetString(ftp.Transfer("LIST", true, null, out reply));
                Assert.StartsWith("226 ", reply);
                // LIST lines use the Unix ls layout: permissions "-rw-rw-rw-" for a file and
                // "drw-rw-rw-" for a directory, with the name last.
                Assert.Contains(list.Split('\n'), l => l.StartsWith("-rw-rw-rw-") && l.Contains(" 5 ") && l.TrimEnd().EndsWith(" list.txt"));
                Assert.Contains(list.Split('\n'), l => l.StartsWith("drw-rw-rw-") && l.TrimEnd().EndsWith(" docs"));
                Assert.Contains("list.txt", Encoding.UTF8.GetString(ftp.Transfer("LIST", false, null, out reply)));
                // NLST returns bare names, each ended by CRLF.
                Assert.Contains("docs\r\n", Encoding.UTF8.GetString(ftp.Transfer("NLST", true, null, out reply)));

                // Paths are shown relative to the user's root, which is "/", and a directory path
                // ends with "/".
                Assert.Equal("257 \"/\" is current directory.", ftp.Send("PWD"));
                Assert.StartsWith("250 ", ftp.Send("CWD docs"));
                Assert.Equal("257 \"/docs/\" is current directory.", ftp.Send("PWD"));
                // The only entry in docs is followed by one extra empty CRLF line.
                Assert.Equal("inner.txt\r\n\r\n", Encoding.UTF8.GetString(ftp.Transfer("NLST", false, null, out reply)));
                Assert.StartsWith("250 ", ftp.Send("CDUP"));
                Assert.Equal("257 \"/\" is current directory.", ftp.Send("PWD"));
                Assert.StartsWith("550 ", ftp.Send("CWD missing"));
                // Both a missing folder and climbing above the root give 550.
                Assert.StartsWith("550 ", ftp.Send("CWD ../.."));
            }
        }

        [Fact]
        public void Transfer_StorRetrAndRestResume_CountedInStatistics()
        {
            // The bytes are 5000 values of i*7 truncated to a byte, so any wrong offset changes
            // what is compared.
            byte[] data = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            string reply;
            using (FtpClient ftp = service.Login())
            {
                // Binary type keeps the bytes unchanged in both directions.
                Assert.Equal("200 Type is set to I.", ftp.Send("TYPE I"));
                ftp.Transfer("STOR big.bin", true, data, out reply);
                Assert.StartsWith("226 ", reply);
                // Uploaded over PASV and read back over PORT, so both data modes are covered.
                Assert.Equal(data, ftp.Transfer("RETR big.bin", false, null, out reply));
                Assert.StartsWith("226 ", reply);

                // Read only once the session has answered a later command: it closes the stored
                // file after its 226.
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(service.Root, "big.bin")));
                // After REST 3000 the next RETR starts at offset 3000 and returns the last 2000
                // bytes.
                Assert.StartsWith("350 ", ftp.Send("REST 3000"));
                Assert.Equal(data.Skip(3000).ToArray(), ftp.Transfer("RETR big.bin", true, null, out reply));
                Assert.StartsWith("226 ", reply);
            }

            service.Client.Send(FTPServerRC_RequestTypes.GetStatistics, "");
            string[] figures = service.Next().Split(',');
            // Fields 2 and 3 are checked with at least, not equal, because the counters are shared
            // with the class's other tests.
            Assert.True(int.Parse(figures[2]) >= 2, "downloads: " + figures[2]);
            Assert.True(int.Parse(figures[3]) >= 1, "uploads: " + figures[3]);
        }

        [Fact]
        public void Changes_MkdRmdDeleRenameChmod_NothingOutsideTheRoot()
        {
            File.WriteAllText(Path.Combine(service.Root, "old.txt"), "x");
            File.WriteAllText(Path.Combine(service.Root, "gone.txt"), "x");
            using (FtpClient ftp = service.Login())
            {
                Assert.StartsWith("257 ", ftp.Send("MKD made"));
                Assert.True(Directory.Exists(Path.Combine(service.Root, "made")));
                // Creating a folder that already exists gives 550.
                Assert.StartsWith("550 ", ftp.Send("MKD made"));
                Assert.StartsWith("250 ", ftp.Send("RMD made"));
                Assert.False(Directory.Exists(Path.Combine(service.Root, "made")));
                Assert.StartsWith("257 ", ftp.Send("MKD folder"));
                // DELE also removes an empty folder.
                Assert.StartsWith("250 ", ftp.Send("DELE folder"));
                Assert.False(Directory.Exists(Path.Combine(service.Root, "folder")));
                Assert.StartsWith("250 ", ftp.Send("DELE gone.txt"));
                Assert.False(File.Exists(Path.Combine(service.Root, "gone.txt")));

                Assert.StartsWith("350 ", ftp.Send("RNFR old.txt"));
                Assert.StartsWith("250 ", ftp.Send("RNTO new.txt"));
                Assert.True(File.Exists(Path.Combine(service.Root, "new.txt")));
                // CHMOD 444 sets the ReadOnly attribute and 644 clears it.
                Assert.StartsWith("200 ", ftp.Send("SITE CHMOD 444 new.txt"));
                Assert.True(File.GetAttributes(Path.Combine(service.Root, "new.txt")).HasFlag(FileAttributes.ReadOnly));
                Assert.StartsWith("200 ", ftp.Send("SITE CHMOD 644 new.txt"));
                Assert.False(File.GetAttributes(Path.Combine(service.Root, "new.txt")).HasFlag(FileAttributes.ReadOnly));

                // A path handed on without a trailing slash keeps its whole name.
                Assert.True(service.Server.OnRenameData("alice", service.Root, "/new.txt", "/plain.txt", "127.0.0.1"));
                Assert.True(File.Exists(Path.Combine(service.Root, "plain.txt")));

                // "../" plus the sibling folder's name tries to step out of the root.
                string outside = "../" + Path.GetFileName(service.Outside);
                Assert.StartsWith("550 ", ftp.Send("MKD " + outside + "/x"));
                Assert.StartsWith("550 ", ftp.Send("DELE " + outside));
                Assert.StartsWith("550 ", ftp.Send("RETR " + outside + "/x.txt"));
                // A NOOP answered 200 shows that the session is still open after the refusals.
                Assert.StartsWith("200 ", ftp.Send("NOOP"));
                Assert.StartsWith("350 ", ftp.Send("RNFR plain.txt"));
                Assert.StartsWith("550 ", ftp.Send("RNTO " + outside + "/plain.txt"));
            }
            Assert.True(Directory.Exists(service.Outside));
            // Outside still exists and is empty, so no refused command touched it.
            Assert.Empty(Directory.GetFileSystemEntries(service.Outside));
        }

        [Fact]
        public void BlockList_BlockedAddressIsClosedBeforeTheWelcome()
        {
            // The address is added to the block list only for this test, and the finally removes
            // it for the rest of the fixture.
            service.Server.BlockingIPAddressList.Add("127.0.0.1");
            try
            {
                using (FtpClient ftp = new FtpClient(service.Server.Port))
                {
                    Assert.Null(ftp.Greeting);
                }
            }
            finally
            {
                service.Server.BlockingIPAddressList.Remove("127.0.0.1");
            }
        }
    }
}

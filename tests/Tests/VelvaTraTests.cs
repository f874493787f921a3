/*
 * Exercises the VelvaTra server directly, without the service or the database. Each test builds
 * its own server on a free port with small limits and enables and disables it itself. The
 * remote-control test pairs FTPServerRC_Server with FTPServerRC_Client and turns each client event
 * into a string in a BlockingCollection, so every request is checked against the answer it
 * produced. Session tests use FtpClient and attach AuthenticateUser or CreateDirectory handlers
 * where a login or a file event is needed. The static VelvaTraCore helpers are checked on their
 * own.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VelvaTra;
using Xunit;

namespace Tests
{
    public class VelvaTraTests
    {
        private static VelvaTra.VelvaTra NewServer()
        {
            VelvaTra.VelvaTra server = new VelvaTra.VelvaTra();
            server.Port = FtpClient.FreePort();
            server.WelcomeMessage = "hello there";
            server.TransferBufferSize = 1024;
            server.MaximumConnections = 10;
            // At most 3 bad commands are allowed; the bad-command test depends on this value.
            server.MaximumBadCommand = 3;
            server.CommandIdleTimeOut = 10;
            server.SessionIdleTimeOut = 30;
            return server;
        }

        private static string Next(BlockingCollection<string> events)
        {
            string e;
            Assert.True(events.TryTake(out e, 10000), "no event came back");
            return e;
        }

        [Fact]
        public void RemoteControl_EachRequestRaisesItsClientEvent()
        {
            VelvaTra.VelvaTra server = NewServer();
            bool? allowLogins = null;
            // Records the flag the server passes when the login permission changes.
            server.FTPServerRC_Server.AllowLoginPropertyChanged += (sender, allow) => allowLogins = allow;
            server.FTPServerRC_Server.Port = FtpClient.FreePort();
            server.FTPServerRC_Server.Enable = true;

            BlockingCollection<string> events = new BlockingCollection<string>();
            FTPServerRC_Client client = new FTPServerRC_Client();
            client.Port = server.FTPServerRC_Server.Port;
            client.OnServerStarted += s => events.Add("started");
            client.OnServerStopped += s => events.Add("stopped");
            client.OnServerFailed2Start += s => events.Add("failed");
            client.OnServerIsRunning += s => events.Add("running");
            client.OnServerIsNotRunning += s => events.Add("not running");
            client.OnServerStatistics += (s, p) => events.Add("statistics " + p);
            client.OnServerControllerDisconnected += s => events.Add("disconnected");
            for (int i = 0; i < 50 && !client.Connect(); i++)
            {
                Thread.Sleep(100);
            }
            try
            {
                client.Send(FTPServerRC_RequestTypes.AllowLogins, "1");
                client.Send(FTPServerRC_RequestTypes.StartServer, "");
                Assert.Equal("started", Next(events));
                // AllowLogins sends no answer of its own, so its effect is checked through the
                // handler once the start answer has come.
                Assert.True(allowLogins);
                using (FtpClient ftp = new FtpClient(server.Port))
                {
                    // The greeting is "220 " followed by the WelcomeMessage set in NewServer.
                    Assert.Equal("220 hello there", ftp.Greeting);
                }

                client.Send(FTPServerRC_RequestTypes.IsRunning, "");
                Assert.Equal("running", Next(events));
                client.Send(FTPServerRC_RequestTypes.GetStatistics, "");
                string[] figures = Next(events).Substring("statistics ".Length).Split(',');
                // The payload has ten comma fields. Positions 0, 6, 7, 8 and 9 are checked, with 7
                // equal to the listening port and 8 equal to the 10 set as MaximumConnections.
                Assert.Equal(10, figures.Length);
                Assert.Equal(new[] { "1", "all", server.Port.ToString(), "10", "1" }, new[] { figures[0], figures[6], figures[7], figures[8], figures[9] });

                client.Send(FTPServerRC_RequestTypes.StopServer, "");
                Assert.Equal("stopped", Next(events));
                // Once stopped, the FTP port refuses connections.
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", server.Port));
                client.Send(FTPServerRC_RequestTypes.IsRunning, "");
                Assert.Equal("not running", Next(events));

                // Each toggle flips the state, from stopped to started and back again.
                client.Send(FTPServerRC_RequestTypes.ToggleServerSwitch, "");
                Assert.Equal("started", Next(events));
                client.Send(FTPServerRC_RequestTypes.ToggleServerSwitch, "");
                Assert.Equal("stopped", Next(events));

                // Holding the FTP port on all interfaces makes the next start attempt answer
                // failed.
                TcpListener taken = new TcpListener(IPAddress.Any, server.Port);
                taken.Start();
                try
                {
                    client.Send(FTPServerRC_RequestTypes.StartServer, "");
                    Assert.Equal("failed", Next(events));
                }
                finally
                {
                    taken.Stop();
                }

                // Only this machine's own loopback address reaches the remote control.
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.2", server.FTPServerRC_Server.Port));

                // Once the remote control has gone, the next requests fail and Disconnected comes.
                server.FTPServerRC_Server.Enable = false;
                string last = null;
                // Sends IsRunning up to 100 times, waiting 100 ms for an event each time. Other
                // events taken in between are dropped until "disconnected" arrives.
                for (int i = 0; i < 100 && last != "disconnected"; i++)
                {
                    client.Send(FTPServerRC_RequestTypes.IsRunning, "");
                    events.TryTake(out last, 100);
                }
                Assert.Equal("disconnected", last);
            }
            finally
            {
                // Cleanup runs even when an assertion fails, so no listener is left on the ports.
                client.Disconnect();
                server.FTPServerRC_Server.Enable = false;
            }
        }

        [Fact]
        public void RemoteControl_PortInUse_RaisesServerClosed()
        {
            // A listener on port 0 holds a port, so the remote control cannot bind it.
            TcpListener taken = new TcpListener(IPAddress.Loopback, 0);
            taken.Start();
            FTPServerRC_Server remoteControl = new VelvaTra.VelvaTra().FTPServerRC_Server;
            ManualResetEventSlim closed = new ManualResetEventSlim();
            remoteControl.ServerClosed += s => closed.Set();
            remoteControl.Port = ((IPEndPoint)taken.LocalEndpoint).Port;
            try
            {
                remoteControl.Enable = true;
                Assert.True(closed.Wait(10000), "ServerClosed was not raised");
                // A failed bind is expected to switch Enable back to false.
                Assert.False(remoteControl.Enable);
            }
            finally
            {
                taken.Stop();
            }
        }

        [Fact]
        public void Session_ParentReferenceAboveTheRootIsRefused()
        {
            VelvaTra.VelvaTra server = NewServer();
            List<string> created = new List<string>();
            // Any login is accepted and given the virtual root backed by "/srv".
            server.AuthenticateUser += (s, e) => { e.Session.Roots = new[] { new VelvaTraRootPath("/srv", "Read/Write") }; e.Validated = true; };
            server.CreateDirectory += (s, e) => created.Add(e.Path);
            server.Enabled = true;
            try
            {
                using (FtpClient ftp = new FtpClient(server.Port))
                {
                    ftp.Login("bob", "any");
                    // "../srv2/a" climbs above the user's root and is refused.
                    Assert.StartsWith("550 ", ftp.Send("MKD ../srv2/a"));
                    Assert.StartsWith("257 ", ftp.Send("MKD a/../b"));
                }
            }
            finally
            {
                server.Enabled = false;
            }
            // The handler gets "a/../b" unresolved, with a leading "/" and a trailing "/" added.
            Assert.Equal(new[] { "/a/../b/" }, created);
        }

        [Fact]
        public void Session_BadCommandsPastTheLimitGet421AndClose()
        {
            VelvaTra.VelvaTra server = NewServer();
            server.Enabled = true;
            try
            {
                using (FtpClient ftp = new FtpClient(server.Port))
                {
                    // With MaximumBadCommand at 3, the first three FOO get only the 500 reply.
                    for (int i = 0; i < 3; i++)
                    {
                        Assert.Equal("500 Invalid command FOO", ftp.Send("FOO"));
                    }
                    // The fourth FOO still gets 500, then 421, and then the connection closes, so
                    // ReadLine returns null.
                    Assert.Equal("500 Invalid command FOO", ftp.Send("FOO"));
                    Assert.StartsWith("421 ", ftp.ReadLine());
                    Assert.Null(ftp.ReadLine());
                }
            }
            finally
            {
                server.Enabled = false;
            }
        }

        [Fact]
        public void Session_IdleSessionIsToldAndClosed_CommandsBeforeLoginGet530()
        {
            VelvaTra.VelvaTra server = NewServer();
            // The session timeout is lowered to 1 so that the session expires during the test.
            server.SessionIdleTimeOut = 1;
            server.Enabled = true;
            try
            {
                using (FtpClient ftp = new FtpClient(server.Port))
                {
                    // Before login both commands get 530; LIST is refused before any data
                    // connection is opened.
                    Assert.StartsWith("530 ", ftp.Send("PWD"));
                    Assert.StartsWith("530 ", ftp.Send("LIST"));
                    // The idle sign-off line is sent with code 500, and the connection closes
                    // after it.
                    Assert.Equal("500 Session timeout, OK FTP server signing off.", ftp.ReadLine());
                    Assert.Null(ftp.ReadLine());
                }
            }
            finally
            {
                server.Enabled = false;
            }
        }

        [Fact]
        public void BlockList_WrittenWithTheShippedSchemaReadsBack()
        {
            // The schema is expected next to the test binaries.
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BlockList.xsd");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            List<string> addresses = new List<string> { "10.0.0.7", "192.0.2.1" };

            VelvaTraCore.WriteBlockList(schema, file, addresses);
            // Addresses read back in the order they were written. A missing file yields an empty
            // list rather than an exception.
            Assert.Equal(addresses, VelvaTraCore.ReadBlockList(file));
            Assert.Empty(VelvaTraCore.ReadBlockList(file + ".missing"));

            // Writing an empty list leaves a file that reads back as empty.
            VelvaTraCore.WriteBlockList(schema, file, new List<string>());
            Assert.Empty(VelvaTraCore.ReadBlockList(file));
        }

        [Fact]
        public void CoreHelpers_EndpointArgumentsAndMonthNames()
        {
            // The port part after the colon is dropped.
            Assert.Equal("127.0.0.1", VelvaTraCore.ParseIpAddressFromEndPoint("127.0.0.1:2121"));
            // Surrounding spaces and the command word are removed. Input shorter than the command
            // word comes back unchanged.
            Assert.Equal("bob", VelvaTraCore.GetArgsText(" USER bob ", "USER"));
            Assert.Equal("US", VelvaTraCore.GetArgsText("US", "USER"));
            // Months 1 to 12 map to three-letter names, and 13 gives an empty string.
            Assert.Equal("Jan", VelvaTraCore.MonthToString(1));
            Assert.Equal("Dec", VelvaTraCore.MonthToString(12));
            Assert.Equal(string.Empty, VelvaTraCore.MonthToString(13));
        }
    }
}

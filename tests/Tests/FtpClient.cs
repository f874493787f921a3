/*
 * Gives the tests a line-by-line FTP client over loopback. The constructor connects and reads the
 * greeting. Every later command goes through Send, which writes one line and reads exactly one
 * reply line. Transfer opens the data channel before it sends the command: in passive mode it
 * parses the PASV reply and connects, and in active mode it listens and announces that port with
 * PORT. It then collects whatever the server sends until the server closes the data connection.
 * Any extra lines of a multi-line reply stay in the reader, and callers read them with ReadLine.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Tests
{
    /// <summary>
    /// A plain FTP client over loopback for the tests: one control connection, data over PASV or
    /// PORT.
    /// </summary>
    public sealed class FtpClient : IDisposable
    {
        private readonly TcpClient control;
        private readonly StreamReader reader;

        public string Greeting { get; private set; }

        public FtpClient(int port)
        {
            control = new TcpClient("127.0.0.1", port);
            // With a 10 second receive timeout, a reply that never arrives makes the read throw
            // instead of hanging the test.
            control.ReceiveTimeout = 10000;
            reader = new StreamReader(control.GetStream(), Encoding.UTF8);
            // Greeting is null when the server closes the connection without sending a line.
            Greeting = ReadLine();
        }

        /// <summary>
        /// Binding to port 0 makes the system pick an unused loopback port. The port is released
        /// before it is returned, so the caller binds it afresh.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public string ReadLine()
        {
            return reader.ReadLine();
        }

        public string Send(string command)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(command + "\r\n");
            control.GetStream().Write(bytes, 0, bytes.Length);
            // Reads only one line, so a multi-line reply leaves its other lines for the next
            // ReadLine.
            return ReadLine();
        }

        public void Login(string user, string password)
        {
            Send("USER " + user);
            string reply = Send("PASS " + password);
            // The USER reply is not checked. Only a 230 after PASS counts, and any other reply
            // becomes the exception message.
            if (!reply.StartsWith("230"))
            {
                throw new InvalidOperationException(reply);
            }
        }

        /// <summary>
        /// Runs a command over a data connection (PASV, or PORT when passive is false), sending
        /// upload when it is given; returns what came over the data connection and the final reply.
        /// </summary>
        public byte[] Transfer(string command, bool passive, byte[] upload, out string reply)
        {
            TcpListener listener = null;
            TcpClient data = null;
            if (passive)
            {
                string pasv = Send("PASV");
                // Takes the comma fields inside the parentheses after trailing ')' and '.' are
                // trimmed. Fields 4 and 5 give the port: "(127,0,0,1,8,75)" gives 8*256+75 = 2123.
                // The host fields are ignored and loopback is used.
                string[] f = pasv.Substring(pasv.IndexOf('(') + 1).TrimEnd('.', ')').Split(',');
                data = new TcpClient("127.0.0.1", int.Parse(f[4]) * 256 + int.Parse(f[5]));
            }
            else
            {
                listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // Splits the port the same way, so 2123 is sent as 8,75. The reply to PORT is read
                // but not checked.
                Send(string.Format("PORT 127,0,0,1,{0},{1}", port / 256, port % 256));
            }

            string first = Send(command);
            // Only a 1xx preliminary reply means data follows. Any other reply is handed back as
            // the final reply, with null data.
            if (!first.StartsWith("1"))
            {
                reply = first;
                return null;
            }
            if (data == null)
            {
                // In active mode the accept runs only after the 1xx reply, when the server is
                // connecting back.
                data = listener.AcceptTcpClient();
                listener.Stop();
            }

            MemoryStream received = new MemoryStream();
            using (data)
            {
                NetworkStream stream = data.GetStream();
                if (upload != null)
                {
                    stream.Write(upload, 0, upload.Length);
                    // Shutting down the send side tells the server the upload has ended. CopyTo
                    // then waits for the server to close its side.
                    data.Client.Shutdown(SocketShutdown.Send);
                }
                stream.CopyTo(received);
            }
            // The final reply, 226 on success, is read once the data connection has closed.
            reply = ReadLine();
            return received.ToArray();
        }

        public void Dispose()
        {
            control.Close();
        }
    }
}

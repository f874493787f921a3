/*
 * Runs an FTP listener and hands each client to a Session. Setting Enabled true binds a
 * TcpListener and starts a background accept thread. Once MaximumConnections is reached, an
 * accepted socket gets a 421 reply and is closed; otherwise it becomes a Session, tracked in a
 * locked list and run on its own background thread. The public On... methods each build an event
 * argument, let the subscribed handlers fill it in and return its result. Setting Enabled false
 * stops the listener and marks every tracked session not alive; connection and transfer counters
 * are kept with Interlocked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Core;

namespace VelvaTra
{
    /// <summary>
    /// The FTP server component. Enabled binds IpAddress ("all" is every address) and Port and
    /// gives each accepted client a Session on its own thread; the sessions ask the handlers of
    /// the events below, through the On... methods, for everything that touches users or disk.
    /// </summary>
    public class VelvaTra : Component
    {
        #region Events
        public event SocketExceptionCaught SocketExceptionCaught;
        public event ValidateIpAddress ValidateIpAddress;
        public event AuthenticateUser AuthenticateUser;
        public event AccessData GetDataInformation;
        public event AccessData DirectoryExists;
        public event AccessData FileExists;
        public event AccessData CreateDirectory;
        public event AccessData DeleteDirectory;
        public event AccessData StoreFile;
        public event AccessData GetFile;
        public event AccessData DeleteFile;
        public event AccessData RenameData;
        public event ChangePermission ChangePermission;
        #endregion

        /// <summary>
        /// Written straight to the refused socket, ended with VelvaTraCore.NewLine, before the
        /// socket is closed.
        /// </summary>
        private const string _421_maximumConnections = "421 Too many connections, try again later.";

        /// <summary>
        /// Volatile because Enabled writes it on the caller's thread while the accept loop reads it
        /// on its own thread.
        /// </summary>
        private volatile bool listening;
        private TcpListener listener;
        /// <summary>
        /// Also the lock object for itself; every add, remove, count and walk of the list locks it.
        /// </summary>
        private readonly List<Session> sessions = new List<Session>();
        private readonly FTPServerRC_Server ftpServerRC_Server;

        /// <summary>
        /// Raised with Interlocked.Increment from whichever thread calls in; the getters read these
        /// counters without a lock.
        /// </summary>
        private int totalConnections;
        private int fileDownloads;
        private int fileUploads;
        private int failedDownloads;
        private int failedUploads;

        #region Properties
        public FTPServerRC_Server FTPServerRC_Server { get { return ftpServerRC_Server; } }

        public int ActiveThreadCount { get; set; }
        public bool AllowAnonymous { get; set; }
        public List<string> BlockingIPAddressList { get; set; }
        public int CommandIdleTimeOut { get; set; }
        public string GoodByeMessage { get; set; }
        public string IpAddress { get; set; }
        public bool LogActivities { get; set; }
        public Dictionary<string, int> LoginFailedList { get; set; }
        public int MaximumBadCommand { get; set; }
        /// <summary>
        /// 0 means no limit.
        /// </summary>
        public int MaximumConnections { get; set; }
        public int Port { get; set; }
        public int SessionIdleTimeOut { get; set; }
        /// <summary>
        /// Passed to each new Session when its socket is accepted.
        /// </summary>
        public int TransferBufferSize { get; set; }
        public string WelcomeMessage { get; set; }

        public int TotalConnections { get { return totalConnections; } }
        /// <summary>
        /// Locks the list so the count agrees with adds and removes made on other threads.
        /// </summary>
        public int CurrentConnections { get { lock (sessions) { return sessions.Count; } } }
        public int FileDownloads { get { return fileDownloads; } }
        public int FileUploads { get { return fileUploads; } }
        public int FailedDownloads { get { return failedDownloads; } }
        public int FailedUploads { get { return failedUploads; } }

        /// <summary>
        /// True binds and listens; it reads true only while listening, so a bind that fails
        /// leaves it false. False stops listening and ends every session.
        /// </summary>
        public bool Enabled
        {
            get { return listening; }
            set
            {
                // Setting the value it already has does nothing, so a changed IpAddress or Port
                // takes effect only after setting false and then true.
                if (value && !listening)
                {
                    StartListening();
                }
                else if (!value && listening)
                {
                    StopListening();
                }
            }
        }
        #endregion

        public VelvaTra()
        {
            BlockingIPAddressList = new List<string>();
            LoginFailedList = new Dictionary<string, int>();
            IpAddress = "all";
            ftpServerRC_Server = new FTPServerRC_Server();
            ftpServerRC_Server.VelvaTra = this;
        }

        #region Listening
        private void StartListening()
        {
            try
            {
                // Any text other than "all" must be an IP literal; a host name makes Parse throw,
                // which lands in the catch like a failed bind.
                IPAddress address = IpAddress == "all" ? System.Net.IPAddress.Any : System.Net.IPAddress.Parse(IpAddress);
                listener = new TcpListener(address, Port);
                listener.Start();
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("VelvaTra::StartListening()\r\n{0}", ex.Message));
                // Listening stays false, so Enabled reads false and setting it true again retries
                // the bind.
                listener = null;
                OnSocketExceptionCaught();
                return;
            }

            // Set before the thread starts, so the loop's first check already sees true.
            listening = true;
            Thread listenThread = new Thread(Listen);
            listenThread.Name = "VelvaTra";
            listenThread.IsBackground = true;
            listenThread.Start();
        }

        private void StopListening()
        {
            // Cleared before Stop, so the exception that Stop causes in a blocked AcceptSocket
            // finds it false and is not logged as a failure.
            listening = false;
            listener.Stop();

            lock (sessions)
            {
                foreach (Session session in sessions)
                {
                    // Only flags each session; no thread is joined, and sessions leave the list
                    // only through RemoveSession.
                    session.Alive = false;
                }
            }
        }

        private void Listen()
        {
            // The loop keeps using the listener it started with, even if a later restart replaces
            // the field.
            TcpListener current = listener;
            try
            {
                while (listening)
                {
                    Socket socket = current.AcceptSocket();

                    // With MaximumConnections 10 and 10 sessions in the list, the eleventh client
                    // gets the 421 reply; a refused client does not count toward TotalConnections.
                    if (MaximumConnections > 0 && CurrentConnections >= MaximumConnections)
                    {
                        socket.Send(System.Text.Encoding.UTF8.GetBytes(_421_maximumConnections + VelvaTraCore.NewLine));
                        socket.Close();
                        continue;
                    }

                    Session session = new Session(socket, this, TransferBufferSize);
                    lock (sessions)
                    {
                        // Added before its thread starts, so CurrentConnections and StopListening
                        // already see it.
                        sessions.Add(session);
                    }
                    Interlocked.Increment(ref totalConnections);
                    ActiveThreadCount++;

                    Thread thread = new Thread(session.Run);
                    thread.Name = "Session" + session.SessionID;
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                // Stopping closes the listener under AcceptSocket; anything else is a failure.
                if (listening)
                {
                    // A failure while still listening clears the flag and stops the listener so
                    // that Enabled reads false, then logs the error and raises
                    // SocketExceptionCaught.
                    listening = false;
                    current.Stop();
                    FenvavelErrorLogger.Instance.LogError(string.Format("VelvaTra::Listen()\r\n{0}", ex.Message));
                    OnSocketExceptionCaught();
                }
            }
        }

        /// <summary>
        /// A session stays in the list, and so counts toward CurrentConnections and
        /// MaximumConnections, until this removes it.
        /// </summary>
        public void RemoveSession(Session session)
        {
            lock (sessions)
            {
                sessions.Remove(session);
            }
        }
        #endregion

        #region Event triggers
        private void OnSocketExceptionCaught()
        {
            if (SocketExceptionCaught != null)
            {
                SocketExceptionCaught(this);
            }
        }

        public bool OnValidateIpAddress(EndPoint endPoint)
        {
            ValidateIpAddressEventArg e = new ValidateIpAddressEventArg(string.Empty, endPoint);
            if (ValidateIpAddress != null)
            {
                ValidateIpAddress(this, e);
            }
            // Every subscribed handler gets the same argument in subscription order, so the method
            // returns the Validated value left by the last handler that set it. With no handler
            // subscribed, it returns the argument's own initial value.
            return e.Validated;
        }

        public bool OnAuthenticateUser(Session session, string userID, string userPW, AuthenticationType authenticationType, string ipAddress)
        {
            AuthenticateUserEventArg e = new AuthenticateUserEventArg(userID, userPW, session, authenticationType, ipAddress);
            if (AuthenticateUser != null)
            {
                AuthenticateUser(this, e);
            }
            // Handlers see the session as well as the credentials, the authentication type and the
            // address.
            return e.Validated;
        }

        /// <summary>
        /// Shared by the data events: newPath is null except for renames, and the existence checks
        /// pass an empty user ID.
        /// </summary>
        private DataAccessEventArg OnAccessData(AccessData handler, string userID, string root, string path, string newPath, string ipAddress)
        {
            DataAccessEventArg e = new DataAccessEventArg(userID, root, path, newPath, ipAddress);
            if (handler != null)
            {
                handler(this, e);
            }
            return e;
        }

        public DataAccessEventArg OnGetDataInformation(string userID, string root, string path, string ipAddress)
        {
            return OnAccessData(GetDataInformation, userID, root, path, null, ipAddress);
        }

        public bool OnDirectoryExists(string root, string path, string ipAddress)
        {
            return OnAccessData(DirectoryExists, string.Empty, root, path, null, ipAddress).Validated;
        }

        public bool OnFileExists(string root, string path, string ipAddress)
        {
            return OnAccessData(FileExists, string.Empty, root, path, null, ipAddress).Validated;
        }

        public bool OnCreateDirectory(string userID, string root, string path, string ipAddress)
        {
            return OnAccessData(CreateDirectory, userID, root, path, null, ipAddress).Validated;
        }

        public bool OnDeleteDirectory(string userID, string root, string path, string ipAddress)
        {
            return OnAccessData(DeleteDirectory, userID, root, path, null, ipAddress).Validated;
        }

        public bool OnDeleteFile(string userID, string root, string path, string ipAddress)
        {
            return OnAccessData(DeleteFile, userID, root, path, null, ipAddress).Validated;
        }

        public bool OnRenameData(string userID, string root, string path, string newPath, string ipAddress)
        {
            return OnAccessData(RenameData, userID, root, path, newPath, ipAddress).Validated;
        }

        public Stream OnGetFile(string userID, string root, string path, string ipAddress)
        {
            // Downloads and uploads differ only in the handler and in the pair of counters passed
            // by reference to OnTransfer.
            return OnTransfer(GetFile, userID, root, path, ipAddress, ref fileDownloads, ref failedDownloads);
        }

        public Stream OnStoreFile(string userID, string root, string path, string ipAddress)
        {
            return OnTransfer(StoreFile, userID, root, path, ipAddress, ref fileUploads, ref failedUploads);
        }

        /// <summary>
        /// Counts a transfer, or a failed one when no stream comes back.
        /// </summary>
        private Stream OnTransfer(AccessData handler, string userID, string root, string path, string ipAddress, ref int transfers, ref int failedTransfers)
        {
            DataAccessEventArg e = OnAccessData(handler, userID, root, path, null, ipAddress);
            // A stream from a handler that left Validated false is dropped, so that case counts as
            // a failed transfer.
            Stream stream = e.Validated ? e.Stream : null;
            if (stream != null)
            {
                Interlocked.Increment(ref transfers);
            }
            else
            {
                Interlocked.Increment(ref failedTransfers);
            }
            return stream;
        }

        public ChangePermissionEventArg OnChangePermission(string userID, string root, string path, string ipAddress)
        {
            ChangePermissionEventArg e = new ChangePermissionEventArg(userID, root, path, ipAddress);
            if (ChangePermission != null)
            {
                ChangePermission(this, e);
            }
            // Returned whole so the caller can read every field the handler set.
            return e;
        }
        #endregion
    }
}

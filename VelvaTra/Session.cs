using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using Core;

namespace VelvaTra
{
    public class Session
    {
        private const string forwardSlash = "/";
        private const string backSlash = "\\";
        private const string doubleForwardSlash = "//";
        private const string doubleBackSlash = "\\\\";
        private const string doubleDots = "..";

        private const string _500_invalidCommand = "500 Invalid command {0}";
        private const string _500_unknownError = "500 Unkown temp error.";
        private const string _530_notAuthenticated = "530 Please authenticate first!";
        private const string _550_directoryAccessDenied = "550 Access denied or directory does not exist!";
        private const string _550_directoryNotFound = "550 System can't find directory '{0}'.";
        private const string _550_invalidArguments = "550 Invalid arguments.";
        private const string _550_accessDenied = "550 Access denied or file/directory does not exist!";
        private const string _550_notFound = "550 File or directory does not exist.";
        private const string _550_fileAccessDenied = "550 Access denied or file does not exist!";
        private const string _550_directoryCreationFailed = "550 Directory creation failed.";
        private const string _550_directoryDeletionFailed = "550 Directory deletion failed.";
        private const string _550_renameFailed = "550 Error renameing directory or file.";

        private const string dateFormatStr = "dd HH:mm";

        private volatile bool alive;
        private bool authenticated;
        private bool isPassiveMode;
        private int badCommands;
        private int offset;
        private byte[] transferBuffer;
        private VelvaTraRootPath[] roots;
        private string userID;
        private string currentDirectory = forwardSlash;
        private string renameFrom;
        private string sessionID;
        private TcpListener passiveListener;
        private Socket socket;
        private VelvaTra server;
        private DateTime loginTime;
        private DateTime lastActivityTime;
        private EndPoint endPoint;
        private StringBuilder strBuilder;

        public DateTime LoginTime
        {
            get
            {
                return this.loginTime;
            }
        }

        public string UserID
        {
            get
            {
                return this.userID;
            }
        }

        public VelvaTraRootPath[] Roots
        {
            get
            {
                return this.roots;
            }
            set
            {
                this.roots = value;
            }
        }

        public bool Alive
        {
            get
            {
                return this.alive;
            }

            set
            {
                this.alive = value;
            }
        }

        /// <summary>
		/// Get session ID.
		/// </summary>
		public string SessionID
        {
            get
            {
                return this.sessionID;
            }
        }

        /// <summary>
        /// Get the socket object used by this session.
        /// </summary>
        public Socket Socket
        {
            get
            {
                return this.socket;
            }
        }

        /// <summary>
		/// Get local end point.
		/// </summary>
		public EndPoint LocalEndPoint
        {
            get
            {
                return this.socket.LocalEndPoint;
            }
        }

        /// <summary>
        /// Get remote end point.
        /// </summary>
        public EndPoint RemoteEndPoint
        {
            get
            {
                return this.socket.RemoteEndPoint;
            }
        }

        /// <summary>
        /// Session constructor.
        /// </summary>
        /// <param name="socket">Underlying socket.</param>
        /// <param name="server">Parent server.</param>
        /// <param name="bufferSize">Buffer size to use for file uploading/downloading.</param>
        public Session(Socket socket, VelvaTra server, int bufferSize)
        {
            this.transferBuffer = new byte[bufferSize];
            this.socket = socket;
            this.server = server;
            this.sessionID = socket.GetHashCode().ToString();
            this.badCommands = 0;
            this.isPassiveMode = this.authenticated = false;
            this.alive = true;
            this.userID = string.Empty;
            this.strBuilder = new StringBuilder();
        }

        /// <summary>
        /// Read command from input stream and process them.
        /// This method will be called by parent server in seperate thread.
        /// </summary>
        public void Run()
        {
            try
            {
                // If IP address of remote client is not valid, end staright away.
                if (false == server.OnValidateIpAddress(this.RemoteEndPoint))
                    return;

                String lineReceived = string.Empty;

                // Send welcome message
                SendData ( string.Format("220 {0}", this.server.WelcomeMessage ));

                // Remember when we have received first data from client.
                // Data from client include command and etc.
                this.lastActivityTime = DateTime.Now;
                this.loginTime = DateTime.Now;

                // Repeat while alive.
                while (this.alive)
                {
                    // Proceed only if some data has been received. 
                    if ( this.socket.Available > 0 )
                    {
                        lineReceived = string.Empty;

                        try
                        {
                            // Read one line or command.
                            lineReceived = this.ReadLine();

                            if (SwitchCommand(lineReceived))
                                break;
                        }
						catch (ReadException ex)
						{
                            FenvavelErrorLogger.Instance.LogError(string.Format("Session:Run()\r\n{0}", ex.Message));
							if (this.server.MaximumBadCommand > 0 )
							{
								// At the maximum bad commands, tell the client that the server
								// will be closed and end the session.
								if ( this.badCommands >= (this.server.MaximumBadCommand - 1))
								{
									SendData( global::VelvaTra.Properties.Resources._421);
									break;
                                }
								
								// Raise bad commands counter.
								this.badCommands++;
							}

                            string errString = string.Empty;
							switch (ex.ReplyCode)
							{
								case ReplyCode.LengthExceeded:
                                    errString = "500 Line too long.";
                                    break;

								case ReplyCode.TimeOut:
									errString = "500 Command timeout.";
                                    break;

								case ReplyCode.Ok:
									break;
									
								case ReplyCode.UnKnownError:
                                default:
									errString = "500 UnKnown Error.";
									break;
							}
						    SendData(errString);
						}
                        catch (Exception ex)
                        {
                            FenvavelErrorLogger.Instance.LogError(string.Format("Session:Run()\r\n{0}", ex.Message));

                            // If client has closed connection, then break this loop.
                            if (!this.socket.Connected)
                                break;

                            SendData(_500_unknownError);
                        }

                        // Record the time when we received data so that we can determine
                        // when the remote client was disconnected or lost.
                        this.lastActivityTime = DateTime.Now;
                    }
                    else
                    {
						// Idle longer than the session timeout? If so, then nicely say
						// good bye and drop the connection.
						if ( System.DateTime.Now > this.lastActivityTime.AddMilliseconds(this.server.SessionIdleTimeOut*1000))
						{
							// Say good bye to client.
							this.SendData("500 Session timeout, OK FTP server signing off.");

							// Break this loop causing the session to terminate.
							break;
						}

                        // Release CPU resource because we are just waiting for input here.
                        // Otherwise this thread will lock up the CPU.
                        System.Threading.Thread.Sleep(1);
                    }
                }
            }
			catch (ThreadInterruptedException ex)
			{
                FenvavelErrorLogger.Instance.LogError(string.Format("Session:Run()\r\n{0}", ex.Message));
			}
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("Session:Run()\r\n{0}", ex.Message));
            }
            finally
            {
                this.socket.Close();

                this.server.RemoveSession(this);

                // Recount total active thread
                this.server.ActiveThreadCount--;
            }
        }

        /// <summary>
        /// Send data through socket.
        /// </summary>
        /// <param name="data">Buffer to send.</param>
        private void SendData(string data)
        {
            try
            {
                data = data+VelvaTraCore.NewLine;
                Byte[] buffer = Encoding.UTF8.GetBytes(data);
                socket.Send(buffer, buffer.Length, SocketFlags.None);
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("SendData()\r\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Read one line of data/command.
        /// </summary>
        /// <returns>Command text.</returns>
        private string ReadLine()
        {
            return VelvaTraCore.ReadLine(this.socket, 500, this.server.CommandIdleTimeOut);
        }

        /// <summary>
        /// Switch and do the right task based on command.
        /// </summary>
        /// <param name="commandString">Command string.</param>
        private bool SwitchCommand(string commandString)
        {
            string tmpString = commandString.TrimStart();
            string[] cmds = tmpString.Split(' ');
            string cmdReceived = cmds[0].ToUpper().Trim();
            string argsText = VelvaTraCore.GetArgsText(commandString, cmdReceived);
            switch (cmdReceived)
            {
                case "USER":
                    USER(argsText);
                    break;
                case "PASS":
                    PASS(argsText);
                    break;
                case "CWD":
                    CWD(argsText);
                    break;
                case "CDUP":
                    CDUP(argsText);
                    break;
                case "QUIT":
                    QUIT();
                    return true;
                case "PORT":
                    PORT(argsText);
                    break;
                case "PASV":
                    PASV(argsText);
                    break;
                case "TYPE":
                    TYPE(argsText);
                    break;
                case "RETR":
                    RETR(argsText);
                    break;
                case "STOR":
                    STOR(argsText);
                    break;
                case "APPE":
                    APPE(argsText);
                    break;
                case "REST":
                    REST(argsText);
                    break;
                case "RNFR":
                    RNFR(argsText);
                    break;
                case "RNTO":
                    RNTO(argsText);
                    break;
                case "DELE":
                    DELE(argsText);
                    break;
                case "RMD":
                    RMD(argsText);
                    break;
                case "MKD":
                    MKD(argsText);
                    break;
                case "PWD":
                    PWD();
                    break;
                case "LIST":
                    this.LIST(argsText);
                    break;
                case "NLST":
                    this.NLST(argsText);
                    break;
                case "SYST":
                    SYST();
                    break;
                case "SITE":
                    SITE(argsText);
                    break;
                case "NOOP":
                    NOOP();
                    break;
                case "TTCN":
                    SendData(string.Format("500 Total Connections : {0}", this.server.TotalConnections));
                    break;
                case "CTCN":
                    SendData(string.Format("500 Current Connections : {0}",this.server.CurrentConnections));
                    break;
                case "REIN":
                case "STOU":
                case "ABOR":
                case "STAT":
                case "HELP":
                case "":
                    break;
                default:
                    // Respond with bad command message.
                    SendData(string.Format(_500_invalidCommand, cmdReceived));

                    // Raise bad commands counter & check if it has reached the max amount.
                    // If the amount of bad commands has reached the maximum, then break
                    // this loop causing the session to terminate.
                    if (this.server.MaximumBadCommand > 0 &&
                        this.badCommands > (this.server.MaximumBadCommand-1))
                    {
                        // Tell the client that the server will be closed.
                        SendData(global::VelvaTra.Properties.Resources._421);
                        return true;
                    }
                    this.badCommands++;
                    break;
            }

            return false;
        }

        private string NormalizePath(string path,out bool validAccess)
        {
            // Convert "\\" to "/" because Window's path use "\\" where as our FTP path use "/"
            string newPath = path;
            while (newPath.Contains(backSlash))
                newPath = newPath.Replace(backSlash,forwardSlash);

            // Convert "//" to "/"
            while (newPath.Contains(doubleForwardSlash))
                newPath = newPath.Replace(doubleForwardSlash,forwardSlash);

            validAccess = true;
            try
            {
                // Append root.
                if (!newPath.EndsWith(forwardSlash))
                    newPath += forwardSlash;

                // If the requesting path does not start with '/', then
                // they are relative path.
                if (!path.StartsWith(forwardSlash))
                    newPath = string.Format("{0}{1}", this.currentDirectory, newPath);

                string[] temp = newPath.Split('/');
                int countDoubleDots = 0;
                int countNoDoubleDots = 0;
                for (int i = 0; i < temp.Length; ++i)
                {
                    if (temp[i] == doubleDots)
                        countDoubleDots++;
                    else if(temp[i].Length > 0)
                        countNoDoubleDots++;

                    // A ".." that climbs above the root is refused wherever it stands.
                    if (countDoubleDots > countNoDoubleDots)
                        validAccess = false;
                }

                /// Invalid path request?
                if (countDoubleDots > 0)
                    validAccess = validAccess && countDoubleDots <= (countNoDoubleDots-1);
            }
			catch (Exception ex)
			{
                FenvavelErrorLogger.Instance.LogError(string.Format("NormailizePath()\r\n{0}", ex.Message));
			}

            return newPath;
        }

        /// <summary>
        /// Return the active socket for data transfer.
        /// </summary>
        /// <returns>Active client connection socket.</returns>
        private Socket GetDataConnection()
        {
            /// Which mode to use, active or passive?
            Socket returnSocket = null;
            try
            {
                if (this.isPassiveMode)
                {
                    // Let's wait for 30 seconds for pending connection.
                    DateTime timeout = DateTime.Now;
                    while (!this.passiveListener.Pending())
                    {
                        // 30 seconds passed?
                        if (DateTime.Now > timeout.AddMilliseconds(30000))
                        {
                            SendData("425 Can't open data connection.");
                            return null;
                        }

                        System.Threading.Thread.Sleep(1);

                    } // while

                    // Accept client connection.
                    returnSocket = this.passiveListener.AcceptSocket();

                    // Notify client that we are waiting for transfer.
                    SendData(
                        "125 Data connection open, Transfer starting.");
                }
                else
                {
                    // Notify client that we are waiting for transfer.
                    SendData("150 Opening data connection.");

                    // Use active mode (client connection).
                    returnSocket =
                        new Socket(
                        AddressFamily.InterNetwork,
                        SocketType.Stream,
                        ProtocolType.Tcp);

                    // Client listening on specific IP address and port.
                    returnSocket.Connect(this.endPoint);

                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("GetDataConnection()\r\n{0}", ex.Message));
                SendData("425 Can't open data connection.");

                if (returnSocket != null)
                    returnSocket.Close();

                return null;
            }
			finally
			{
				if (this.isPassiveMode)
				{
					this.passiveListener.Stop();
					this.passiveListener = null;
				}
			}

            return returnSocket;
        }

        ///////////////////////////////////////////////////////////////////////////
        // Specific FTP Command handlers.


        /// <summary>
        /// The argument field is a Telnet string identifying the user.
        /// The user identification is that which is required by the
        /// server for access to its file system.  This command will
        /// normally be the first command transmitted by the user after
        /// the control connections are made (some servers may require
        /// this).  Additionally, after a user name is established, it
        /// may be reinitialized either by this command or by the REIN
        /// command.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void USER(string argsText)
		{
            try
            {
                // Reinitialize user information.
                if (this.authenticated)
                {
                    SendData("500 You are already authenticated");
                    return;
                }

                if (this.userID.Length > 0)
                {
                    SendData("500 username is already specified, please specify password.");
                    return;
                }


                // Refer to the command syntax above (specification).
                string[] user = argsText.Split(' ');
                if (argsText.Length > 0 && user.Length == 1)
                {
                    this.userID = user[0];

                    // Response with "need password" response.
                    SendData(
                        string.Format("331 Password required or user:'{0}'", this.userID ));
                }
                else
                {
                    // Response with invalid arguments message.
                    SendData("500 Syntax error. Syntax:{USER username}.");
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("USER()\r\n{0}", ex.Message));
            }
        }



        /// <summary>
        /// The argument field is a Telnet string specifying the
        /// user's password.  This command must be immediately preceded
        /// by the user name command, and, for some sites, completes
        /// the user's identification for access control.  Since
        /// password information is quite sensitive, it is desirable
        /// in general to "mask" it or suppress typeout.  It appears
        /// that the server has no foolproof way to achieve this.
        /// It is therefore the responsibility of the user-FTP process
        /// to hide the sensitive password information.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void PASS(string argsText)
		{
            try
            {
                // Check if user is still not authenticated.
                if (this.authenticated)
                {
                    SendData("-ERR You are already authenticated.");
                    return;
                }

                // User name specified?
                if (this.userID.Length == 0)
                {
                    SendData("503 please specify username first.");
                    return;
                }

                // Split args text.
                string[] data = argsText.Split(' ');

                // Check if users sent only 1 parameter (password)
                if (data.Length == 1)
                {
                    string password = data[0];

                    // Raise authentication event.
                    if (server.OnAuthenticateUser(
                        this,
                        this.userID,
                        password,
                        AuthenticationType.Plain,
                        (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()))
                    {
                        // Accept authentication.
                        this.authenticated = true;

                        // Response to client.
                        SendData("230 Password ok.");
                    }
                    else
                    {
                        // Response to client.
                        SendData("530 UserName or Password is incorrect.");

                        // Reject authentication.
                        this.userID = string.Empty;
                    }
                }
                else
                {
                    SendData("-ERR Syntax error. Syntax:{PASS userName}.");
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("PASS()\r\n{0}", ex.Message));
            }
		}


        /// <summary>
        /// This command allows the user to work with a different
        /// directory or dataset for file storage or retrieval without
        /// altering his login or accounting information.  Transfer
        /// parameters are similarly unchanged.  The argument is a
        /// pathname specifying a directory or other system dependent
        /// file group designator.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void CWD(string argsText)
		{
            try
            {
                bool validAccess = false;
                if (this.authenticated)
                {
                    string path = NormalizePath(argsText, out validAccess);
                    if ( validAccess )
                    {
                        if (server.OnDirectoryExists(this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()))
                        {
                            this.currentDirectory = path;
                            SendData("250 CDW command successful.");
                        }
                        else
                        {
                            SendData(string.Format(_550_directoryNotFound, path));
                        }
                    }
                    else
                    {
                        SendData(_550_directoryAccessDenied);
                    }
                }
                else
                {
                    SendData(_530_notAuthenticated);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("CWD()\r\n{0}", ex.Message));
            }
		}



        /// <summary>
        /// This command is a special case of CWD, and is included to
        /// simplify the implementation of programs for transferring
        /// directory trees between operating systems having different
        /// syntaxes for naming the parent directory.  The reply codes
        /// shall be identical to the reply codes of CWD.  See
        /// Appendix II for further details.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void CDUP(string argsText)
        {
            try
            {
                if (this.authenticated)
                {
                    string[] dirs = currentDirectory.Split('/');
                    if (dirs.Length > 1)
                    {
                        this.currentDirectory = string.Empty;
                        for (int i = 0; i < dirs.Length - 2; ++i)
                            this.currentDirectory += (dirs[i] + forwardSlash);

                        if (this.currentDirectory.Length == 0)
                            this.currentDirectory = forwardSlash;
                    }
                    SendData("250 CDUP command successful.");
                }
                else
                {
                    SendData(_530_notAuthenticated);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("CDUP()\r\n{0}", ex.Message));
            }
        }



        private void REST(string argsText)
		{
			try
			{
				if (!Int32.TryParse(argsText, out this.offset))
				{
					this.offset = 0;
				}

				SendData(string.Format("350 Restarting byte offset {0}. Send STOR or RETR to initiate transfer.", this.offset));
			}
			catch (Exception ex)
			{
                FenvavelErrorLogger.Instance.LogError(string.Format("REST()\r\n{0}", ex.Message));
			}
		}



        /// <summary>
        /// The argument is a HOST-PORT specification for the data port
        /// to be used in data connection.  There are defaults for both
        /// the user and server data ports, and under normal
        /// circumstances this command and its reply are not needed.  If
        /// this command is used, the argument is the concatenation of a
        /// 32-bit internet host address and a 16-bit TCP port address.
        /// This address information is broken into 8-bit fields and the
        /// value of each field is transmitted as a decimal number (in
        /// character string representation).  The fields are separated
        /// by commas.  A port command would be:
        ///
        ///    PORT h1,h2,h3,h4,p1,p2
        ///
        /// where h1 is the high order 8 bits of the internet host
        /// address.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void PORT(string argsText)
        {
            try
            {
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                // Get four octets and two port numbers.
                string[] data = argsText.Split(',');

                // Check number of passed arguments.
                if (int.Parse(global::VelvaTra.Properties.Resources.PORT_ArgumentLength) != data.Length)
                {
                    SendData(_550_invalidArguments);
                    return;
                }

                // Get IP address.
                string ipAddress = string.Format("{0}.{1}.{2}.{3}", data[0], data[1], data[2], data[3]);

                // Get port number.
                int portNumber = (Convert.ToInt32(data[4]) << 8) + Convert.ToInt32(data[5]);

                this.endPoint = new IPEndPoint(IPAddress.Parse(ipAddress), portNumber);
                this.isPassiveMode = false;
                SendData("200 PORT Command successful.");
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("PORT()\r\n{0}", ex.Message));
            }
        }



        /// <summary>
        /// This command requests the server-DTP to "listen" on a data
        /// port (which is not its default data port) and to wait for a
        /// connection rather than initiate one upon receipt of a
        /// transfer command.  The response to this command includes the
        /// host and port address this server is listening on.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
		private void PASV(string argsText)
		{
			try
			{
				int port = 55536;
                
				// Make sure connection has been authenticated first.
				if (!this.authenticated)
				{
                    SendData(_530_notAuthenticated);
					return;
				}

				// A listener from an earlier PASV that no transfer used is let go first.
				if (this.passiveListener != null)
					this.passiveListener.Stop();

				// Are we going to try it forever?
				while (true)
				{
					try
					{
						// This call will fail if the port is being used by other applications.
						this.passiveListener = new TcpListener(IPAddress.Any, port);
						this.passiveListener.Start();
						break;
					}
					catch (Exception)
					{
						this.passiveListener.Stop();
						this.passiveListener = null;
					}

					port++;
				}

				// Get correct IP address.
                string localEndPoint = this.socket.LocalEndPoint.ToString();
                localEndPoint = localEndPoint.Substring(0, localEndPoint.IndexOf(":"));
				localEndPoint = localEndPoint.Replace(".", ",");
				localEndPoint += string.Format(",{0},{1}", port / 256, port % 256);

                // Turn on passive mode.
                this.isPassiveMode = true;

                SendData(string.Format("227 Entering Passive Mode ({0}).", localEndPoint));
			}
			catch (Exception ex)
			{
                FenvavelErrorLogger.Instance.LogError(string.Format("PASV()\r\n{0}", ex.Message));
			}
		}




        /// <summary>
        /// The argument specifies the representation type as described
        /// in the Section on Data Representation and Storage.  Several
        /// types take a second parameter.  The first parameter is
        /// denoted by a single Telnet character, as is the second
        /// Format parameter for ASCII and EBCDIC; the second parameter
        /// for local byte is a decimal integer to indicate Bytesize.
        /// The parameters are separated by a <SP> (Space, ASCII code
        /// 32).
        /// 
        /// The following codes are assigned for type:
        /// 
        ///         \    /
        /// A - ASCII |    | N - Non-print
        ///           |-><-| T - Telnet format effectors
        /// E - EBCDIC|    | C - Carriage Control (ASA)
        ///         /    \
        /// I - Image
        /// 
        /// L <byte size> - Local byte Byte size
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void TYPE(string argsText)
		{
			try
			{
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

				switch(argsText.Trim().ToUpper())
				{
					case "A":
						SendData(string.Format("200 Type is set to {0}.", argsText));
						break;
					case "I":
						SendData(string.Format("200 Type is set to {0}.", argsText));
						break;
					default:
						SendData(string.Format("500 Invalid type {0}.", argsText));
						break;
				}
			}
			catch (Exception ex)
			{
                FenvavelErrorLogger.Instance.LogError(string.Format("TYPE()\r\n{0}", ex.Message));
			}
		}




        /// <summary>
        /// This command causes the server-DTP to transfer a copy of the
        /// file, specified in the pathname, to the server- or user-DTP
        /// at the other end of the data connection.  The status and
        /// contents of the file at the server site shall be unaffected.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void RETR(string argsText)
        {
            try
            {
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                // Try to open the file.
                Stream fileStream = null;
                bool validAccess = false;
                try
                {
                    string path = NormalizePath(argsText, out validAccess);
                    path = path.Substring(0, path.Length - 1);
                    if (validAccess)
                    {
                        fileStream = server.OnGetFile(this.userID, this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString());
                    }
                }
                catch (Exception ex)
                {
                    FenvavelErrorLogger.Instance.LogError(string.Format("RETR()\r\n{0}", ex.Message));

                    SendData(_550_fileAccessDenied);
                    return;
                }
                if (validAccess)
                {
                    Socket dataSocket = GetDataConnection();
                    if (dataSocket != null)
                    {
                        // Transfer in the file.
                        try
                        {
                            if (fileStream != null)
                            {
                                int nRead;
                                // REST gave a position in the file to start from.
                                fileStream.Seek(offset, SeekOrigin.Begin);
                                do
                                {
                                    nRead = fileStream.Read(transferBuffer, 0, transferBuffer.Length);
                                    dataSocket.Send(transferBuffer, 0, nRead, SocketFlags.None);

                                } while (nRead > 0 && this.alive);
                            }

                            // Transfer is done.
                            offset = 0;
                            // Done.
                            SendData("226 Transfer Complete.");

                            dataSocket.Shutdown(SocketShutdown.Both);
                            dataSocket.Close();

                        }
                        catch (Exception ex)
                        {
                            FenvavelErrorLogger.Instance.LogError(string.Format("RETR()\r\n{0}", ex.Message));
                            SendData("426 Connection closed. transfer aborted.");
                            dataSocket.Close();
                        }
                    }

                    // Closed whether or not the data connection came up.
                    if (fileStream != null)
                        fileStream.Close();
                }
                else
                {
                    SendData(_550_fileAccessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("RETR()\r\n{0}", ex.Message));
            }
        }



        private void STOR(string argsText)
		{
            try
            {
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                bool validAccess = false;
                Stream fileStream = null;
                try
                {
                    string path = NormalizePath(argsText, out validAccess);
                    path = path.Substring(0, path.Length - 1);
                    if ( validAccess )
                    {
                        fileStream = server.OnStoreFile(this.userID, this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString());
                    }
                }
                catch (Exception ex)
                {
                    FenvavelErrorLogger.Instance.LogError(string.Format("STOR()\r\n{0}", ex.Message));

                    SendData(_550_fileAccessDenied);
                    return;
                }
                if (validAccess)
                {
                    Socket dataSocket = GetDataConnection();
                    if (dataSocket == null)
                    {
                        if (fileStream != null)
                            fileStream.Close();
                        return;
                    }

                    // Transfer in the file.
                    try
                    {
                        if (fileStream != null)
                        {
                            int nRecv = 0;
                            fileStream.Seek(offset, SeekOrigin.Begin);
                            do
                            {
                                nRecv = dataSocket.Receive(transferBuffer, 0, transferBuffer.Length, SocketFlags.None);
                                fileStream.Write(transferBuffer, 0, nRecv);

                            } while (nRecv > 0 && this.alive);
                        }

                        // Transfer is done.
                        offset = 0;

                        // Done.
                        SendData("226 Transfer Complete.");

                        dataSocket.Shutdown(SocketShutdown.Both);
                        dataSocket.Close();
                    }
                    catch (Exception ex)
                    {
                        FenvavelErrorLogger.Instance.LogError(string.Format("STOR()\r\n{0}", ex.Message));
                        SendData("426 Connection closed. transfer aborted.");
                        dataSocket.Close();
                    }

                    if (fileStream != null)
                        fileStream.Close();
                }
                else
                {
                    SendData(_550_fileAccessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("STOR()\r\n{0}", ex.Message));
            }
        }



        /// <summary>
        /// This command specifies the old pathname of the file which is
        /// to be renamed.  This command must be immediately followed by
        /// a "rename to" command specifying the new file pathname.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void RNFR(string argsText)
        {
            try
            {
                bool validAccess = false;
                if (this.authenticated)
                {
                    string path = NormalizePath(argsText, out validAccess);

                    // Remove trailing '/'.
                    string trimmedPath =
                        path.Substring(0, path.Length - 1);

                    // If directory or file exists...
                    if (validAccess)
                    {
                        if (this.server.OnDirectoryExists(this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true ||
                            this.server.OnFileExists(this.roots[0].path, trimmedPath, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                        {
                            SendData("350 Please specify destination name.");
                            this.renameFrom = path;
                        }
                        else
                        {
                            SendData(_550_notFound);
                        }
                    }
                    else
                    {
                        SendData(_550_accessDenied);
                    }
                }
                else
                {
                    SendData(_530_notAuthenticated);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("RNFR()\r\n{0}", ex.Message));
            }
        }


        /// <summary>
        /// This command specifies the new pathname of the file
        /// specified in the immediately preceding "rename from"
        /// command.  Together the two commands cause a file to be
        /// renamed.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void RNTO(string argsText)
        {
            try
            {
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }
                if (string.IsNullOrEmpty(renameFrom))
                {
                    SendData("503 Bad sequence of commands.");
                    return;
                }

                bool validAccess = false;
                string renameTo = NormalizePath(argsText, out validAccess);

                if (validAccess)
                {
                    if (this.server.OnRenameData(this.userID, this.roots[0].path, this.renameFrom, renameTo, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                    {
                        SendData("250 Directory renamed.");
                        this.renameFrom = String.Empty;
                    }
                    else
                    {
                        SendData(_550_renameFailed);
                    }
                }
                else
                {
                    SendData(_550_accessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("RNTO()\r\n{0}", ex.Message));
            }
        }



        /// <summary>
        /// This command causes the file specified in the pathname to be
        /// deleted at the server site.  If an extra level of protection
        /// is desired (such as the query, "Do you really wish to
        /// delete?"), it should be provided by the user-FTP process.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void DELE(string argsText)
        {
            try
            {
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                bool validAccess = false;
                string path = NormalizePath(argsText, out validAccess);

                // Return a result of deletion (file or directory).
                if (validAccess)
                {
                    // Is argument a directory or file?
                    if (this.server.OnDirectoryExists(this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                    {
                        if (this.server.OnDeleteDirectory(this.userID, this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                        {
                            SendData(string.Format("250 {0} deleted.", path));
                        }
                        else
                        {
                            SendData(_550_accessDenied);
                        }
                    }
                    else if (this.server.OnFileExists(this.roots[0].path, path.Substring(0, path.Length - 1), (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                    {
                        if (this.server.OnDeleteFile(this.userID, this.roots[0].path, path.Substring(0, path.Length - 1), (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                        {
                            SendData(string.Format("250 {0} deleted.", path.Substring(0, path.Length - 1)));
                        }
                        else
                        {
                            SendData(_550_accessDenied);
                        }
                    }
                    else
                    {
                        SendData(_550_accessDenied);
                    }
                }
                else
                {
                    SendData(_550_accessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("DELE()\r\n{0}", ex.Message));
            }
        }



        /// <summary>
        /// This command causes the directory specified in the pathname
        /// to be removed as a directory (if the pathname is absolute)
        /// or as a subdirectory of the current working directory (if
        /// the pathname is relative).
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void RMD(string argsText)
        {
            try
            {
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                bool validAccess = false;
                string path = NormalizePath(argsText, out validAccess);

                if (validAccess)
                {
                    if (this.server.OnDeleteDirectory(this.userID, this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                    {
                        SendData(string.Format("250 \"{0}\" directory deleted.", path));
                    }
                    else
                    {
                        SendData(_550_directoryDeletionFailed);
                    }
                }
                else
                {
                    SendData(_550_accessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("RMD()\r\n{0}", ex.Message));
            }
        }



        /// <summary>
        /// This command causes the directory specified in the pathname
        /// to be created as a directory (if the pathname is absolute)
        /// or as a subdirectory of the current working directory (if
        /// the pathname is relative).
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void MKD(string argsText)
		{
            try
            {
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                bool validAccess = false;
                string path = NormalizePath(argsText, out validAccess);
                if (validAccess)
                {
                    if (this.server.OnCreateDirectory(this.userID, this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString()) == true)
                    {
                        SendData(string.Format("257 \"{0}\" directory created.", path));
                    }
                    else
                    {
                        SendData(_550_directoryCreationFailed);
                    }
                }
                else
                {
                    SendData(_550_accessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("MKD()\r\n{0}", ex.Message));
            }
        }




        /// <summary>
        /// This command causes the name of the current working
        /// directory to be returned in the reply.
        /// </summary>
        private void PWD()
		{
            if (!this.authenticated)
            {
                SendData(_530_notAuthenticated);
                return;
            }

            SendData(
                string.Format("257 \"{0}\" is current directory.", this.currentDirectory));
		}




        /// <summary>
        /// This command causes a directory listing to be sent from
        /// server to user site.  The pathname should specify a
        /// directory or other system-specific file group descriptor; a
        /// null argument implies the current directory.  The listing
        /// includes access rights, size and date of each entry.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void LIST(string argsText)
        {
            try
            {
                // Not authenticated.
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                // Return directories and files.
                bool validAccess = false;

                string pathName = NormalizePath(argsText, out validAccess);


                // Get listing from data source.
                DataAccessEventArg dataInfo = server.OnGetDataInformation(this.userID, this.roots[0].path, pathName, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString());
                if (validAccess)
                {
                    if (!dataInfo.Validated)
                    {
                        SendData(_550_directoryAccessDenied);
                        return;
                    }

                    Socket dataSocket = GetDataConnection();
                    if (dataSocket == null)
                        return;

                    try
                    {
                        strBuilder.Clear();
                        string accessString = string.Empty;

                        // Compose directory listing.
                        int numOfDot;
                        char charPointer;

                        foreach (Data dataSource in dataInfo.Data)
                        {
                            numOfDot = 0;
                            for (int i = 0; i < dataSource.Name.Length; ++i)
                            {
                                charPointer = dataSource.Name[i];
                                if (charPointer == '.')
                                    numOfDot++;
                            }

                            if (numOfDot != dataSource.Name.Length)
                            {
                                accessString = Properties.Resources.ReadAccessString;
                                FileAttributes attr = File.GetAttributes(string.Format("{0}{1}", dataInfo.Path, dataSource.Name));
                                if ((attr & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                                {
                                    accessString += Properties.Resources.WriteAccessString;
                                }
                                else
                                {
                                    accessString += Properties.Resources.EmptyAccessString;
                                }
                                accessString += Properties.Resources.EmptyAccessString;

                                switch (dataSource.DataType)
                                {
                                    case DataType.Folder:
                                        strBuilder.Append(
                                            string.Format("d{0}{0}{0} 1 owner group            1 {1} {2} {3}{4}",
                                                accessString,
                                                VelvaTraCore.MonthToString(dataSource.CreationDate.Month),
                                                dataSource.CreationDate.ToString(dateFormatStr),
                                                dataSource.Name,
                                                VelvaTraCore.NewLine));
                                        break;

                                    case DataType.File:
                                        string space = "             ";
                                        space = string.Format("{0}{1}", space.Substring(0, space.Length - dataSource.Size.ToString().Length), dataSource.Size.ToString());
                                        strBuilder.Append(
                                            string.Format("-{0}{0}{0} 1 owner group{1} {2} {3} {4}{5}",
                                                accessString,
                                                space,
                                                VelvaTraCore.MonthToString(dataSource.CreationDate.Month),
                                                dataSource.CreationDate.ToString(dateFormatStr),
                                                dataSource.Name,
                                                VelvaTraCore.NewLine));
                                        break;
                                }
                            }
                        }

                        // Send file and directory info.
                        dataSocket.Send(Encoding.Default.GetBytes(strBuilder.ToString()));

                        SendData("226 Transfer Complete.");

                        dataSocket.Shutdown(SocketShutdown.Both);
                        dataSocket.Close();
                    }
                    catch (Exception ex)
                    {
                        FenvavelErrorLogger.Instance.LogError(string.Format("LIST()\r\n{0}", ex.Message));
                        SendData("426 Connection closed; transfer aborted.");
                        dataSocket.Close();
                    }
                }
                else
                {
                    SendData(_550_directoryAccessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("LIST()\r\n{0}", ex.Message));
            }
        }




        private void APPE(string argsText)
		{
			SendData("425 Unable to open the data connections.");
		}




        /// <summary>
        /// This command causes a directory listing to be sent from
        /// server to user site.  The pathname should specify a
        /// directory or other system-specific file group descriptor; a
        /// null argument implies the current directory.  The server
        /// will return a stream of names of files and no other
        /// information.  The data will be transferred in ASCII or
        /// EBCDIC type over the data connection as valid pathname
        /// strings separated by <CRLF> or <NL>.  (Again the user must
        /// ensure that the TYPE is correct.)  This command is intended
        /// to return information that can be used by a program to
        /// further process the files automatically.  For example, in
        /// the implementation of a "multiple get" function.
        /// </summary>
        /// <param name="argsText">Command's argument.</param>
        private void NLST(string argsText)
        {
            try
            {
                if (!this.authenticated)
                {
                    SendData("530 Please authenticate first !");
                    return;
                }

                bool validAccess = false;
                DataAccessEventArg dataInfo = server.OnGetDataInformation(this.userID, this.roots[0].path, NormalizePath(argsText, out validAccess), (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString());
                if (validAccess)
                {
                    if (!dataInfo.Validated)
                    {
                        SendData(_550_directoryAccessDenied);
                        return;
                    }

                    Socket dataSocket = GetDataConnection();
                    if (dataSocket == null)
                        return;

                    try
                    {
                        // Send file and directory info.
                        foreach (Data dataSource in dataInfo.Data)
                        {
                            dataSocket.Send(Encoding.Default.GetBytes(string.Format("{0}{1}", dataSource.Name, VelvaTraCore.NewLine)));
                        }

                        dataSocket.Send(Encoding.Default.GetBytes(string.Format("{0}", VelvaTraCore.NewLine)));

                        // Done.
                        SendData("226 Transfer Complete.");

                        // Close data socket.
                        dataSocket.Shutdown(SocketShutdown.Both);
                        dataSocket.Close();
                    }
                    catch (Exception ex)
                    {
                        FenvavelErrorLogger.Instance.LogError(string.Format("NLST()\r\n{0}", ex.Message));
                        SendData("426 Connection closed; transfer aborted.");
                        dataSocket.Close();
                    }
                }
                else
                {
                    SendData(_550_directoryAccessDenied);
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(string.Format("NLST()\r\n{0}", ex.Message));
            }
        }





        /// <summary>
        /// This command is used to find out the type of operating
        /// system at the server.  The reply shall have as its first
        /// word one of the system names listed in the current version
        /// of the Assigned Numbers document Reynolds & etc. [4].
        /// </summary>
        private void SYST()
		{
			if (this.authenticated)
				SendData("215 UNIX Type: L8");
			else
				SendData(_530_notAuthenticated);
		}




		/// <summary>
		/// The SITE command is used by a server to provide services specific
		/// to his system that are essential to file transfer but not sufficiently
		/// universal to be included as commands in the protocol.
		/// </summary>
		/// <param name="argsText">Command's argument.</param>
		private void SITE(string argsText)
		{
            string[] param = argsText.Split(' ');
            string command, path, fullPath;
            int perm;
			ChangePermissionEventArg e;
            System.IO.FileAttributes attr;
            try
			{
                if (!this.authenticated)
                {
                    SendData(_530_notAuthenticated);
                    return;
                }

                if (param.Length == 3)
                {
                    command = param[1]; // CHMOD number
                    path = param[2];    // path

                    bool validAccess;
                    NormalizePath(path, out validAccess);
                    if (!validAccess)
                    {
                        SendData(_550_accessDenied);
                        return;
                    }

                    e = server.OnChangePermission(this.userID, this.roots[0].path, path, (((System.Net.IPEndPoint)socket.RemoteEndPoint).Address).ToString());
                    fullPath = string.Format("{0}{1}{2}", e.UserRoot, this.currentDirectory, e.Path);
                    perm = int.Parse(command[0].ToString());
                    int.Parse(command[1].ToString());
                    int.Parse(command[2].ToString());
                    
                    if ((perm & VelvaTraCore.WritePermissionMask) == VelvaTraCore.WritePermissionMask)
                    {
                        attr = File.GetAttributes(fullPath);
                        attr &= ~FileAttributes.ReadOnly;
                        File.SetAttributes(fullPath, attr);
                    }
                    else if ((perm & VelvaTraCore.ReadPermissionMask) == VelvaTraCore.ReadPermissionMask)
                    {
                        File.SetAttributes(fullPath, FileAttributes.ReadOnly);
                    }

                    SendData("200 Permissions changed.");
                }
                else
                {
                    SendData(_550_invalidArguments);
                }
			}
			catch (Exception ex)
			{
				FenvavelErrorLogger.Instance.LogError(string.Format("SITE()\r\n{0}", ex.Message));
				SendData(_500_unknownError);
			}
            
        }




        /// <summary>
        /// This command does not affect any parameters or previously
        /// entered commands.  It specifies no action other than that
        /// the server send an OK reply.
        /// </summary>
        private void NOOP()
		{
			SendData("200 OK");
		}




        /// <summary>
        /// This command terminates a USER and if file transfer is not
        /// in progress, the server closes the control connection.  If
        /// file transfer is in progress, the connection will remain
        /// open for result response and the server will then close it.
        /// If the user-process is transferring files for several USERs
        /// but does not wish to close and then reopen connections for
        /// each, then the REIN command should be used instead of QUIT.
        ///
        /// An unexpected close on the control connection will cause the
        /// server to take the effective action of an abort (ABOR) and a
        /// logout (QUIT).
        /// </summary>
        private void QUIT()
		{
			SendData("221 FTP server signing off");
		}

    }
}

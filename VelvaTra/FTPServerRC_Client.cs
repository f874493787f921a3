using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Core;
using VelraZo;

namespace VelvaTra 
{
    public class FTPServerRC_Client
    {
        /// <summary>
        /// The server-state events below are raised on the Run thread, not the caller's thread, and
        /// only while IsAlive still holds after the handler has read its data line.
        /// </summary>
        public event OnServerStarted OnServerStarted;
        public event OnServerStopped OnServerStopped;
        public event OnServerFailed2Start OnServerFailed2Start;
        public event OnServerFailed2Stop OnServerFailed2Stop;
        public event OnServerControllerConnected OnServerControllerConnected;
        public event OnServerControllerDisconnected OnServerControllerDisconnected;
        public event OnServerControllerFailed2Connect OnServerControllerFailed2Connect;
        public event OnServerIsRunning OnServerIsRunning;
        public event OnServerIsNotRunning OnServerIsNotRunning;
        public event OnServerStatistics OnServerStatistics;
        
        /// <summary>
        /// A CR byte followed by an LF byte ends each line; ReadLine drops both from the returned
        /// text.
        /// </summary>
        private const byte returnChar  = 13; // \r
        private const byte newLineChar = 10; // \n
        /// <summary>
        /// Set true by Run, and false by Disconnect and by Run's finally; it is read across
        /// threads, so it is volatile.
        /// </summary>
        private volatile bool isAlive;

        private TcpClient tcpClient;
        private volatile Thread mainThread;
        /// <summary>
        /// First-in, first-out queue that Send fills and Run drains; Send, Run's drain loop and
        /// Disconnect take requestsLocker around it.
        /// </summary>
        private volatile List<FTPServer_Request> requests;
        private FTPServer_Request_EqualityComparer requestComparer;

        private StringBuilder strBuilder;
        /// <summary>
        /// The type parsed on the previous pass, kept only so Run logs a type when it differs from
        /// the last one.
        /// </summary>
        private FTPServerRC_ResponseTypes prevResponse;

        
        /// <summary>
        /// Connect dials the loopback address on this port.
        /// </summary>
        private int port = 55;
        private String host = String.Empty;
        /// <summary>
        /// One-byte receive buffer, so ReadLine never takes bytes past a CRLF and the next line
        /// stays in the socket.
        /// </summary>
        private byte[] bytes = new byte[ 1 ];
        /// <summary>
        /// Keeps the first bytes of a character that spans several bytes until its last one comes.
        /// </summary>
        private Decoder decoder = Encoding.UTF8.GetDecoder();
        /// <summary>
        /// Holds the single char decoded from that byte, if any.
        /// </summary>
        private char[] chars = new char[ 1 ];
        private readonly Object requestsLocker = new Object();



        /// <summary>
        /// TcpClient.Connected reflects the last socket operation, so a peer that has gone away may
        /// only show here after a failed read or write.
        /// </summary>
        public bool IsAlive
        {
            get { return (isAlive && tcpClient != null && tcpClient.Connected); }
        }
        
        public String Host
        {
            get { return host; }
            set { host = value; }
        }

        public int Port
        {
            get { return port; }
            set { port = value; }
        }
        
    
     
       
        
        public FTPServerRC_Client()
        {
            requests = new List<FTPServer_Request>();
            requestComparer = new FTPServer_Request_EqualityComparer();

            strBuilder = new StringBuilder();
        }
        
        /// <summary>
        /// ReadLine here consumes the data line that follows the type line even though it goes
        /// unused, so the next pass starts on a type line.
        /// </summary>
        private void Response_ServerStarted()
        {
            this.ReadLine();

            if (IsAlive && OnServerStarted != null)
            {
                OnServerStarted(this);
            }
        }

        private void Response_ServerStopped()
        {
            this.ReadLine();
            
            if (IsAlive && OnServerStopped != null)
            {
                OnServerStopped(this);
            }
        }

        private void Response_ServerFailed2Start()
        {
            this.ReadLine();

            if (IsAlive && OnServerFailed2Start != null)
            {
                OnServerFailed2Start(this);
            }
        }

        private void Response_ServerFailed2Stop()
        {
            this.ReadLine();
            
            if (IsAlive && OnServerFailed2Stop != null)
            {
                OnServerFailed2Stop(this);
            }
        }

        private void Response_IsRunning()
        {
            this.ReadLine();
            
            if (IsAlive && OnServerIsRunning != null)
            {
                OnServerIsRunning(this);
            }
        }

        private void Response_IsNotRunning()
        {
            this.ReadLine();
            
            if (IsAlive && OnServerIsNotRunning != null)
            {
                OnServerIsNotRunning(this);
            }
        }

        /// <summary>
        /// data is null when no bytes were waiting, because ReadLine returns null when Available is
        /// 0.
        /// </summary>
        private void Response_Statistics()
        {
            String data = this.ReadLine();

            if (IsAlive && OnServerStatistics != null)
            {
                OnServerStatistics(this, data);
            }
        }

        /// <summary>
        /// Loop of the connection thread. Any exception ends it, and the finally always tears the
        /// link down and raises the disconnected event.
        /// </summary>
        private void Run()
        {
            // Set before the connected event so that IsAlive already holds inside its handlers.
            isAlive = true;

            if (OnServerControllerConnected != null)
            {
                OnServerControllerConnected(this);
            }
             
            FTPServerRC_ResponseTypes currentResponse = FTPServerRC_ResponseTypes.None;
            String responseLine;
            NetworkStream netStream;
            FTPServer_Request request;
            byte[] packetBuffer;

            try
            {
                currentResponse = FTPServerRC_ResponseTypes.None;
             
                while (IsAlive)
                {
                    #region Read Response
                    
                    // Returns null when no bytes are waiting. TryParse then fails and the type
                    // becomes None, so an idle link still reaches the send step on every pass.
                    responseLine = this.ReadLine();
                    
                    // Enum.TryParse also accepts numeric text. For example, "5" parses as
                    // IsRunning, while "42" gives an undefined value that falls to the default
                    // case.
                    if (!Enum.TryParse(responseLine, out currentResponse))
                    {
                        currentResponse = FTPServerRC_ResponseTypes.None;
                    }
                    
                    // Logs only on a change of type. A run of idle None passes is therefore logged
                    // once, when it begins.
                    if (prevResponse != currentResponse)
                    {
                        AlsatraHelpers.Console_WriteLine(String.Format("FTPServerRC_Client::Run()::currentResponse -> {0}", currentResponse));
                    }
                    
                    switch (currentResponse)
                    {
                        case FTPServerRC_ResponseTypes.ServerStarted:         { Response_ServerStarted();       } break;
                        case FTPServerRC_ResponseTypes.ServerStopped:         { Response_ServerStopped();       } break;
                        case FTPServerRC_ResponseTypes.ServerFailed2Start:    { Response_ServerFailed2Start();  } break;
                        case FTPServerRC_ResponseTypes.ServerFailed2Stop:     { Response_ServerFailed2Stop();   } break;
                        case FTPServerRC_ResponseTypes.IsRunning:             { Response_IsRunning();           } break;
                        case FTPServerRC_ResponseTypes.IsNotRunning:          { Response_IsNotRunning();        } break;
                        case FTPServerRC_ResponseTypes.Statistics:            { Response_Statistics();          } break;
                        // Nothing more is read for an unknown type, so its data line, if there is
                        // one, is read as the next type line.
                        case FTPServerRC_ResponseTypes.None: default:  break;
                    }
                    
                    #endregion
                    
                    #region Send Request(s)
                    
                    // The lock keeps Send and Disconnect from changing the queue while it is being
                    // written.
                    lock (requestsLocker)
                    {
                        netStream = tcpClient.GetStream();

                        // Removing index 0 each time sends requests in the order Send queued them.
                        // Each one is written as a separate packet, with a 1 ms pause between
                        // packets.
                        while (requests.Count > 0)
                        {
                            request = requests[ 0 ];
                            requests.RemoveAt(0);

                            packetBuffer = this.BuildPacket(request.Request, request.Parameters);
                            netStream.Write(packetBuffer, 0, packetBuffer.Length);

                            Thread.Sleep(1);
                        }
                    }
                    
                    #endregion
                
                    // Records this pass's type for the change check on the next pass.
                    if (prevResponse != currentResponse)
                    {
                        prevResponse = currentResponse;
                    }
                    
                    // Yields for 1 ms so the polling loop does not spin while nothing is waiting.
                    Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the read or send steps lands here; the loop is not resumed.
                FenvavelErrorLogger.Instance.LogError(String.Format("FTPServerRC_Client::Run()\r\n{0}", ex.Message));
            }
            finally 
            { 
                try
                {
                    // Cleared first so IsAlive turns false and the response handlers raise nothing
                    // more.
                    isAlive = false;

                    if (tcpClient != null)
                    {
                        tcpClient.Close();
                        tcpClient = null;
                    }

                    // Drops requests that were queued but not yet written.
                    requests.Clear();

                    // This is mainThread itself: aborting it would skip the Disconnected event.
                    if (mainThread != null && mainThread != Thread.CurrentThread)
                    {
                        mainThread.Abort();
                    }

                    // Cleared here and in Disconnect so Connect can start a new thread.
                    mainThread = null;
                    
                    if (OnServerControllerDisconnected != null)
                    {
                        OnServerControllerDisconnected(this);
                    }
                }
                catch (Exception ex)
                {
                    FenvavelErrorLogger.Instance.LogError(String.Format("FTPServerRC_Client::Run()::finally\r\n{0}", ex.Message));
                }
            }
        }

        #region Requests

        /// <summary>
        /// Clears any stale queue and connects synchronously. It returns true once the Run thread
        /// has started; the connected event comes later, from that thread. If the connection is
        /// refused, TcpClient.Connect throws, and the catch closes the client, raises
        /// OnServerControllerFailed2Connect and returns false.
        /// </summary>
        public bool Connect()
        {
            try
            {
                requests.Clear();
                
                tcpClient = new TcpClient();
                tcpClient.Connect("127.0.0.1", port);
                
                if (tcpClient.Connected)
                {
                    mainThread = new Thread(new ThreadStart(Run));
                    mainThread.Name = "FTPServerRC_Client";
                    mainThread.IsBackground = true;
                    mainThread.Start();

                    return true;
                }
                else
                {
                    if (OnServerControllerFailed2Connect != null)
                    {
                        OnServerControllerFailed2Connect(this);
                    }
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(String.Format("FTPServerRC_Client::Connect()\r\n{0}", ex.Message));
                        
                if (tcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient = null;
                }
                        
                if (OnServerControllerFailed2Connect != null)
                {
                    OnServerControllerFailed2Connect(this);
                }
            }
            
            return false;
        }

        /// <summary>
        /// Clearing isAlive first makes Run's loop condition false. Closing the socket makes a
        /// pending Receive on the Run thread throw. The method returns true even when no link was
        /// open.
        /// </summary>
        public bool Disconnect()
        {
            try
            {
                isAlive = false;

                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
                tcpClient = null;

                // Under the lock, as the Run thread may be sending the queue at this moment.
                lock (requestsLocker)
                {
                    requests.Clear();
                }

                if (mainThread != null)
                {
                    mainThread.Abort();
                }
                mainThread = null;

                return true;
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(String.Format("FTPServerRC_Client::Disconnect()\r\n{0}", ex.Message));
            }
            
            return false;
        }

        #endregion
        
        /// <summary>
        /// Reads one byte at a time and returns the text before the first CR LF. For example,
        /// "IsRunning\r\n" gives "IsRunning". It returns null at once if no bytes are waiting, or
        /// if the peer closes before a CRLF arrives, since Receive then returns 0. Once the first
        /// byte has arrived, each later Receive waits for the next byte. A lone CR or LF inside a
        /// line is dropped, not appended.
        /// </summary>
        private String ReadLine()
        {
            int bytesRead = 0;
            byte prevBuffer = 0;

            bytes[ 0 ] = 0;
            strBuilder.Clear();
            
            if (tcpClient.Available > 0)
            {
                do
                {
                    bytesRead = tcpClient.Client.Receive(bytes, bytes.Length, SocketFlags.None);
    
                    if (bytesRead > 0)
                    {
                        // Here the CR was already skipped, so the builder holds exactly the line's
                        // text.
                        if (prevBuffer == returnChar && bytes[ 0 ] == newLineChar)
                        {
                            return strBuilder.ToString();
                        }
                        else if (bytes[ 0 ] != returnChar && bytes[ 0 ] != newLineChar)
                        {                            
                            // GetChars returns how many chars it produced. That is 0 for a leading
                            // byte of a multi-byte character, so nothing is appended until the
                            // character completes.
                            strBuilder.Append(chars, 0, decoder.GetChars(bytes, 0, 1, chars, 0));
                        }

                        prevBuffer = bytes[ 0 ];
                    }
                } 
                while (bytesRead > 0);
            }

            return null;
        }

        /// <summary>
        /// Adds a request unless requestComparer finds an equal one already waiting, in which case
        /// the new one is dropped. The loop ends after one pass, because isQueued is set inside the
        /// lock. Nothing is written here: Run sends the queue after its next ReadLine returns.
        /// </summary>
        public void Send(FTPServerRC_RequestTypes requestType, String parameters)
        {
            bool isQueued = false;
            FTPServer_Request request;

            while (!isQueued)
            {
                lock (requestsLocker)
                {
                    request = new FTPServer_Request(requestType, parameters);
                    
                    if (requests.Contains(request, requestComparer) == false)
                    {
                        requests.Add(request);
                    }
                    
                    isQueued = true;
                }

                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Two CRLF-terminated lines in UTF-8, the request name and then the parameters. For
        /// example, IsRunning with "" gives "IsRunning\r\n\r\n", and a null parameters value also
        /// gives an empty second line.
        /// </summary>
        private byte[] BuildPacket(FTPServerRC_RequestTypes request, String parameters)
        {
            return System.Text.Encoding.UTF8.GetBytes(String.Format("{0}\r\n{1}\r\n", request, parameters));
        }
    
    }

}

/*
 * Serves one remote-control client connection. The session reads CRLF-terminated request names a
 * byte at a time, parses them into FTPServerRC_RequestTypes and runs the matching handler, which
 * reads or switches the parent server's VelvaTra. Each handler reads one more line as its
 * parameter and, except for AllowLogins and Log, writes back a two-line response. Setting IsAlive
 * to true starts a background thread running Run. Setting it to false, or Run ending, closes the
 * client and removes the session from the parent server's table. Because ReadLine returns null
 * when no bytes are waiting, Run polls in 1 ms steps until stopped or five seconds pass without a
 * valid request.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace VelvaTra
{
  public class FTPServerRC_Session
  {

    /// <summary>
    /// CR and LF bytes; ReadLine ends a request line only when CR is directly followed by LF.
    /// </summary>
    private const byte returnChar = 13;
    private const byte newLineChar = 10;
    /// <summary>
    /// Set to the decimal string of the TcpClient's hash code in the constructor and used as this
    /// session's key in the server's session table.
    /// </summary>
    private string sessionID = string.Empty;
    /// <summary>
    /// One-byte receive buffer, so ReadLine makes one Receive call per byte.
    /// </summary>
    private byte[] bytes = new byte[1];
    private volatile bool isAlive;

    //The TcpClient for this object.
    private TcpClient tcpClient;

    //The last time a valid request was read.
    private DateTime lastTimeRead = DateTime.Now;

    //Parent Server object;
    private FTPServerRC_Server server;

    // Seconds without requests after which the connection is over.
    private const int idleTimeoutInSec = 5;

    // The thread attemping to read requests from client.
    private volatile System.Threading.Thread mainThread;

    private volatile List<FTPServer_Response> responses;

    /// <summary>
    /// Reused by every ReadLine call, which clears it first.
    /// </summary>
    private StringBuilder strBuilder;

    public bool IsAlive
    {
      get { return isAlive; }
      // Acts only when the value changes, so setting the current value again neither starts a
      // second thread nor repeats cleanup.
      set
      {
        if (this.isAlive != value)
        {
          if (value)
          {

            // isAlive is set before the thread starts so that Run's while loop does not exit
            // immediately.
            this.isAlive = value;
            this.responses.Clear();
            this.mainThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Run));
            this.mainThread.Name = "FTPServerRC_Session" + this.sessionID;
            this.mainThread.IsBackground = true;
            this.mainThread.Start();

          }
          else
          {
            // Cleared first so that Run's loop stops on its next check.
            this.isAlive = false;
            if (this.tcpClient != null)
            {
              this.tcpClient.Close();
            }
            this.tcpClient = null;
            this.responses.Clear();

            if (this.server != null)
            {
              // The server removes the session only if its key is still present, so this call and
              // the one in Run's finally block can both run.
              this.server.RemoveSession(this);
            }
            if (this.mainThread != null)
            {
              this.mainThread.Abort();
            }
            this.mainThread = null;

          }
        }
      }
    }

    public string SessionID
    {
      get { return sessionID; }
    }

    #region Constructor
    public FTPServerRC_Session(TcpClient tcpClient, FTPServerRC_Server server)
    {
      this.tcpClient = tcpClient;
      // For example, a hash code of 58225482 gives the ID "58225482".
      this.sessionID = tcpClient.GetHashCode().ToString();
      this.server = server;
      this.responses = new System.Collections.Generic.List<FTPServer_Response>();
      this.strBuilder = new StringBuilder();
    }

    #endregion

    #region Request receivers

    /// <summary>
    /// Consumes the request's parameter line, enables VelvaTra, then reads Enabled back, so the
    /// reply reports whether enabling took effect rather than only that it was asked for.
    /// </summary>
    private void Request_StartServer()
    {
      this.ReadLine();

      if (this.server != null && this.server.VelvaTra != null)
      {
        this.server.VelvaTra.Enabled = true;
      }

      FTPServerRC_ResponseTypes currentResponse = FTPServerRC_ResponseTypes.None;
      if (this.server.VelvaTra.Enabled)
      {
        currentResponse = FTPServerRC_ResponseTypes.ServerStarted;
      }
      else
      {
        currentResponse = FTPServerRC_ResponseTypes.ServerFailed2Start;
      }

      VelraZo.AlsatraHelpers.Console_WriteLine(string.Format("FTPServerRC_Session::Request_StartServer()::response -> {0}", currentResponse));
      // BuildPacket with an empty parameter gives "ServerStarted\r\n\r\n" or
      // "ServerFailed2Start\r\n\r\n".
      byte[] responseBytes = this.BuildPacket(currentResponse, string.Empty);
      System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
      networkStream.Write(responseBytes, 0, responseBytes.Length);

    }

    /// <summary>
    /// Mirrors Request_StartServer. It disables VelvaTra and replies ServerStopped only if Enabled
    /// reads false afterwards.
    /// </summary>
    private void Request_StopServer()
    {
      this.ReadLine();
      if (this.server != null && this.server.VelvaTra != null)
      {
        this.server.VelvaTra.Enabled = false;
      }
      FTPServerRC_ResponseTypes currentResponse = FTPServerRC_ResponseTypes.None;
      if (!this.server.VelvaTra.Enabled)
      {
        currentResponse = FTPServerRC_ResponseTypes.ServerStopped;
      }
      else
      {
        currentResponse = FTPServerRC_ResponseTypes.ServerFailed2Stop;
      }

      VelraZo.AlsatraHelpers.Console_WriteLine(string.Format("FTPServerRC_Session::Request_StopServer()::response -> {0}", currentResponse));
      byte[] responseBytes = this.BuildPacket(currentResponse, string.Empty);
      System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
      networkStream.Write(responseBytes, 0, responseBytes.Length);

    }

    /// <summary>
    /// Flips Enabled and reports the resulting state. This request has no failure reply: the reply
    /// is always ServerStarted or ServerStopped.
    /// </summary>
    private void Request_ToggleServerSwitch()
    {
      this.ReadLine();
      if (this.server != null && this.server.VelvaTra != null)
      {
        this.server.VelvaTra.Enabled = !this.server.VelvaTra.Enabled;
      }

      FTPServerRC_ResponseTypes currentResponse = FTPServerRC_ResponseTypes.None;
      if (this.server.VelvaTra.Enabled)
      {
        currentResponse = FTPServerRC_ResponseTypes.ServerStarted;
      }
      else
      {
        currentResponse = FTPServerRC_ResponseTypes.ServerStopped;
      }
      VelraZo.AlsatraHelpers.Console_WriteLine(string.Format("FTPServerRC_Session::Request_ToggleServerSwitch()::response -> {0}", currentResponse));
      byte[] responseBytes = this.BuildPacket(currentResponse, string.Empty);
      System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
      networkStream.Write(responseBytes, 0, responseBytes.Length);
    }

    /// <summary>
    /// Only reports Enabled as IsRunning or IsNotRunning. The server state does not change.
    /// </summary>
    private void Request_IsRunning()
    {
      this.ReadLine();

      FTPServerRC_ResponseTypes currentResponse = FTPServerRC_ResponseTypes.None;
      if (this.server.VelvaTra.Enabled)
      {
        currentResponse = FTPServerRC_ResponseTypes.IsRunning;
      }
      else
      {
        currentResponse = FTPServerRC_ResponseTypes.IsNotRunning;
      }

      VelraZo.AlsatraHelpers.Console_WriteLine(string.Format("FTPServerRC_Session::Request_IsRunning()::response -> {0}", currentResponse));
      byte[] responseBytes = this.BuildPacket(currentResponse, string.Empty);
      System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
      networkStream.Write(responseBytes, 0, responseBytes.Length);
    }

    private void Request_GetStatistics()
    {
      this.ReadLine();

      FTPServerRC_ResponseTypes currentResponse = FTPServerRC_ResponseTypes.Statistics;
      // Ten comma-separated fields in this fixed order. The client must split on commas by
      // position, and the last field is "1" when logins are allowed and "0" otherwise.
      string parameters = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
      this.server.VelvaTra.TotalConnections,
      this.server.VelvaTra.CurrentConnections,
      this.server.VelvaTra.FileDownloads,
      this.server.VelvaTra.FileUploads,
      this.server.VelvaTra.FailedDownloads,
      this.server.VelvaTra.FailedUploads,
      this.server.VelvaTra.IpAddress,
      this.server.VelvaTra.Port,
      this.server.VelvaTra.MaximumConnections,
      this.server.AllowLogins ? "1" : "0");

      byte[] responseBytes = this.BuildPacket(currentResponse, parameters);
      System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
      networkStream.Write(responseBytes, 0, responseBytes.Length);
    }

    /// <summary>
    /// Only the exact parameter "1" allows logins; any other text, or null when no line was
    /// waiting, disallows them. No response is written.
    /// </summary>
    private void Request_AllowLogins()
    {
      string parameter = this.ReadLine();
      this.server.FireAllowLoginPropertyChanged(parameter == "1");
    }

    /// <summary>
    /// Consumes the parameter line so that it is not read as the next request name; nothing else is
    /// done.
    /// </summary>
    private void Request_Log()
    {
      this.ReadLine();
    }
    #endregion

    #region Methods
    public void Run()
    {
      try
      {
        FTPServerRC_RequestTypes currentRequest = FTPServerRC_RequestTypes.None;
        while (this.isAlive)
        {
          // A null result means no data was waiting. It becomes None and leaves lastTimeRead
          // unchanged, so the idle timer keeps running.
          string currentReq = this.ReadLine();
          // Enum.TryParse is case-sensitive here and accepts a member name or a numeric string, so
          // "IsRunning" parses and "isrunning" does not.
          if (currentReq == null || !Enum.TryParse(currentReq, out currentRequest))
          {
            currentRequest = FTPServerRC_RequestTypes.None;
          }
          else
          {
            this.lastTimeRead = DateTime.Now;
          }

          // Checking for timeout
          if (this.lastTimeRead.AddSeconds(idleTimeoutInSec) < DateTime.Now)
          {
            // The idle timeout signals the end of the connection.
            break;
          }

          VelraZo.AlsatraHelpers.Console_WriteLine(string.Format("FTPServerRC_Session::Run()::currentRequest -> {0}", currentRequest));
          // Each handler reads the following line as its parameter, so the client sends two lines
          // per request even when the parameter is empty.
          switch (currentRequest)
          {
            case FTPServerRC_RequestTypes.StartServer:
              this.Request_StartServer();
              break;

            case FTPServerRC_RequestTypes.StopServer:
              this.Request_StopServer();
              break;

            case FTPServerRC_RequestTypes.ToggleServerSwitch:
              this.Request_ToggleServerSwitch();
              break;

            case FTPServerRC_RequestTypes.IsRunning:
              this.Request_IsRunning();
              break;

            case FTPServerRC_RequestTypes.GetStatistics:
              this.Request_GetStatistics();
              break;

            case FTPServerRC_RequestTypes.AllowLogins:
              this.Request_AllowLogins();
              break;

            case FTPServerRC_RequestTypes.Log:
              this.Request_Log();
              break;

            case FTPServerRC_RequestTypes.None:
            default:
              break;
          }
          // The 1 ms pause stops the polling loop from spinning at full CPU while no data arrives.
          System.Threading.Thread.Sleep(1);
        }
      }
      catch (Exception ex)
      {
        // Any exception, such as a write to a closed stream, ends the session after it is logged.
        Core.FenvavelErrorLogger.Instance.LogError(string.Format("FTPServerRC_Session::Run()\r\n{0}", ex.Message));
      }
      finally
      {
        // Repeats the IsAlive-false cleanup inline. Assigning IsAlive would abort this same thread
        // in the middle of cleanup.
        this.isAlive = false;
        if (this.tcpClient != null)
        {
          this.tcpClient.Close();
        }
        this.tcpClient = null;
        if (this.server != null)
        {
          this.server.RemoveSession(this);
        }

        // Aborting this very thread would only throw out of the cleanup.
        if (this.mainThread != null && this.mainThread != System.Threading.Thread.CurrentThread)
        {
          this.mainThread.Abort();
        }
        this.mainThread = null;
      }
    }

    /// <summary>
    /// Returns the bytes before a CR LF pair as a UTF-8 string without the CR and LF. It returns
    /// null if nothing is available on entry or if the peer closes before a CR LF arrives; for
    /// example, "IsRunning\r\n" gives "IsRunning".
    /// </summary>
    private string ReadLine()
    {
      int bytesRead = 0;
      byte prevBuffer = 0;
      this.bytes[0] = 0;
      this.strBuilder.Clear();
      // Available is checked only on entry. After that, Receive blocks for each further byte until
      // CR LF arrives or the connection closes.
      if (this.tcpClient.Available > 0)
      {
        do
        {
          bytesRead = this.tcpClient.Client.Receive(bytes, this.bytes.Length, SocketFlags.None);
          if (bytesRead > 0)
          {
            if (prevBuffer == returnChar && bytes[0] == newLineChar)
            {
              return this.strBuilder.ToString();
            }
            else if (bytes[0] != returnChar && bytes[0] != newLineChar)
            {
              this.strBuilder.Append(Encoding.UTF8.GetString(bytes));
            }
            // Remembers the previous byte so that the CR LF pair can be detected across two
            // single-byte receives.
            prevBuffer = this.bytes[0];
          }
        } while (bytesRead > 0);
      }
      return null;
    }

    /// <summary>
    /// The enum's name becomes the first line and the parameters the second; for example, IsRunning
    /// with an empty parameter gives "IsRunning\r\n\r\n".
    /// </summary>
    private byte[] BuildPacket(FTPServerRC_ResponseTypes response, string parameters)
    {
      return System.Text.Encoding.UTF8.GetBytes(string.Format("{0}\r\n{1}\r\n", response, parameters));
    }
    #endregion
  }
}

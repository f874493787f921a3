using System;
using System.Collections;
using System.Net.Sockets;
using System.Threading;

namespace VelvaTra
{
  public class FTPServerRC_Server
  {
    /// <summary>
    /// Events
    /// </summary>
    #region Events

    public event AllowLoginPropertyChanged AllowLoginPropertyChanged;

    public event ServerClosed ServerClosed;

    #endregion

    private int port = 55;

    private volatile bool enable;

    private volatile bool allowLogins;

    // The tcp listener object
    private TcpListener tcpListener;

    // The maximum number of connections allowed
    private int maximumConnections;

    // The sessions of this listener.
    private Hashtable sessions;

    // The VelvaTra server that the requests drive.
    private VelvaTra velvaTra;

    // The thread in charge of listening.
    private volatile System.Threading.Thread mainThread;

    /// <summary>
    /// Properties
    /// </summary>
    #region Properties

    public VelvaTra VelvaTra
    {
      get { return velvaTra; }
      set { velvaTra = value; }
    }

    public bool AllowLogins
    {
      get { return allowLogins; }
    }

    public int MaximumConnections
    {
      get { return maximumConnections; }
      set { maximumConnections = value; }
    }

    public int Port
    {
      get { return port; }
      set { port = value; }
    }

    public bool Enable
    {
      get { return enable; }
      set
      {
        if (value != enable)
        {
          if (value)
          {
            this.StartRemoteSever();
          }
          else
          {
            this.StopRemoteServer();
          }
        }
      }
    }

    #endregion



    #region Constructor
    public FTPServerRC_Server()
    {
      // Synchronized, as sessions are added by the listening thread and removed by their own.
      sessions = Hashtable.Synchronized(new Hashtable());
    }
    #endregion

    #region Event trigger members
    public void FireAllowLoginPropertyChanged(bool allowLogins)
    {
      this.allowLogins = allowLogins;

      if (this.AllowLoginPropertyChanged != null)
      {
        this.AllowLoginPropertyChanged(this, allowLogins);
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Start listening in an external port.
    /// </summary>
    /// <returns></returns>
    private bool StartRemoteSever()
    {
      try
      {
        if (!this.enable)
        {
          this.mainThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Run));
          this.mainThread.Name = "FTPServerRC_Server";
          this.mainThread.IsBackground = true;
          this.mainThread.Start();
        }
        return true;
      }
      catch (Exception ex)
      {
        Core.FenvavelErrorLogger.Instance.LogError(string.Format("FTPServerRC_Server::StartSever()\r\n{0}", ex.Message));
      }
      return false;
    }

    /// <summary>
    /// Closes the socket that is listening for connections.
    /// </summary>
    /// <returns></returns>
    private bool StopRemoteServer()
    {
      try
      {
        this.velvaTra.Enabled = false;
        this.enable = false;
        if (this.tcpListener != null)
        {
          this.tcpListener.Stop();
        }
        this.tcpListener = null;
        if (this.mainThread != null)
        {
          this.mainThread.Abort();
        }
        this.mainThread = null;
        return true;
      }
      catch (Exception e)
      {
        Core.FenvavelErrorLogger.Instance.LogError(string.Format("FTPServerRC_Server::StopServer()\r\n{0}", e.Message));
      }
      return false;
    }

    /// <summary>
    /// Listens to connection requests.
    /// </summary>
    private void Run()
    {
      try
      {
        this.enable = true;
        // The controller always connects to 127.0.0.1, and the requests carry no credentials, so
        // only this machine may connect.
        if ((this.tcpListener = new TcpListener(System.Net.IPAddress.Loopback, this.port)) != null)
        {
          this.tcpListener.Start();
          while (this.enable)
          {
            if (this.maximumConnections == 0 || this.sessions.Count < this.maximumConnections)
            {
              this.AddSession(new FTPServerRC_Session(this.tcpListener.AcceptTcpClient(), this));
            }
            Thread.Sleep(1);
          }
        }
      }
      catch (Exception ex)
      {
        Core.FenvavelErrorLogger.Instance.LogError(string.Format("FTPServerRC_Server::Run()\r\n{0}", ex.Message));
      }
      finally
      {
        this.enable = false;
        if (this.tcpListener != null)
        {
          this.tcpListener.Stop();
        }
        this.tcpListener = null;
        this.ClearSessions();
        // This thread is not aborted from here, or ServerClosed below would never be raised.
        if (this.mainThread != null && this.mainThread != Thread.CurrentThread)
        {
          this.mainThread.Abort();
        }
        this.mainThread = null;

        if (this.ServerClosed != null)
        {
          this.ServerClosed(this);
        }
      }
    }

    /// <summary>
    /// Adds a session for this listener
    /// </summary>
    /// <param name="session">The new session.</param>
    private void AddSession(FTPServerRC_Session session)
    {
      try
      {
        this.sessions.Add(session.SessionID, session);
        session.IsAlive = true;
      }
      catch (Exception ex)
      {
        Core.FenvavelErrorLogger.Instance.LogError(string.Format("FTPServerRC_Server::AddSession()\r\n{0}", ex.Message));
      }
    }

    /// <summary>
    /// Removes client session.
    /// </summary>
    /// <param name="session">The session to remove.</param>
    public void RemoveSession(FTPServerRC_Session session)
    {
      try
      {
        if (this.sessions.Contains(session.SessionID))
        {
          this.sessions.Remove(session.SessionID);
        }
      }
      catch (Exception ex)
      {
        Core.FenvavelErrorLogger.Instance.LogError(string.Format("FTPServerRC_Server::RemoveSession()\r\n{0}", ex.Message));
      }
    }

    /// <summary>
    /// Clear the session list.
    /// </summary>
    private void ClearSessions()
    {
      try
      {
        while (this.sessions.Keys.Count > 0)
        {
          FTPServerRC_Session session;
          foreach (string sessionID in this.sessions.Keys)
          {
            session = this.sessions[sessionID] as FTPServerRC_Session;
            session.IsAlive = false;
            break;
          }
        }
        Thread.Sleep(1);
      }
      catch (Exception ex)
      {
        Core.FenvavelErrorLogger.Instance.LogError(string.Format("FTPServerRC_Server::ClearSessions()\r\n{0}", ex.Message));
      }
    }
    #endregion

  }
}

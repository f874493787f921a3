/*
 * Delegate types for the server's events, grouped into server, control channel, data channel and
 * authentication events. FTPServerRC_Client raises the control-channel events, and most of them
 * carry only the sender.
 */
using System;

namespace VelvaTra
{
    #region Server events
    public delegate void SocketExceptionCaught (object sender);
    public delegate void ValidateIpAddress     (object sender, ValidateIpAddressEventArg e);
    public delegate void AllowLoginPropertyChanged(object sender, bool allowLogins);
    #endregion


    #region ControlChannel(s)
    /// <summary>
    /// Each of these control-channel delegates takes the sender alone, because the event name
    /// itself is the whole message.
    /// </summary>
    public delegate void OnServerStarted(object sender); 
    public delegate void OnServerStopped(object sender); 
    public delegate void OnServerFailed2Start(object sender); 
    public delegate void OnServerFailed2Stop(object sender);

    public delegate void OnServerControllerConnected(object sender); 
    public delegate void OnServerControllerDisconnected(object sender);
    public delegate void OnServerControllerFailed2Connect(object sender);

    public delegate void OnServerIsRunning(object sender);
    public delegate void OnServerIsNotRunning(object sender);

    /// <summary>
    /// FTPServerRC_Client passes the raw statistics data line here as a String, or null if no bytes
    /// were waiting when it read.
    /// </summary>
    public delegate void OnServerStatistics(object sender, Object parameters);
    #endregion


    #region DataChannel(s)
    public delegate void ChangePermission(object sender, ChangePermissionEventArg e);
    public delegate void AccessData      (object sender, DataAccessEventArg      e);
    public delegate void ServerClosed    (object sender);
    #endregion


    #region Authentication(s)
    public delegate void AuthenticateUser(object sender, AuthenticateUserEventArg e);
    #endregion

}

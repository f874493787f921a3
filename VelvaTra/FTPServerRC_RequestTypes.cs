/*
 * Commands sent to the server; BuildPacket writes each member's name as text.
 */
namespace VelvaTra
{
    public enum FTPServerRC_RequestTypes
    {
        None,

        StartServer,
        StopServer,
        ToggleServerSwitch,
            
        IsRunning,
        GetStatistics,
            
        AllowLogins,
        Log
    }
}

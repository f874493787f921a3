/*
 * Reply types parsed by name; None also covers any line that does not parse.
 */
namespace VelvaTra
{
    public enum FTPServerRC_ResponseTypes
    {
        None,

        ServerStarted, 
        ServerStopped, 
        ServerFailed2Start, 
        ServerFailed2Stop,

        IsRunning,
        IsNotRunning,

        Statistics
    }
}

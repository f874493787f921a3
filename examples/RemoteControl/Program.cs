/*
 * Turns the command line into a port and a list of remote-control requests, connects an
 * FTPServerRC_Client, sends the requests one at a time and prints every event the client raises.
 * Each answering event bumps a counter that the send loop polls to know when to go on. The exit
 * code is 2 for an unrecognised word, 1 when connecting fails and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VelvaTra;

namespace RemoteControl
{
    /// <summary>
    /// Sends the requests named on the command line to the FTP service's remote-control port and
    /// prints each event that comes back, e.g.
    ///   mono RemoteControl.exe --port 55 AllowLogins 1 StartServer IsRunning GetStatistics StopServer
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            FTPServerRC_Client client = new FTPServerRC_Client();
            List<FTPServer_Request> requests = new List<FTPServer_Request>();
            int answers = 0;

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    // int.Parse throws on a non-numeric port; "--port" as the last word falls
                    // through to the unknown-request branch.
                    client.Port = int.Parse(args[++i]);
                }
                else if (Enum.IsDefined(typeof(FTPServerRC_RequestTypes), args[i]))
                {
                    FTPServerRC_RequestTypes request = (FTPServerRC_RequestTypes)Enum.Parse(typeof(FTPServerRC_RequestTypes), args[i]);
                    // A word that names no request is the parameter of the one before it.
                    string parameter = i + 1 < args.Length && !Enum.IsDefined(typeof(FTPServerRC_RequestTypes), args[i + 1]) ? args[++i] : string.Empty;
                    requests.Add(new FTPServer_Request(request, parameter));
                }
                else
                {
                    Console.Error.WriteLine("Unknown request: {0}", args[i]);
                    return 2;
                }
            }

            // Connection events only print; they do not count as answers.
            client.OnServerControllerConnected += sender => Console.WriteLine("Connected");
            client.OnServerControllerDisconnected += sender => Console.WriteLine("Disconnected");
            client.OnServerControllerFailed2Connect += sender => Console.WriteLine("Failed2Connect");
            client.OnServerStarted += sender => { Console.WriteLine("ServerStarted"); answers++; };
            client.OnServerStopped += sender => { Console.WriteLine("ServerStopped"); answers++; };
            client.OnServerFailed2Start += sender => { Console.WriteLine("ServerFailed2Start"); answers++; };
            client.OnServerFailed2Stop += sender => { Console.WriteLine("ServerFailed2Stop"); answers++; };
            client.OnServerIsRunning += sender => { Console.WriteLine("IsRunning"); answers++; };
            client.OnServerIsNotRunning += sender => { Console.WriteLine("IsNotRunning"); answers++; };
            client.OnServerStatistics += (sender, parameters) => { Console.WriteLine("Statistics {0}", parameters); answers++; };

            if (!client.Connect())
            {
                return 1;
            }

            foreach (FTPServer_Request request in requests)
            {
                // Seeing one more answer than before means this request was answered.
                int expected = answers + 1;
                client.Send(request.Request, request.Parameters);

                // AllowLogins and Log have no answer; the others are waited for.
                bool answered = request.Request == FTPServerRC_RequestTypes.AllowLogins || request.Request == FTPServerRC_RequestTypes.Log;
                // Polls at most 100 times at 50 ms, about five seconds; a request still unanswered
                // then is not reported, and the next one is sent.
                for (int wait = 0; wait < 100 && !answered; wait++)
                {
                    Thread.Sleep(50);
                    answered = answers >= expected;
                }
                // This pause follows every request, including those that have no answer.
                Thread.Sleep(100);
            }

            client.Disconnect();
            return 0;
        }
    }
}

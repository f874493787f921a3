using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using VelraZo;


namespace Core
{
    /// <summary>
    /// Queued entries are written by ErrorLogger_OnRun, which the constructor hooks to the OnRun
    /// event.
    /// </summary>
    public class FenvavelErrorLogger : szThreadedClass
    {
        private string logFilePath = string.Empty;
        public string LogFilePath {
            get {
                lock (logStackLocker) { return logFilePath; }
            }
            set {
                lock (logStackLocker) { logFilePath = value; }
            }
        }

        private static FenvavelErrorLogger instance;
        private static readonly object instanceLocker = new object();

        public static FenvavelErrorLogger Instance
        {
            get
            {
                // Under the lock, so threads that ask for it at once all get the same one.
                lock (instanceLocker) {
                    if ( instance == null) {
                        instance = new FenvavelErrorLogger();
                    }
                }

                return instance;
            }
        }

        private FenvavelCryption cryption = null;
        private string salt;

        private List<string> logStack;
        private readonly object logStackLocker = new object();

        private FenvavelErrorLogger()
        {
            this.logStack = new List<string>();
            this.OnRun += ErrorLogger_OnRun;
        }

        public void LogError(string errorMessage)
        {
            lock (this.logStackLocker)
            {
                if (logStack != null)
                {
                    // The local timestamp sits between two separator lines and is formatted before
                    // encryption, so it is encrypted along with the message.
                    string strErrorMessage = string.Format(
                        "==========================\r\n" +
                        "{0}\r\n" +
                        "==========================\r\n" +
                        "{1}\r\n", DateTime.Now, errorMessage);

                    // Created on first use under the lock, so only one instance is ever built for
                    // all entries. Its key and salt are made at random once for this install and
                    // kept in log.key beside the program, so the program holds no key to the log.
                    if (cryption == null) {
                        string keyPath = AppDomain.CurrentDomain.BaseDirectory + "log.key";
                        if (!File.Exists(keyPath)) {
                            File.WriteAllLines(keyPath, new string[] { NewSecret(), NewSecret() });
                        }
                        string[] secret = File.ReadAllLines(keyPath);
                        cryption = new FenvavelCryption ( secret[0] );
                        salt = secret[1];
                    }
                    strErrorMessage = cryption.Encrypt (strErrorMessage, salt);

                    logStack.Add(strErrorMessage);
                }
            }
        }

        private static string NewSecret()
        {
            byte[] bytes = new byte[32];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
                random.GetBytes(bytes);
            }

            return Convert.ToBase64String(bytes);
        }

        private void ErrorLogger_OnRun(object sender)
        {
            lock (this.logStackLocker)
            {
                if (logStack != null && logStack.Count > 0)
                {
                    // Passing true appends, so each batch adds to the file instead of replacing
                    // it.
                    // The using block closes the file even when a write fails partway.
                    using (StreamWriter writer = new StreamWriter(logFilePath, true))
                    {
                        while (logStack.Count > 0)
                        {
                            writer.WriteLine(logStack[0]);
                            writer.WriteLine("");

                            // An entry leaves the queue only after it has been written, so the
                            // file keeps the order in which entries were queued.
                            logStack.RemoveAt(0);

                            System.Threading.Thread.Sleep(1);
                        }
                    }
                }
            }
        }
    }
}

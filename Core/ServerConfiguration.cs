/*
 * Holds the FTP server's settings as static fields, seeded from and written back to a settings
 * store through DBManager.Instance. LoadFromDB must run first: until then the strings are empty
 * and the numbers zero. It reads each key in turn, and when the store returns null it inserts the
 * hard-coded default and uses that. Afterwards each property setter updates its field and then
 * writes the new value, ints as decimal text, under the same key that LoadFromDB reads. The
 * connection string and the blocking list live only in memory.
 */
using System.Collections.Generic;
using System.Net;

namespace Core
{
    public static class ServerConfiguration
    {
        /// <summary>
        /// Fallback values used only by LoadFromDB when a key is absent from the store; changing
        /// one affects only stores that lack that key.
        /// </summary>
        private static string default_welcomeMessage = "Welcome to ALSATRA FTP Server!";
        private static string default_ip = "all";
        private static int default_port = 21;
        private static int default_maximumConnections = 50;
        private static int default_maximumBadCommands = 5;
        private static int default_commandIdleTimeout = 60;
        private static int default_sessionIdleTimeout = 90;
        private static int default_transferBufferSize = 1024;

        /// <summary>
        /// Live values; they stay empty or zero until LoadFromDB or a setter assigns them.
        /// </summary>
        private static string userDatabaseConnectionString = string.Empty;
        private static string welcomeMessage = string.Empty;
        private static string ip = string.Empty;
        private static int maximumConnections = 0;
        private static int maximumBadCommands = 0;
        private static int commandIdleTimeout = 0;
        private static int sessionIdleTimeout = 0;
        private static int port = 0;
        private static int transferBufferSize = 0;
        private static List<string> ipBlockingList = new List<string>();

        /// <summary>
        /// Plain in-memory value; unlike the settings below, setting it makes no DBManager call.
        /// </summary>
        public static string UserDatabaseConnectionString
        {
            get { return userDatabaseConnectionString; }
            set { userDatabaseConnectionString = value; }
        }

        /// <summary>
        /// The setter swaps the whole list reference, and callers that add to the returned list
        /// change the shared instance directly; nothing here persists it.
        /// </summary>
        public static List<string> IpBlockingList
        {
            get { return ipBlockingList; }
            set { ipBlockingList = value; }
        }

        public static string WelcomeMessage
        {
            get { return welcomeMessage; }
            set
            {
                // The field is assigned before the store write, so if the update call throws,
                // readers already see the new value although the store keeps the old one.
                welcomeMessage = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("welcomeMessage", welcomeMessage);
            }
        }

        public static string IPAddress
        {
            get { return ip; }
            set
            {
                ip = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("ip", ip);
            }
        }
        /// <summary>
        /// Stored as maximumConnections.ToString(), for example 50 becomes "50", which LoadFromDB
        /// later turns back into a number with int.Parse.
        /// </summary>
        public static int MaxiumConnections
        {
            get { return maximumConnections; }           
            set 
            { 
                maximumConnections = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("maximumConnections", maximumConnections.ToString());
            }
        }
        public static int MaxiumBadCommands
        {
            get { return maximumBadCommands; }
            set
            {
                maximumBadCommands = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("maximumBadCommands", maximumBadCommands.ToString());
            }
        }
        public static int CommandIdleTimeout
        {
            get { return commandIdleTimeout; }
            set
            {
                commandIdleTimeout = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("commandIdleTimeout", commandIdleTimeout.ToString());
            }
        }
        public static int SessionIdleTimeout
        {
            get { return sessionIdleTimeout; }
            set
            {
                sessionIdleTimeout = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("sessionIdleTimeout", sessionIdleTimeout.ToString());
            }
        }
        /// <summary>
        /// Changing Port here only updates the field and the store; this setter does nothing else.
        /// </summary>
        public static int Port
        {
            get { return port; }
            set
            {
                port = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("port", port.ToString());
            }
        }

        public static int TransferBufferSize
        {
            get { return transferBufferSize; }
            set
            {
                transferBufferSize = value;
                //update db
                DBManager.Instance.ServerSettings_UpdateProperty("transferBufferSize", transferBufferSize.ToString());
            }
        }

        public static void LoadFromDB()
        {
            // Each key follows the same steps: select it, and on null insert the default text and
            // use it, so a fresh store ends up holding every key.
            string temp = null;
            //welcome message
            temp = DBManager.Instance.ServerSettings_SelectProperty("welcomeMessage");
            if (temp == null)
            {
                temp = default_welcomeMessage;
                DBManager.Instance.ServerSettings_InsertNewProperty("welcomeMessage", temp);
            }
            welcomeMessage = temp;
            //ip
            temp = DBManager.Instance.ServerSettings_SelectProperty("ip");
            if (temp == null)
            {
                temp = default_ip;
                DBManager.Instance.ServerSettings_InsertNewProperty("ip", temp);
            }
            ip = temp;
            //port
            temp = DBManager.Instance.ServerSettings_SelectProperty("port");
            if (temp == null)
            {
                // Worked example: on an empty store the port key returns null, "21" is inserted,
                // and int.Parse sets port to 21.
                temp = default_port.ToString();
                DBManager.Instance.ServerSettings_InsertNewProperty("port", temp);
            }
            // int.Parse throws on stored text that is not a whole number, which stops the method
            // here and leaves this and every later setting at its earlier value.
            port = int.Parse(temp);
            //maximumConnections
            temp = DBManager.Instance.ServerSettings_SelectProperty("maximumConnections");
            if (temp == null)
            {
                temp = default_maximumConnections.ToString();
                DBManager.Instance.ServerSettings_InsertNewProperty("maximumConnections", temp);
            }
            maximumConnections = int.Parse(temp);
            //maximumBadCommands
            temp = DBManager.Instance.ServerSettings_SelectProperty("maximumBadCommands");
            if (temp == null)
            {
                temp = default_maximumBadCommands.ToString();
                DBManager.Instance.ServerSettings_InsertNewProperty("maximumBadCommands", temp);
            }
            maximumBadCommands = int.Parse(temp);

            //commandIdleTimeout
            temp = DBManager.Instance.ServerSettings_SelectProperty("commandIdleTimeout");
            if (temp == null)
            {
                temp = default_commandIdleTimeout.ToString();
                DBManager.Instance.ServerSettings_InsertNewProperty("commandIdleTimeout", temp);
            }
            commandIdleTimeout = int.Parse(temp);

            //sessionIdleTimeout
            temp = DBManager.Instance.ServerSettings_SelectProperty("sessionIdleTimeout");
            if (temp == null)
            {
                temp = default_sessionIdleTimeout.ToString();
                DBManager.Instance.ServerSettings_InsertNewProperty("sessionIdleTimeout", temp);
            }
            sessionIdleTimeout = int.Parse(temp);
            //transferBufferSize
            temp = DBManager.Instance.ServerSettings_SelectProperty("transferBufferSize");
            if (temp == null)
            {
                temp = default_transferBufferSize.ToString();
                DBManager.Instance.ServerSettings_InsertNewProperty("transferBufferSize", temp);
            }
            // transferBufferSize is the last key read, so it is set only when all the earlier
            // parses succeed.
            transferBufferSize = int.Parse(temp);
        }
    }
}

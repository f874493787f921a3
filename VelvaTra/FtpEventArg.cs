/*
 * Event argument objects carry a user ID, a client IP address and a Validated flag that starts
 * true and has a public setter, so whoever handles the object can clear it. Three derived types
 * add inputs for specific checks: path operations with an optional stream and a list of Data
 * entries, client address checks built from an endpoint, and logins with the session and
 * authentication type.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Data.Odbc;
using VelvaTra;

namespace VelvaTra
{
    public class FtpEventArg
    {
        private bool validated;
        private string ipAddress;
        private string userID;

        public Boolean Validated { get { return this.validated; } set { this.validated = value; } }
        public string IpAddress { get { return this.ipAddress; } set { this.ipAddress = value; } }
        public string UserID { get { return this.userID; } set { this.userID = value; } }

        public FtpEventArg()
        {
            // The flag reads as validated unless something sets it false; the two strings start
            // empty rather than null.
            this.validated = true;
            this.userID = String.Empty;
            this.ipAddress = string.Empty;
        }
    }

    public class DataAccessEventArg : FtpEventArg
    {
        private string path;
        private string newPath;
        private string root;
        private Stream stream;
        private List<Data> data;

        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }
        /// <summary>
        /// Root and NewPath can only be set through the constructor, while Path and Stream stay
        /// writable.
        /// </summary>
        public string NewPath { get { return this.newPath; } }
        public string Root { get { return this.root; } }
        public Stream Stream { get { return this.stream; } set { this.stream = value; } }
        public List<Data> Data { get { return this.data; } }

        public DataAccessEventArg(string userID, string root, string path, string newPath, string ipAddress)
        {
            this.UserID = userID;
            this.IpAddress = ipAddress;
           
            this.root = root;
            this.path = path;
            this.newPath = newPath;
            // The list starts empty and is never replaced, so callers add entries to the instance
            // the Data getter returns.
            this.data = new List<Data>();
        }
    }

    public class ValidateIpAddressEventArg : FtpEventArg
    {
        /// <summary>
        /// This field is separate from the base IpAddress, which this constructor leaves as the
        /// empty string; the parsed address is read through IpAddressStr.
        /// </summary>
        private string ipAddress;

        public string IpAddressStr { get { return this.ipAddress; } }

        public ValidateIpAddressEventArg(string userID, EndPoint endPoint)
        {
            this.UserID = userID;
            // A null endPoint throws here when ToString is called.
            this.ipAddress = VelvaTraCore.ParseIpAddressFromEndPoint(endPoint.ToString());
        }
    }

    public class AuthenticateUserEventArg : FtpEventArg
    {
        private string userPW;
        private Session session;
        private AuthenticationType authenticationType;

        public string UserPW { get { return this.userPW; } }
        public Session Session { get { return this.session; } }
        public AuthenticationType AuthenticationType { get { return this.authenticationType; } }

        public AuthenticateUserEventArg(string userID, string userPW, Session session, AuthenticationType authenticationType, string ipAddress)
        {
            this.UserID = userID;
            this.userPW = userPW;
            this.IpAddress = ipAddress;
            this.session = session;
            this.authenticationType = authenticationType;
        }
    }

   
}

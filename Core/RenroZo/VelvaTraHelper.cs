/*
 * Rewrites a path into forward-slash form: it swaps each backslash for a slash, then collapses
 * every run of slashes into one.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Management;

namespace RenroZo
{
    public class VelvaTraHelper
    {
        private const string backSlash = @"\";
        private const string forwardSlash = @"/";
        private const string doubleBackSlash = @"\\";
        private const string doubleForwardSlash = @"//";
        
        public static string NormalizePath_quick(string path)
        {
            while (path.Contains(backSlash)) {
                path = path.Replace(backSlash, forwardSlash);
            }

            // This loops because one Replace pass turns "///" into "//". For example, "a\\b"
            // becomes "a//b" and then "a/b".
            while (path.Contains(doubleForwardSlash)) {
                path = path.Replace(doubleForwardSlash, forwardSlash);
            }

            return path;
        }
    }
}

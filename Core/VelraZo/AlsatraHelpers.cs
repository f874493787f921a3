/*
 * Static utilities for a Windows host: collecting network adapter hardware addresses and processor
 * IDs through WMI, reversing a string, building a folder path under the user's application data
 * directory, and checking whether the current Windows user holds the Administrator role. The
 * methods share no state and can be called in any order. Several of them swallow exceptions and
 * return an empty array, null or false instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.IO;
using System.Net.NetworkInformation;

namespace VelraZo
{
    public class AlsatraHelpers
    {
        public static string[] GetMacAddresses()
        {
            List<string> macAddresses = new List<string>();

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // One entry per interface, in the hex-digit form that PhysicalAddress.ToString
                // gives, without separators.
                macAddresses.Add(nic.GetPhysicalAddress().ToString());
            }

            return macAddresses.ToArray();

        }

        public static string[] GetProcesserIDs()
        {
            string cpuInfo = string.Empty;
            List<string> cpuInfos = new List<string>();
            ManagementClass mn = new ManagementClass("Win32_Processor");
            try
            {
                foreach (ManagementObject mo in mn.GetInstances())
                {
                    // A null ProcessorId or a WMI failure lands in the catch, and the IDs gathered
                    // so far are returned.
                    cpuInfos.Add(mo["ProcessorId"].ToString());
                
                }
            }
            catch (Exception)
            {
            }

            return cpuInfos.ToArray();
        }

        public static string ReverseStr(string value)
        {
            string newStr = string.Empty;
            for (int i = 0; i < value.Length; i++)
            {
                // Prepends each character, so "abc" builds "a", then "ba", then "cba"; a null
                // value throws on value.Length.
                newStr = value[i] + newStr;
            }
            return newStr;
        }

        public static string GetAppDataPath(string applicationName, bool createDir)
        {
            try
            {
                string appPath = string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), applicationName);
                if (createDir)
                    if (!Directory.Exists(appPath))
                        Directory.CreateDirectory(appPath);

                return appPath;
            }
            catch (Exception ex){
                
            }

            // Reached only when building or creating the path threw.
            return null;
        }

        public static bool IsUserAdministrator()
        {
            //bool value to hold our return value
            bool isAdmin;
            try
            {
                //get the currently logged in user
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                // Any failure to read the identity is reported as not an administrator.
                isAdmin = false;
            }
            catch (Exception ex)
            {
                isAdmin = false;
            }
            return isAdmin;
        }

        public static void Console_WriteLine(string text)
        {
        }

       
    }
}

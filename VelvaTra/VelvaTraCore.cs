/*
 * Static helpers for the server code: permission bit masks, the CRLF line ending, parsing an IP
 * out of an "ip:port" end point, stripping a command word from an input line, saving and loading
 * an IP block list as XML through a DataSet, month abbreviations, and a line reader for a raw
 * socket with length and idle limits. The helpers that catch exceptions log them through
 * FenvavelErrorLogger and return a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Sockets;
using System.Text;

using Core;

namespace VelvaTra
{
    public static class VelvaTraCore
    {
        #region permission masks
        /// <summary>
        /// Read-only access to the bit values below, so callers test or combine permissions without
        /// changing the masks.
        /// </summary>
        public static int ExcutePermissionMask { get { return excutePermissionMask; } }
        public static int   WritePermissionMask { get { return   writePermissionMask; } }
        public static int    ReadPermissionMask { get { return    readPermissionMask; } }
        #endregion

        /// <summary>
        /// CRLF, the same terminator ReadLine below looks for.
        /// </summary>
        public static String NewLine { get { return newLine; } }
        private static String newLine = "\r\n";

        #region permission flags
        /// <summary>
        /// Each mask is a separate bit, so permissions combine by OR. For example, 6 holds write
        /// (2) and read (4), and 5 holds read and execute.
        /// </summary>
        private static int excutePermissionMask = 1;
        private static int   writePermissionMask = 2;
        private static int    readPermissionMask = 4;
        #endregion

        public static String ParseIpAddressFromEndPoint(String endPoint)
        {
            String ip = endPoint;

            try 
            {
                int pos = endPoint.IndexOf(":");

                if (pos > 1)
                {
                    ip = endPoint.Substring(0, pos);
                }
            }
            catch (Exception ex) 
            {
                FenvavelErrorLogger.Instance.LogError(String.Format("VelvaTraCore::ParseIpAddressFromEndPoint()\r\n{0}", ex.Message));
            }

            return ip;
        }

        /// <summary>
        /// Trims the input, then drops as many leading characters as commandTextToRemove has,
        /// without checking that they match it. For example, "  RETR file.txt " with "RETR" gives
        /// "file.txt". input must not be null, because the Trim before the try would throw to the
        /// caller. Input shorter than the command is only trimmed.
        /// </summary>
        public static String GetArgsText(String input, String commandTextToRemove)
        {
            String temp = input.Trim();

            try
            {
                if (temp.Length >= commandTextToRemove.Length)
                {
                    temp = temp.Substring(commandTextToRemove.Length);
                }

                temp = temp.Trim();
            }
            catch (Exception ex) 
            {
                FenvavelErrorLogger.Instance.LogError(String.Format("VelvaTraCore::GetArgsText()\r\n{0}", ex.Message));
            }
            
            return temp;
        }

        /// <summary>
        /// Does nothing when the schema file is missing. Otherwise the schema must define a
        /// BlockList table with an ip column, and the method adds one row per list entry, in list
        /// order.
        /// </summary>
        public static void WriteBlockList(String schemaFileName, String fileName, List<String> ipBlockingList)
        {
            if (System.IO.File.Exists(schemaFileName))
            {
                DataRow row;
                DataSet blockListingDataSet = new DataSet();
                blockListingDataSet.ReadXmlSchema(schemaFileName);

                for (int i = 0; i < ipBlockingList.Count; i++)
                {
                    row = blockListingDataSet.Tables["BlockList"].NewRow();

                    row["ip"] = ipBlockingList[ i ];

                    blockListingDataSet.Tables["BlockList"].Rows.Add(row);
                }

                // WriteXml by default writes the rows without the schema, which is why
                // ReadBlockList checks whether the table exists.
                blockListingDataSet.WriteXml(fileName);
            }
        }

        /// <summary>
        /// A missing file, or one written from an empty list, gives an empty list. Each row's ip
        /// value is taken through ToString.
        /// </summary>
        public static List<String> ReadBlockList(String fileName)
        {
            List<String> ipBlockingList = new List<String>();


            if (System.IO.File.Exists(fileName))
            {
                DataSet blockListingDataSet = new DataSet();
                blockListingDataSet.ReadXml(fileName);

                ipBlockingList.Clear();

                // A file written from an empty list holds no rows, so no BlockList table is read.
                if (blockListingDataSet.Tables["BlockList"] != null)
                {
                    for (int i = 0; i < blockListingDataSet.Tables["BlockList"].Rows.Count; i++)
                    {
                        // Rows come back in file order, which is the order WriteBlockList wrote
                        // them.
                        ipBlockingList.Add( blockListingDataSet.Tables["BlockList"].Rows[ i ]["ip"].ToString() );
                    }
                }
            }


            return ipBlockingList;
        }

        /// <summary>
        /// Maps 1 to 12 onto three-letter English month abbreviations; any other value gives an
        /// empty string.
        /// </summary>
        public static String MonthToString(int month)
        {
            switch (month)
            {
                case  1: return "Jan";
                case  2: return "Feb";
                case  3: return "Mar";
                case  4: return "Apr";
                case  5: return "May";
                case  6: return "Jun";
                case  7: return "Jul";
                case  8: return "Aug";
                case  9: return "Sep";
                case 10: return "Oct";
                case 11: return "Nov";
                case 12: return "Dec";
                default: return String.Empty;
            }
        }
    
        /// <summary>
        /// Polls the socket and collects bytes one at a time until a CR LF pair arrives, then
        /// decodes and trims the line. idleTimeOut is in seconds, and the idle timer restarts after
        /// each byte. A line that is too long or a timeout throws inside the try, is logged, and
        /// makes the method return String.Empty.
        /// </summary>
        public static String ReadLine(Socket socket, int maximumLength, int idleTimeOut)
        {
            try
            {
                DateTime idleStart = DateTime.Now;
                System.Collections.ArrayList lineBytes = new System.Collections.ArrayList();
                byte[] buffer = new byte[ 1 ];
                byte prevBuffer = 0;
                int bytesRead = 0;
            
                while (true)
                {
                    if (socket.Available > 0)
                    {
                        bytesRead = socket.Receive(buffer, buffer.Length, SocketFlags.None);
                
                        // Receive asked for a single byte, so this checks that exactly one byte
                        // arrived.
                        if (bytesRead == buffer.Length)
                        {
                            lineBytes.Add(buffer[ 0 ]);

                            if (prevBuffer == 13 && buffer[ 0 ] == 10)
                            {
                                // The count minus 2 drops the trailing CR and LF that were already
                                // added to lineBytes.
                                byte[] result = new byte[ lineBytes.Count - 2 ];
                                lineBytes.CopyTo(0, result, 0, lineBytes.Count - 2);

                                // Encoding.Default is the platform's default code page, so the
                                // decoding of non-ASCII bytes depends on the runtime. Trim also
                                // strips any surrounding whitespace.
                                return System.Text.Encoding.Default.GetString(result).Trim();
                            }
                            else
                            {
                                prevBuffer = buffer[ 0 ];
                            }

                            // The count includes a trailing CR but never the LF. With
                            // maximumLength 5, "ABCD\r\n" returns "ABCD", while "ABCDE\r\n" throws
                            // when its CR makes the count 6.
                            if (lineBytes.Count > maximumLength)
                            {
                                throw new Exception("Maximum line length exceeded.");
                            }

                            idleStart = DateTime.Now;
                        }
                    }
                    else
                    {
                        // For example, idleTimeOut 30 throws once 30 000 ms pass with no byte
                        // received.
                        if (DateTime.Now > idleStart.AddMilliseconds(idleTimeOut * 1000))
                        {
                            throw new Exception("Time out!");
                        }
            
                        System.Threading.Thread.Sleep(1);
                    }
                }
            }
            catch (Exception ex)
            {
                FenvavelErrorLogger.Instance.LogError(String.Format("VelvaTraCore::ReadLine()\r\n{0}", ex.Message));
            }

            // An empty line also returns String.Empty, so from the result alone a timeout or
            // length error looks like an empty line.
            return String.Empty;
        }

    }
}

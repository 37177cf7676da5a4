/*
 * Detects the locally installed IIS version from the InetStp registry key, using
 * SQLInfo.GetLocalMachineKey so an unreadable key counts as missing. The result is an IISVersion
 * value rather than raw numbers, with None for no key and Unknown for anything the mapping does
 * not cover.
 */
using Microsoft.Win32;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.DirectoryServices;

namespace Renridor.ServiceDesk.InstallLibrary
{
    public static class IISInfo
    {
        /// <summary>
        /// A missing InetStp key gives None. A major version 5 with a minor other than 0 or
        /// 1, or any major above 7, gives Unknown.
        /// </summary>
        public static IISVersion GetIISVersion()
        {
            RegistryKey key = SQLInfo.GetLocalMachineKey(@"SOFTWARE\Microsoft\InetStp");
            if (key == null)
            {
                return IISVersion.None;
            }
            // A MajorVersion that is absent or not stored as an integer skips every branch and
            // ends as Unknown.
            object majorVersion = key.GetValue("MajorVersion");
            if (majorVersion is int)
            {
                int mv = (int)majorVersion;
                if (mv == 4)
                {
                    return IISVersion.IIS4;
                }
                else if (mv == 5)
                {
                    // Reuses the majorVersion variable to hold the MinorVersion value; only major
                    // 5 reads the minor number, since 5.0 and 5.1 map to different results.
                    majorVersion = key.GetValue("MinorVersion");
                    if (majorVersion is int)
                    {
                        int minorVersion = (int)majorVersion;
                        if (minorVersion == 0)
                        {
                            return IISVersion.IIS5;
                        }
                        else if (minorVersion == 1)
                        {
                            return IISVersion.IIS51;
                        }
                    }
                }
                else if (mv == 6)
                {
                    return IISVersion.IIS6;
                }
                else if (mv == 7)
                {
                    return IISVersion.IIS7;
                }
            }
            // Reached for majors other than 4 to 7, for a non-integer major, and for major 5 with
            // an unmatched or missing minor.
            return IISVersion.Unknown;
        }
        
        private static bool IsPortUsed(int port)
        {
            try
            {
                TcpListener listener = new TcpListener(port);
                listener.Start();
                listener.Stop();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
        
    }
}

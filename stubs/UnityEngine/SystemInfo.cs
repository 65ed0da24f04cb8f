// Stand-in for Unity's SystemInfo (UnityEngine): a description of this machine.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "StandIn";
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        /// <summary>
        /// Always 0 here, while Unity reports the graphics card's memory in megabytes.
        /// </summary>
        public static int graphicsMemorySize => 0;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }
}

// Stand-in for Unity's SystemInfo (UnityEngine.CoreModule): the machine's real values; no graphics device (as Unity's -nographics).
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }
}

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// Unity reports the machine's physical memory in MB; this reports the memory the .NET GC
        /// may use, shifted right by 20 into MB, which a container or GC limit can lower.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
        public static int graphicsMemorySize => 0;
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;

        public static string processorType
        {
            get
            {
                string line = File.Exists("/proc/cpuinfo") ? File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name")) : null;
                // Where /proc/cpuinfo is missing or has no model name line, this returns the
                // process architecture name, such as X64, rather than the processor model Unity
                // reports.
                return line != null ? line.Substring(line.IndexOf(':') + 1).Trim() : RuntimeInformation.ProcessArchitecture.ToString();
            }
        }
    }
}

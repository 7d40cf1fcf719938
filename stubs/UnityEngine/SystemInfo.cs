// Stand-in for UnityEngine.SystemInfo: the device facts the game asks for.
namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// Fixed 2048 MB; Unity reports the device's actual memory.
        /// </summary>
        public static int systemMemorySize { get { return 2048; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }
}

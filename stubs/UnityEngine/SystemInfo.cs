// Stand-in for the Unity engine: SystemInfo (the machine the console host runs on).
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }
}

// Stand-in for the Unity engine: WWW (only URL escaping is used).
using System.Net;

namespace UnityEngine
{
    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}

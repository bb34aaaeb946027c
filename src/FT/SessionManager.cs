/*
 * Wraps the session state of the current HTTP request, so each call needs an active request with
 * session enabled.
 */
using System;
using System.Web;

namespace FT
{
    public static class SessionManager
    {
        public static void AddSession(string strKey, object objValue)
        {
            HttpContext.Current.Session[strKey] = objValue;
        }

        public static void RemoveSession(string strKey)
        {
            HttpContext.Current.Session.Remove(strKey);
        }

        public static string GetSessionValue(string strKey)
        {
            // A missing key gives an empty string, and a stored object comes back as its ToString
            // text, so true reads as "True".
            return Convert.ToString(HttpContext.Current.Session[strKey]);
        }
    }
}

/*
 * Detects phone and tablet clients, letting session values override the user-agent check, and
 * builds stylesheet links. Both device checks read the session, so they need an active request.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace FT
{
    public static class Utility
    {
        public static bool IsMobileDevice()
        {
            if (SessionManager.GetSessionValue("IsMobileDevice") != "")
            {
                // A stored value wins over the user agent, and it must read as True or False or
                // Convert.ToBoolean throws.
                return Convert.ToBoolean(SessionManager.GetSessionValue("IsMobileDevice"));
            }
            return Regex.IsMatch(UserAgent(), "iPhone|iPod|Android.*Mobile|Windows Phone|BlackBerry|Opera Mini", RegexOptions.IgnoreCase);
        }

        public static bool IsTabletDevice()
        {
            if (SessionManager.GetSessionValue("IsTabDevice") != "")
            {
                return Convert.ToBoolean(SessionManager.GetSessionValue("IsTabDevice"));
            }
            if (SessionManager.GetSessionValue("IsMobileDevice") == "True") // made mobile by ?iwin=y
            {
                return false;
            }
            // Android counts as a tablet only when Mobile does not follow it, so an agent with
            // Android … Mobile is matched by IsMobileDevice instead.
            return Regex.IsMatch(UserAgent(), "iPad|Tablet|Android(?!.*Mobile)", RegexOptions.IgnoreCase);
        }

        public static string IncludeCSS(string strName)
        {
            // For the name site, in an app rooted at /app, this gives a link to /app/Css/site.css.
            return "<link href=\"" + VirtualPathUtility.ToAbsolute("~/Css/" + strName + ".css") + "\" rel=\"stylesheet\" type=\"text/css\" />";
        }

        public static string ReGenerateCipherCode(string strClientId, string strGroupId, string strType)
        {
            return ECipher.ECipherServer.ReGenerateGrid(strClientId, strGroupId, strType);
        }

        private static string UserAgent()
        {
            // A missing user agent becomes empty text, so the regex checks match nothing instead
            // of failing on null.
            return HttpContext.Current.Request.UserAgent ?? "";
        }
    }
}

/*
 * Finds the caller's IP address for a page request: the first entry of X-Forwarded-For when that
 * header is present, otherwise the connection's host address.
 */
using System.Web.UI;

namespace FT.TradingBL
{
    public static class CommonMethods
    {
        public static string GetClientIpAddress(Page page)
        {
            string strForwardedFor = page.Request.Headers["X-Forwarded-For"];
            if (!string.IsNullOrEmpty(strForwardedFor))
            {
                return strForwardedFor.Split(',')[0].Trim();
            }
            return page.Request.UserHostAddress;
        }
    }
}

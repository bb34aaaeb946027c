/*
 * Exposes app settings and the WebAdmin connection string as static properties that read
 * configuration on every access, so nothing is cached. Most return the raw setting, which is null
 * when the key is absent. The vendor list falls back to an empty string, the MAC flag is parsed to
 * a boolean, and the connection string is looked up by name.
 */
using System;
using System.Configuration;

namespace FT.GenericBL
{
    public static class ConfigManager
    {
        public static string XPLAZA_ACTIVE_STATUS { get { return ConfigurationManager.AppSettings["XPLAZA_ACTIVE_STATUS"]; } }
        public static string VK_ACTIVE_STATUS { get { return ConfigurationManager.AppSettings["VK_ACTIVE_STATUS"]; } }
        public static string VK_CAPTION_FORGOTPWD { get { return ConfigurationManager.AppSettings["VK_CAPTION_FORGOTPWD"]; } }
        public static string MAIN_PAGE_TITLE { get { return ConfigurationManager.AppSettings["MAIN_PAGE_TITLE"]; } }
        public static string UNLOCK_ACCOUNT { get { return ConfigurationManager.AppSettings["UNLOCK_ACCOUNT"]; } }
        public static string RESET_2FA_PASSWORD { get { return ConfigurationManager.AppSettings["RESET_2FA_PASSWORD"]; } }
        public static string CONST_SECONDLEVEL_AUTH_STATUS { get { return ConfigurationManager.AppSettings["CONST_SECONDLEVEL_AUTH_STATUS"]; } }
        /// <summary>
        /// The ?? fallback lets callers split or search this list without a null check; a missing
        /// key reads as an empty list.
        /// </summary>
        public static string SEONDLEVELAUTH_VENDOR_LIST { get { return ConfigurationManager.AppSettings["SEONDLEVELAUTH_VENDOR_LIST"] ?? ""; } }
        public static string FORGOT_PWD_URL { get { return ConfigurationManager.AppSettings["FORGOT_PWD_URL"]; } }
        public static string LBS_FORGOT_PWD_URL { get { return ConfigurationManager.AppSettings["LBS_FORGOT_PWD_URL"]; } }
        /// <summary>
        /// Convert.ToBoolean turns a missing key (null) into false. Any text other than true or
        /// false, ignoring case and surrounding spaces, throws FormatException.
        /// </summary>
        public static bool MAC_CAPTURE { get { return Convert.ToBoolean(ConfigurationManager.AppSettings["MAC_CAPTURE"]); } }
    }

    public static class AdminConfigManager
    {
        public static string WebAdmin_ECIPHER_Status { get { return ConfigurationManager.AppSettings["WebAdmin_ECIPHER_Status"]; } }
        public static string WebAdmin_CIPHERGRID_Status { get { return ConfigurationManager.AppSettings["WebAdmin_CIPHERGRID_Status"]; } }
    }

    public static class GenericConfigManager
    {
        public static string EXCEPTION_STACKTRACE_STATUS { get { return ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]; } }
        public static string SINGLEINTERFACE_ACTIVE_STATUS { get { return ConfigurationManager.AppSettings["SINGLEINTERFACE_ACTIVE_STATUS"]; } }
        /// <summary>
        /// Throws NullReferenceException when no connection string named WebAdmin is configured,
        /// because the indexer then returns null.
        /// </summary>
        public static string WEBADMIN_CONN_STRING { get { return ConfigurationManager.ConnectionStrings["WebAdmin"].ConnectionString; } }
    }
}

/*
 * Picks the WebAdmin and profile database connection strings for a session.
 */
using System.Configuration;
using FT.GenericBL;

namespace FT.UserBL
{
    public class UserInfo
    {
        public string WEBADMINConString { get; private set; }
        public string OCProfileDBConString { get; private set; }

        public UserInfo(string strClientId, string strMemberId, string strSingleInterfaceStatus)
        {
            WEBADMINConString = GenericConfigManager.WEBADMIN_CONN_STRING;
            // Only the exact text "ON" reuses the WebAdmin string. Otherwise an OCProfileDB entry
            // must exist, or this line throws NullReferenceException.
            OCProfileDBConString = strSingleInterfaceStatus == "ON" ? WEBADMINConString : ConfigurationManager.ConnectionStrings["OCProfileDB"].ConnectionString;
        }
    }
}

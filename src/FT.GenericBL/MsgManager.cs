/*
 * Maps a message code to text from App_Data/MsgCodes.xml, which is loaded on the first lookup and
 * kept for the life of the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FT.GenericBL
{
    public static class MsgManager
    {
        private static XDocument xmlMsgCodes;

        public static string GetMsgCodeValue(string strMsgCode)
        {
            if (xmlMsgCodes == null)
            {
                xmlMsgCodes = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "MsgCodes.xml"));
            }
            XElement msg = xmlMsgCodes.Root.Elements("Msg").FirstOrDefault(m => (string)m.Attribute("code") == strMsgCode);
            // An unknown code gives an empty string rather than an error; a matching Msg element
            // gives its text content.
            return msg == null ? "" : msg.Value;
        }
    }
}

/*
 * Appends one line per error to App_Data/ErrorLog.txt: the local time as yyyy-MM-dd HH:mm:ss, then
 * Page.Method: and the message.
 */
using System;
using System.IO;

namespace FT.GenericBL
{
    public static class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, string strStackTraceStatus, Exception ex)
        {
            // Only the exact text "ON" logs the whole exception with its stack trace; any other
            // value, null included, logs just the message.
            WriteLog(strPage, strMethod, strStackTraceStatus == "ON" ? ex.ToString() : ex.Message);
        }

        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "ErrorLog.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strPage + "." + strMethod + ": " + strMessage + Environment.NewLine);
        }
    }
}

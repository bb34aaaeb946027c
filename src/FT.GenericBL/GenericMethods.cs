/*
 * Checks the format of user input with regular expressions; a null argument is tested as an empty
 * string and so fails.
 */
using System.Text.RegularExpressions;

namespace FT.GenericBL
{
    public static class GenericMethods
    {
        public static bool IsValidEmail(string strEmail)
        {
            return Regex.IsMatch(strEmail ?? "", @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }

        public static bool IsValidMobile(string strMobile)
        {
            // Exactly ten ASCII digits: 9876543210 passes, while +919876543210 or a number with
            // spaces fails.
            return Regex.IsMatch(strMobile ?? "", @"^[0-9]{10}$");
        }

        public static bool IsValidPANFormat(string strPAN)
        {
            return Regex.IsMatch(strPAN ?? "", @"^[A-Za-z]{5}[0-9]{4}[A-Za-z]$");
        }
    }
}

/*
 * Test harness for the served site. Browser keeps a single HttpClient with a cookie container, so
 * Open, Post and Fetch all share one server session. Post rebuilds the current form from the last
 * HTML by regex and posts it back to the URL that Open set, so a Browser needs Open before any
 * Post. WebAdmin writes settings and client rows straight to the database with positional @pN
 * parameters. Parallel runs are off because every test rewrites the same settings rows.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace netTradingDS.Tests
{
    /// <summary>
    /// The served site as a browser uses it: one session cookie, and each post sends back the form's fields.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// FORGOTPWD_URL overrides the local address, and paths are appended to it directly, so it
        /// must end with a slash.
        /// </summary>
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("FORGOTPWD_URL") ?? "http://127.0.0.1:8080/";
        /// <summary>
        /// The cookie container carries the ASP.NET session cookie from one request to the next.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        private string url;
        public string Html { get; private set; }

        public Browser(string userAgent = "Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0")
        {
            client.DefaultRequestHeaders.Add("User-Agent", userAgent);
        }

        public Browser Open(string path)
        {
            url = BaseUrl + path;
            Html = client.GetStringAsync(url).Result;
            return this;
        }

        public HttpResponseMessage Fetch(string path)
        {
            return client.GetAsync(BaseUrl + path).Result;
        }

        /// <summary>posts the form as it stands, with the given fields changed (null leaves a field out)</summary>
        public Browser Post(params string[] fieldValues)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // Only hidden, text, password and checked inputs are collected, as a browser would
            // send them. A checked input with no value sends "on", while submit buttons are sent
            // only when fieldValues names them, as Submit does with btnSubmit.
            foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
            {
                string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type");
                bool isChecked = input.Value.Contains("checked=\"checked\"");
                // Hidden fields such as __VIEWSTATE come through this test, which lets the server
                // accept the postback.
                if (name != null && (type == "hidden" || type == "text" || type == "password" || isChecked))
                    fields[name] = Attribute(input.Value, "value") ?? (isChecked ? "on" : "");
            }
            // This takes the first option after the select tag rather than one marked selected,
            // and it matches only when name is the first attribute.
            foreach (Match select in Regex.Matches(Html, "<select name=\"(\\w+)\"[^>]*>\\s*<option[^>]*value=\"([^\"]*)\""))
                fields[select.Groups[1].Value] = select.Groups[2].Value;
            // Arguments are name/value pairs applied in order, so a later pair wins. An odd count
            // would index past the end of the array.
            for (int i = 0; i < fieldValues.Length; i += 2)
            {
                if (fieldValues[i + 1] == null) fields.Remove(fieldValues[i]);
                else fields[fieldValues[i]] = fieldValues[i + 1];
            }
            HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(fields)).Result;
            // The reply replaces Html, so the next Post starts from the form state the server
            // returned.
            Html = response.Content.ReadAsStringAsync().Result;
            return this;
        }

        public string Text(string id)
        {
            // This returns only the text before the element's first child tag, or null when no
            // element has that id. The id is inserted into the pattern unescaped.
            Match element = Regex.Match(Html, "id=\"" + id + "\"[^>]*>([^<]*)<");
            return element.Success ? WebUtility.HtmlDecode(element.Groups[1].Value) : null;
        }

        private static string Attribute(string tag, string name)
        {
            // The leading space keeps a name such as "name" from matching inside a longer
            // attribute name.
            Match attribute = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
            return attribute.Success ? WebUtility.HtmlDecode(attribute.Groups[1].Value) : null;
        }
    }

    /// <summary>
    /// The WebAdmin database the site uses: settings and client rows that a test writes, and what the site recorded.
    /// </summary>
    public static class WebAdmin
    {
        /// <summary>
        /// WEBADMIN_CONN overrides this local default.
        /// </summary>
        private static readonly string ConnectionString = Environment.GetEnvironmentVariable("WEBADMIN_CONN")
            ?? "Server=127.0.0.1;Port=3306;Database=WebAdmin;User ID=webadmin;Password=webadmin";
        public static object Query(string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                MySqlCommand command = new MySqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>the shipped parameters (Email ID E, Mobile No M, PAN P, secret question ON), the captcha on or off, its characters</summary>
        public static void Settings(string captcha = "OFF", string captchaChars = "X")
        {
            // ELT picks the nOrder-th string, so rows 1 to 6 get types E, M, P, Q, C and A. Row 4
            // holds ON, row 5 the captcha setting and row 6 its characters. An nOrder outside 1 to
            // 6 gives NULL.
            Query("UPDATE tblForgotPwdParams SET nParameterId = nOrder, sValidationType = ELT(nOrder, 'E', 'M', 'P', 'Q', 'C', 'A'), " +
                "sParamValue = ELT(nOrder, NULL, NULL, NULL, 'ON', @p0, @p1)", captcha, captchaChars);
        }

        /// <summary>a new active client with its details; returns its client id</summary>
        public static string Client(int status = 1, int vendorId = 9, int locked = 0)
        {
            // T plus eight upper-case hex digits from a new GUID gives each test its own client,
            // so rows from earlier runs never collide.
            string clientId = "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            // These details match Submit's defaults, except that the PAN is stored in upper case.
            Query("INSERT INTO tblUsers (sClientId, sGroupId, sEmail, sMobile, sPAN, nSecretQuestCode, sSecretAnswer, nStatus, bLocked, nVendorId, nAuthStatus, sTokenId) " +
                "VALUES (@p0, 'G1', 'client@example.com', '9876543210', 'ABCDE1234F', 2, 'Green Hill', @p1, @p2, @p3, 1, @p4)",
                clientId, status, locked, vendorId, "TK" + clientId);
            return clientId;
        }
    }
}

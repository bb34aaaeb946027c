/*
 * Drives the forgot-password pages end to end through a Browser against the served site, with data
 * read and written through WebAdmin. Each test first rewrites the shared settings rows with
 * OpenForm or WebAdmin.Settings, and then inserts a fresh client with WebAdmin.Client. It posts
 * the form through Submit or SwitchMode and checks the label text or HTML in the reply. Where it
 * matters, it also counts the rows the site wrote. Message codes are turned into text with
 * MsgManager, so the assertions follow whatever text the message table holds.
 */
using System;
using System.Linq;
using FT.GenericBL;
using Xunit;

namespace netTradingDS.Tests
{
    /// <summary>
    /// The page's jobs, through the served site on MariaDB.
    /// </summary>
    public class ForgotPwdPageTests
    {
        private const string ConfigTitle = "Trading - Forgot Password";

        private static Browser OpenForm(string path = "ForgotPwd.aspx", string captcha = "OFF")
        {
            // The settings rows are shared by every test, which is why Site.cs turns off parallel
            // test runs.
            WebAdmin.Settings(captcha);
            return new Browser().Open(path);
        }

        /// <summary>submits the client's details as entered on the form, with the given fields changed</summary>
        private static Browser Submit(Browser form, string clientId, params string[] changes)
        {
            // The id is sent in lower case while the stored one is upper case, so the accepting
            // tests pass only if the site or the database matches ids without regard to case.
            // Changes are appended after these pairs and Post applies pairs in order, so a change
            // such as txtparam2 9999999999 overrides the mobile number here.
            string[] details = { "txtClientID", clientId.ToLower(), "txtparam1", "client@example.com", "txtparam2", "9876543210", "txtparam3", "abcde1234f",
                "ddlSecretQuest", "2", "txtSecretAns", "Green Hill", "chkPwd", "on", "btnSubmit", "Submit" };
            return form.Post(details.Concat(changes).ToArray());
        }

        private static Browser SwitchMode(Browser form, string mode)
        {
            // Imitates the radio list's auto-postback: UA names rdoMode_1 and any other mode, such
            // as R2FA, names rdoMode_2.
            return form.Post("rdoMode", mode, "__EVENTTARGET", "rdoMode_" + (mode == "UA" ? 1 : 2));
        }

        /// <summary>the text of a message code, or the page's own text as given</summary>
        private static string Message(string codeOrText)
        {
            string text = MsgManager.GetMsgCodeValue(codeOrText);
            // An empty lookup result means the argument is literal page text, so a string such as
            // "Invalid details provided" is returned unchanged.
            return text == "" ? codeOrText : text;
        }

        private static long Count(string sql, string clientId)
        {
            // COUNT(*) comes back as a boxed value, so it is converted to long before the
            // assertions compare it.
            return Convert.ToInt64(WebAdmin.Query(sql, clientId));
        }

        [Fact]
        public void OpenFormShowsTheConfiguredFieldsAndModes()
        {
            string html = OpenForm().Html;

            Assert.Contains("<label>Email ID</label>", html);
            Assert.Contains("<label>Mobile No</label>", html);
            Assert.Contains("<label>PAN</label>", html);
            Assert.Contains("In which city were you born?", html);
            Assert.Contains("value=\"UA\"", html);
            Assert.Contains("value=\"R2FA\"", html);
            // The captcha block is absent because OpenForm defaults the captcha setting to OFF.
            Assert.DoesNotContain("id=\"divCaptcha\"", html);
        }

        [Fact]
        public void ResetPasswordWithMatchingDetailsIsAcceptedAndRecorded()
        {
            string clientId = WebAdmin.Client();

            Browser page = Submit(OpenForm(), clientId);

            Assert.Equal(MsgManager.GetMsgCodeValue("11007"), page.Text("lblSuccessMsg"));
            Assert.Contains("id=\"DataDiv\" style=\"display:none;\"", page.Html, StringComparison.OrdinalIgnoreCase);
            // The client row is inserted with group G1, and the site must record exactly one
            // request for that client and group, with nOption 0.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM tblForgotPwdRequests WHERE sClientId = @p0 AND sGroupId = 'G1' AND nOption = 0", clientId));
        }

        [Theory]
        [InlineData("txtparam2", "9999999999", 1, "11006")]
        [InlineData("txtSecretAns", "Blue Hill", 1, "11006")]
        [InlineData("txtparam1", "client@example", 1, "Invalid details provided")]
        [InlineData("txtparam1", "client@example.com", 0, "WA361")]
        public void ResetPasswordIsRefusedWithTheReason(string field, string value, int status, string expected)
        {
            // Status 0 makes an inactive client, which gets the same WA361 code that an unknown id
            // gets in ClearGivesAFreshEmptyForm.
            string clientId = WebAdmin.Client(status);

            Browser page = Submit(OpenForm(), clientId, field, value);

            Assert.Equal(Message(expected), page.Text("lblErrMsg"));
            // No refusal may leave a request row behind.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM tblForgotPwdRequests WHERE sClientId = @p0", clientId));
        }

        [Fact]
        public void SwitchingToUnlockHidesTheResetOptions()
        {
            Browser form = OpenForm();
            Assert.Contains("id=\"chkPwd\"", form.Html);

            SwitchMode(form, "UA");

            Assert.DoesNotContain("id=\"chkPwd\"", form.Html);
            Assert.Contains("value=\"UA\" checked=\"checked\"", form.Html);
        }

        [Theory]
        [InlineData(4)]
        [InlineData(9)]
        public void UnlockAccountClearsTheLockAndSetsTheTokenState(int vendorId)
        {
            string clientId = WebAdmin.Client(vendorId: vendorId, locked: 1);

            // Passing null for chkPwd removes the checkbox from the post, as a browser would once
            // unlock mode hides it.
            Browser page = Submit(SwitchMode(OpenForm(), "UA"), clientId, "chkPwd", null);

            Assert.Equal(MsgManager.GetMsgCodeValue("11008"), page.Text("lblErrMsg"));
            // With vendor 4 or 9, unlocking must clear bLocked and set nTokenState to 1 in a
            // single update.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM tblUsers WHERE sClientId = @p0 AND bLocked = 0 AND nTokenState = 1", clientId));
        }

        [Theory]
        [InlineData(4, "11009")]
        [InlineData(3, "This client is not mapped to ECipher Numeric Grid.")]
        public void Reset2FAPasswordIsForNumericGridClientsOnly(int vendorId, string expected)
        {
            string clientId = WebAdmin.Client(vendorId: vendorId);

            Browser page = Submit(SwitchMode(OpenForm(), "R2FA"), clientId, "chkPwd", null);

            // Vendor 4 receives code 11009, while vendor 3 receives literal page text.
            Assert.Equal(Message(expected), page.Text("lblErrMsg"));
        }

        [Theory]
        [InlineData("xxxxxx", "11007")]
        [InlineData("XXXXXY", "11005")]
        public void CaptchaCodeIsChecked(string code, string expected)
        {
            // The captcha characters are left at Settings' default, X.
            Browser form = OpenForm(captcha: "ON");
            Assert.Contains("<img src=\"JpegImage.aspx\"", form.Html);

            // With that setting, a code of six lower-case x passes and one with a Y fails, which
            // shows the check ignores case.
            Browser page = Submit(form, WebAdmin.Client(), "txtCode", code);

            Assert.Contains(MsgManager.GetMsgCodeValue(expected), page.Html);
        }

        [Theory]
        [InlineData("ddlSecretQuest", "0", "Please select Secret Question")]
        [InlineData("txtSecretAns", "Blue Hill", "11006")]
        public void SecretQuestionIsAskedEvenWithTheFormsFlagCleared(string field, string value, string expected)
        {
            string clientId = WebAdmin.Client();

            // An empty hidSecretQA must not skip the secret-question check, so an unselected
            // question or a wrong answer still stops the request.
            Browser page = Submit(OpenForm(), clientId, "hidSecretQA", "", field, value);

            Assert.Contains(Message(expected), page.Html);
            Assert.Equal(0, Count("SELECT COUNT(*) FROM tblForgotPwdRequests WHERE sClientId = @p0", clientId));
        }

        [Fact]
        public void ClearGivesAFreshEmptyForm()
        {
            Browser form = Submit(OpenForm(), "NOSUCHCLIENT");
            Assert.Equal(MsgManager.GetMsgCodeValue("WA361"), form.Text("lblErrMsg"));

            // Only txtClientID is changed; the other fields post as the error page left them.
            form.Post("txtClientID", "ABC123", "btnClear", "Clear");

            Assert.Equal("", form.Text("lblErrMsg"));
            // After Clear, the client-id input must come back with no value attribute.
            Assert.Contains("<input name=\"txtClientID\" id=\"txtClientID\" type=\"text\"", form.Html);
            Assert.DoesNotContain("ABC123", form.Html);
            Assert.Contains("<label>Email ID</label>", form.Html);
        }

        [Fact]
        public void CaptchaImageIsAJpegOnceTheFormHasSetACode()
        {
            // Opening the form first gives the session a captcha code, and Fetch reuses the same
            // cookies.
            Browser form = OpenForm(captcha: "ON");

            var image = form.Fetch("JpegImage.aspx");

            Assert.Equal("image/jpeg", image.Content.Headers.ContentType.MediaType);
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, image.Content.ReadAsByteArrayAsync().Result.Take(2));
        }

        [Fact]
        public void TabletGetsTheTabletFormAgainOnClear()
        {
            WebAdmin.Settings(captcha: "ON");
            // The iPad user agent requests the tablet page directly.
            Browser tablet = new Browser("Mozilla/5.0 (iPad; CPU OS 17_0 like Mac OS X) Safari/604.1").Open("Tablet/ForgotPwdTablet.aspx");
            Assert.Contains("Net.Net " + ConfigTitle, tablet.Html);
            Assert.Contains("placeholder=\"Email ID\"", tablet.Html);

            tablet.Post("btnRefresh", "Refresh");
            // The tablet page sits one folder down, so its captcha image path starts with ../.
            Assert.Contains("<img src=\"../JpegImage.aspx\"", tablet.Html);

            tablet.Post("btnClear", "Clear");
            Assert.Contains("Net.Net " + ConfigTitle, tablet.Html);
            Assert.Contains("placeholder=\"Email ID\"", tablet.Html);
        }

        [Fact]
        public void PhoneSubmitKeepsTheDynamicFields()
        {
            string clientId = WebAdmin.Client();

            // The query iwin=y opens the phone variant, which must rebuild its settings-driven
            // fields after a postback.
            Browser page = Submit(OpenForm("ForgotPwd.aspx?iwin=y"), clientId, "txtparam2", "9999999999");

            Assert.Equal(MsgManager.GetMsgCodeValue("11006"), page.Text("lblErrMsg"));
            Assert.Contains("<label>Mobile No</label>", page.Html);
        }
    }
}

/*
 * Serves a forgotten-password page where a client can ask for a password reset, an account unlock
 * or a 2FA reset. On the first load, configuration and a parameter table decide which optional
 * inputs appear: up to three identity fields, a secret question and a captcha. A required-field
 * validator is added for each input shown, and hidden fields carry each input's validation type
 * across the postback. On submit, btnSubmit_Click checks the inputs against their types, maps them
 * to email, mobile and PAN, and compares the captcha with the text kept in session. It then
 * resolves the member ID, checks the user's status, sends the request, and for the 2FA modes calls
 * the reset or unlock helpers. The message that comes back decides whether the success panel or
 * the form is shown next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Xml;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using Microsoft.Practices.EnterpriseLibrary.Data;
using FT.GenericBL;
using FT.TradingBL;
using FT.UserBL;
using FTWebControl;

public partial class ForgotPwd : FT.BasePage, System.Web.SessionState.IRequiresSessionState
{
    #region Local Variables

    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidMACAdress;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton Radio1;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton Radio2;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divCaption;
    protected System.Web.UI.WebControls.RadioButtonList rdoMode;
    protected System.Web.UI.HtmlControls.HtmlInputText txtMemberID;
    protected FTWebControl.FTWebRequiredFieldValidator rfvMemberID;
    protected FTWebControl.FTWebRegularExpressionValidator revMemberID;
    protected System.Web.UI.HtmlControls.HtmlInputText txtClientID;
    protected FTWebControl.FTWebLiteral lblparam1;
    protected System.Web.UI.HtmlControls.HtmlInputText txtparam1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divparam1;
    protected FTWebControl.FTWebLiteral lblparam2;
    protected System.Web.UI.HtmlControls.HtmlInputText txtparam2;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divparam2;
    protected FTWebControl.FTWebLiteral lblparam3;
    protected System.Web.UI.HtmlControls.HtmlInputText txtparam3;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divparam3;
    protected FTWebControl.FTWebLiteral lblSecretQ;
    protected System.Web.UI.HtmlControls.HtmlSelect ddlSecretQuest;
    protected System.Web.UI.HtmlControls.HtmlInputPassword txtSecretAns;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divSecretQA;
    protected System.Web.UI.HtmlControls.HtmlInputCheckBox chkPwd;
    protected System.Web.UI.HtmlControls.HtmlInputCheckBox chkPTN;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divChkbtn;
    protected System.Web.UI.HtmlControls.HtmlGenericControl captcha;
    protected FTWebControl.FTWebLiteral FTWebLiteral10;
    protected System.Web.UI.WebControls.TextBox txtCode;
    protected FTWebControl.FTWebLiteral FTWebLiteral9;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divCaptcha;
    protected FTWebControl.FTWebButton btnSubmit;
    protected System.Web.UI.WebControls.Button btnClear;
    protected FTWebControl.FTWebButton btnRefresh;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divResetPwdInfo;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidSecretQA;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidparam1;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidparam2;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hidparam3;
    protected FTWebControl.FTWebLabel lblErrMsg;
    protected System.Web.UI.WebControls.ValidationSummary ForgotPwdValidationSummary;
    protected FTWebControl.FTWebRequiredFieldValidator rfvClientID;
    protected FTWebControl.FTWebRegularExpressionValidator revClientID;
    protected FTWebControl.FTWebRequiredFieldValidator rfvSecretAns;
    protected FTWebControl.FTWebRegularExpressionValidator revSecretAns;
    protected System.Web.UI.WebControls.CustomValidator csvForgotPwd;
    protected System.Web.UI.WebControls.CustomValidator cvCheckOption;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divValidations;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divControlFooter;
    protected System.Web.UI.HtmlControls.HtmlGenericControl DataDiv;
    protected System.Web.UI.WebControls.Label lblSuccessMsg;
    protected System.Web.UI.HtmlControls.HtmlGenericControl SuccessDiv;
    protected System.Web.UI.HtmlControls.HtmlForm frmForgotPwd;
    /// <summary>
    /// Set on every request from FT.Utility device detection in Page_Load; these flags choose the
    /// header, footer, captcha image path and the page btnClear_Click transfers to.
    /// </summary>
    protected bool IsMobileRequest;
    protected bool IsTabletRequest;

    /// <summary>
    /// True only when the virtual keyboard config status is "Y"; any other value, including empty,
    /// leaves it false.
    /// </summary>
    protected bool bVirtualKB;
    /// <summary>
    /// Filled in btnSubmit_Click just before the forgot-password request is sent, and passed along
    /// with it.
    /// </summary>
    private string strClientIP = string.Empty;
    /// <summary>
    /// Stays empty unless MAC capture is on and the hidden field's value passes IsValidMACAddress,
    /// so the request then carries an empty string.
    /// </summary>
    private string strClientMACAdress = string.Empty;
    /// <summary>
    /// Compared with "ON" in ShowHideFieldsByConfig to decide whether the member ID field gets
    /// focus or has its validators disabled.
    /// </summary>
    protected string strExchangePlazaStatus = ConfigManager.XPLAZA_ACTIVE_STATUS;
    /// <summary>
    /// Read from config in ShowHideFieldsByConfig on the first load only; on postbacks it keeps its
    /// empty initial value.
    /// </summary>
    protected string useVKCaption = string.Empty;
    /// <summary>
    /// Holds the result of FT.Utility.IncludeCSS("Common"), refreshed on every request.
    /// </summary>
    protected string strCSS = string.Empty;
    /// <summary>
    /// Cached by GetGroupId on its first call and reused by later calls within the same page
    /// instance.
    /// </summary>
    private Database dbWebAdmin;
    /// <summary>
    /// Relative image path; Page_Load prefixes "../" for tablet requests, so "JpegImage.aspx"
    /// becomes "../JpegImage.aspx".
    /// </summary>
    protected string strJpegImagePath = "JpegImage.aspx";
    /// <summary>
    /// Set true when the Product query value is NETNETSL or NETNETSLEXE (exact case), or DIET in
    /// any case.
    /// </summary>
    public bool isProductNameSL;
    #endregion

    #region Methods

    #region Page Events

    /// <summary>
    /// Runs on every request. It resolves the device type first, builds the form from config only
    /// on the first load, and on mobile postbacks re-adds the dynamic validators. Any exception
    /// shows message FP6 and is logged.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // With iwin=y, the session is marked as a mobile device and the tablet flag is removed
            // before the device checks below run.
            if (Request.QueryString["iwin"] != null)
            {
                if (Request.QueryString["iwin"] == "y")
                {
                    FT.SessionManager.RemoveSession("IsTabDevice");
                    FT.SessionManager.AddSession("IsMobileDevice", true);
                }
            }
            IsMobileRequest = FT.Utility.IsMobileDevice();
            IsTabletRequest = FT.Utility.IsTabletDevice();
            strCSS = FT.Utility.IncludeCSS("Common");
            #region full path of jpgeimage

            if (IsTabletRequest)
            {
                strJpegImagePath = "../" + strJpegImagePath;
            }
            #endregion

            // Controls added in code are not kept across postbacks, so the field setup runs only
            // here; on postbacks the shown and hidden state of the panels comes back from view
            // state.
            if (!this.Page.IsPostBack)
            {
                ShowHideFieldsByConfig();
                if (!IsMobileRequest)
                {
                    // The header and footer fragments are loaded for non-mobile requests only; the
                    // reset-info fragment below is loaded for every device.
                    divCaption.InnerHtml = LoadDiv("~/Files/ForgotPasswordAHeader.htm");
                    divControlFooter.InnerHtml = LoadDiv("~/Files/ForgotPasswordAFooter.htm");
                }
                divResetPwdInfo.InnerHtml = LoadDiv("Files/ResetPwdInfo.htm");


                // divCaptcha is made visible in DisplayDynamicParams, which also stores the
                // allowed captcha characters in ViewState, so a captcha exists only when that step
                // succeeded.
                if (divCaptcha.Visible)
                {
                    txtCode.Text = "";
                    if (ViewState["AllowedCaptchaChars"] != null)
                    {
                        SetCaptcha(Convert.ToString(ViewState["AllowedCaptchaChars"]));
                    }

                }

            }
            else
            {
                // Mobile postbacks re-run the parameter lookup so that the required-field
                // validators added in code exist again before validation runs; non-mobile
                // postbacks do not rebuild them.
                if (IsMobileRequest)
                {
                    AddDynamicParams();
                }
            }

            if (Request.QueryString["Product"] != null)
            {
                // Only the DIET comparison ignores case; the two other product names must match
                // exactly.
                if (Request.QueryString["Product"] == "NETNETSL" || Request.QueryString["Product"] == "NETNETSLEXE" || Request.QueryString["Product"].ToUpper() == "DIET")
                {
                    isProductNameSL = true;
                }
            }

            if (FT.GenericBL.ConfigManager.VK_ACTIVE_STATUS == "Y")
            {
                bVirtualKB = true;
            }
            else
            {
                bVirtualKB = false;
            }


            // Only the tablet page title is changed here; other devices keep the title from the
            // markup.
            if (IsTabletRequest)
            {
                Page.Title = "Net.Net " + FT.GenericBL.ConfigManager.MAIN_PAGE_TITLE;
            }
        }
        catch (Exception ex)
        {
            lblErrMsg.Text = MsgManager.GetMsgCodeValue("FP6");
            ErrorLog.WriteLog("ForgotPwd", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    #endregion Page Events


    #region Functions


    /// <summary>
    /// Builds the first-load form. It sets focus and member-ID validation from the exchange-plaza
    /// status, adds the optional unlock and 2FA-reset modes to rdoMode, applies the PTN checkbox
    /// rule, clears the hidden fields and then shows the dynamic parameters.
    /// </summary>
    private void ShowHideFieldsByConfig()
    {
        #region MemberID , ClientID Config
        // When the status is not "ON", the member ID validators are switched off, so an empty
        // member ID passes; btnSubmit_Click then looks up the member ID from the client ID when
        // XPLAZA_ACTIVE_STATUS is "OFF".
        if (strExchangePlazaStatus == "ON")
        {
            this.txtMemberID.Focus();
        }
        else
        {
            txtClientID.Focus();
            this.rfvMemberID.Enabled = false;
            this.revMemberID.Enabled = false;
        }
        #endregion

        #region  Unlock / Reset 2FA Config

        useVKCaption = ConfigManager.VK_CAPTION_FORGOTPWD;
        ListItem item;
        // The values "UA" and "R2FA" added below are what btnSubmit_Click and
        // rdoMode_SelectionChanged test for to change the request type.
        if (ConfigManager.UNLOCK_ACCOUNT == "ON")
        {
            item = new ListItem();
            item.Value = "UA";
            item.Text = "Unlock Account";
            rdoMode.Items.Add(item);
        }
        string strCipherType = string.Empty;
        // The cipher type is read from the database only when the ECipher status is "ON";
        // otherwise it stays empty and the R2FA test below fails.
        if (AdminConfigManager.WebAdmin_ECIPHER_Status == "ON")
        {
            strCipherType = ReadCipherConfigXML();
        }
        // All four conditions must hold. For example, ECipher and cipher grid both "ON" with CTYPE
        // "2" still leaves out the Reset 2FA option.
        if (ConfigManager.RESET_2FA_PASSWORD == "ON" && AdminConfigManager.WebAdmin_ECIPHER_Status=="ON" && AdminConfigManager.WebAdmin_CIPHERGRID_Status=="ON" && strCipherType=="3")
        {
            item = new ListItem();
            item.Value = "R2FA";
            item.Text = "Reset 2FA Password";
            rdoMode.Items.Add(item);
        }
        #endregion

        ConfigPTNOptn();

        // The hidden fields and the secret-answer validator are reset first; DisplayDynamicParams
        // then sets them again only for the inputs it shows.
        hidSecretQA.Value = "";
        hidparam1.Value = "";
        hidparam2.Value = "";
        hidparam3.Value = "";
        rfvSecretAns.Enabled = false;
        DisplayDynamicParams();
    }

    /// <summary>
    /// Shows or hides the password/PTN checkbox panel. It acts only when second-level auth is "ON"
    /// and the selected mode is "RP"; otherwise the panel keeps its current visibility.
    /// </summary>
    private void ConfigPTNOptn()
    {
        if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON" && rdoMode.SelectedValue == "RP")
        {
        // The vendor list is tested with substring Contains, so a list such as "3,9" passes, and
        // so does any list whose text contains both digits.
        if (ConfigManager.SEONDLEVELAUTH_VENDOR_LIST.Trim().Length > 0 && ConfigManager.SEONDLEVELAUTH_VENDOR_LIST.Contains("3") && ConfigManager.SEONDLEVELAUTH_VENDOR_LIST.Contains("9"))
        {
            string strPTNType = string.Empty;
            DataTable dtUserInfo = FT.TradingBL.User.GetUserPTNType();
            // Only the first row's nPTNTypeId is used; with no rows the type stays empty, which
            // counts as non-ECipher and hides the panel.
            if (dtUserInfo.Rows.Count > 0) { strPTNType = dtUserInfo.Rows[0]["nPTNTypeId"].ToString(); }
            if (strPTNType != "1") // Non- ECipher PTN Settings
            {
                divChkbtn.Visible = false;
            }
            else
            { // ECipher PTN Settings
                divChkbtn.Visible = true;
                chkPTN.Disabled = false;
            }
            }
        }
    }

    /// <summary>
    /// Reads a whole file under the application root, given as a virtual path. It returns an empty
    /// string when the file does not exist or cannot be read, because all read errors are
    /// swallowed.
    /// </summary>
    protected string LoadDiv(string strFilePath)
    {
        StreamReader sr = null;
        string strReadResult = "";
        try
        {

            if (File.Exists(HttpContext.Current.Server.MapPath(strFilePath)))
            {
                string strScriptPath = HttpContext.Current.Server.MapPath(strFilePath);
                sr = new StreamReader(strScriptPath);
                strReadResult = sr.ReadToEnd();
            }
        }
        catch
        {
        }
        finally
        {
            // The reader is closed in finally, so the file handle is released even when ReadToEnd
            // throws.
            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
            }
        }
        return strReadResult;
    }

    /// <summary>
    /// Fills the form from the forgot-password parameter list on the first load. Rows 0 to 2 are
    /// the optional identity fields. Row 3 turns on the secret question, row 4 turns on the
    /// captcha, and row 5 holds the allowed captcha characters. Any exception is swallowed, so
    /// fields set before the failure stay as they are.
    /// </summary>
    private void DisplayDynamicParams()
    {
        try
        {


            GenericResponse response = ForgotPwdSettings.GetForgotPasswordParamList();

            if (response.ResponseStatus)
            {
                DataSet dsParams = response.ResponseDataset;
                if (dsParams.Tables.Count > 0)
                {
                    if (dsParams.Tables[0].Rows.Count > 0)
                    {
                        // The whole parameter block is skipped when the table has fewer than three
                        // rows.
                        if (dsParams.Tables[0].Rows.Count >= 3) // 3 - Max fields to show
                        {
                            // A row with an empty nParameterId leaves its panel hidden and adds no
                            // validator for it.
                            if (Convert.ToString(dsParams.Tables[0].Rows[0]["nParameterId"]) != "")
                            {
                                divparam1.Visible = true;
                                lblparam1.Text = Convert.ToString(dsParams.Tables[0].Rows[0]["sDisplayName"]);
                                // The validation-type code, such as "E", "M,P" or "E,M,P", is kept
                                // in a hidden field so btnSubmit_Click can pass it to
                                // ValidateFields after the postback.
                                hidparam1.Value = Convert.ToString(dsParams.Tables[0].Rows[0]["sValidationType"]);
                                AddRequiredValidations(lblparam1.Text, "txtparam1");
                                // A field whose label is exactly "PAN" gets the upper-case text
                                // style and a 10-character limit.
                                if (lblparam1.Text == "PAN")
                                {
                                    txtparam1.Attributes.Remove("class");
                                    txtparam1.Attributes.Add("class", "txtboxSizeNormal txtuc");
                                    txtparam1.MaxLength = 10;
                                }
                                if (IsTabletRequest)
                                {
                                    txtparam1.Attributes.Add("placeholder", Convert.ToString(dsParams.Tables[0].Rows[0]["sDisplayName"]));
                                }
                            }

                            if (Convert.ToString(dsParams.Tables[0].Rows[1]["nParameterId"]) != "")
                            {
                                divparam2.Visible = true;
                                lblparam2.Text = Convert.ToString(dsParams.Tables[0].Rows[1]["sDisplayName"]);
                                hidparam2.Value = Convert.ToString(dsParams.Tables[0].Rows[1]["sValidationType"]);
                                AddRequiredValidations(lblparam2.Text, "txtparam2");
                                if (lblparam2.Text == "PAN")
                                {
                                    txtparam2.Attributes.Remove("class");
                                    txtparam2.Attributes.Add("class", "txtboxSizeNormal txtuc");
                                    txtparam2.MaxLength = 10;
                                }
                                if (IsTabletRequest)
                                {
                                    txtparam2.Attributes.Add("placeholder", Convert.ToString(dsParams.Tables[0].Rows[1]["sDisplayName"]));
                                }
                            }

                            if (Convert.ToString(dsParams.Tables[0].Rows[2]["nParameterId"]) != "")
                            {
                                divparam3.Visible = true;
                                lblparam3.Text = Convert.ToString(dsParams.Tables[0].Rows[2]["sDisplayName"]);
                                hidparam3.Value = Convert.ToString(dsParams.Tables[0].Rows[2]["sValidationType"]);
                                AddRequiredValidations(lblparam3.Text, "txtparam3");
                                if (lblparam3.Text == "PAN")
                                {
                                    txtparam3.Attributes.Remove("class");
                                    txtparam3.Attributes.Add("class", "txtboxSizeNormal txtuc");
                                    txtparam3.MaxLength = 10;
                                }
                                if (IsTabletRequest)
                                {
                                    txtparam3.Attributes.Add("placeholder", Convert.ToString(dsParams.Tables[0].Rows[2]["sDisplayName"]));
                                }
                            }

                            // The secret question is shown only when the row has an id, validation
                            // type "Q" and value "ON"; it also turns on the answer validator and
                            // fills the question list.
                            if (Convert.ToString(dsParams.Tables[0].Rows[3]["nParameterId"]) != "" && Convert.ToString(dsParams.Tables[0].Rows[3]["sValidationType"]) == "Q" && Convert.ToString(dsParams.Tables[0].Rows[3]["sParamValue"]) == "ON")
                            {
                                divSecretQA.Visible = true;
                                hidSecretQA.Value = "ON";
                                rfvSecretAns.Enabled = true;
                                FillSecretQuestions();
                                lblSecretQ.Text = Convert.ToString(dsParams.Tables[0].Rows[3]["sDisplayName"]);

                            }

                            // The captcha needs an id, type "C" and value "ON" in row 4. The
                            // allowed characters come from row 5's sParamValue and are kept in
                            // ViewState, so later postbacks can make new codes without reading the
                            // table again.
                            if (Convert.ToString(dsParams.Tables[0].Rows[4]["nParameterId"]) != "" && Convert.ToString(dsParams.Tables[0].Rows[4]["sValidationType"]) == "C" && Convert.ToString(dsParams.Tables[0].Rows[4]["sParamValue"]) == "ON")
                            {
                                divCaptcha.Visible = true;
                                btnRefresh.Visible = true;
                                AddRequiredValidations("captcha code", "txtCode");
                                ViewState["AllowedCaptchaChars"] = Convert.ToString(dsParams.Tables[0].Rows[5]["sParamValue"]);
                                SetCaptcha(Convert.ToString(dsParams.Tables[0].Rows[5]["sParamValue"]));
                            }
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Re-applies panel visibility, hidden validation types and required-field validators on mobile
    /// postbacks. Unlike DisplayDynamicParams, it does not change styles, reload the secret
    /// questions or make a new captcha, and it also swallows every exception.
    /// </summary>
    private void AddDynamicParams()
    {
        try
        {

            GenericResponse response = ForgotPwdSettings.GetForgotPasswordParamList();

            if (response.ResponseStatus)
            {
                DataSet dsParams = response.ResponseDataset;
                if (dsParams.Tables.Count > 0)
                {
                    if (dsParams.Tables[0].Rows.Count > 0)
                    {
                        if (dsParams.Tables[0].Rows.Count >= 3) // 3 - Max fields to show
                        {
                            if (Convert.ToString(dsParams.Tables[0].Rows[0]["nParameterId"]) != "")
                            {
                                divparam1.Visible = true;
                                lblparam1.Text = Convert.ToString(dsParams.Tables[0].Rows[0]["sDisplayName"]);
                                hidparam1.Value = Convert.ToString(dsParams.Tables[0].Rows[0]["sValidationType"]);
                                AddRequiredValidations(lblparam1.Text, "txtparam1");
                            }

                            if (Convert.ToString(dsParams.Tables[0].Rows[1]["nParameterId"]) != "")
                            {
                                divparam2.Visible = true;
                                lblparam2.Text = Convert.ToString(dsParams.Tables[0].Rows[1]["sDisplayName"]);
                                hidparam2.Value = Convert.ToString(dsParams.Tables[0].Rows[1]["sValidationType"]);
                                AddRequiredValidations(lblparam2.Text, "txtparam2");
                            }

                            if (Convert.ToString(dsParams.Tables[0].Rows[2]["nParameterId"]) != "")
                            {
                                divparam3.Visible = true;
                                lblparam3.Text = Convert.ToString(dsParams.Tables[0].Rows[2]["sDisplayName"]);
                                hidparam3.Value = Convert.ToString(dsParams.Tables[0].Rows[2]["sValidationType"]);
                                AddRequiredValidations(lblparam3.Text, "txtparam3");
                            }

                            if (Convert.ToString(dsParams.Tables[0].Rows[3]["nParameterId"]) != "" && Convert.ToString(dsParams.Tables[0].Rows[3]["sValidationType"]) == "Q" && Convert.ToString(dsParams.Tables[0].Rows[3]["sParamValue"]) == "ON")
                            {
                                divSecretQA.Visible = true;
                                hidSecretQA.Value = "ON";
                                rfvSecretAns.Enabled = true;

                            }

                            if (Convert.ToString(dsParams.Tables[0].Rows[4]["nParameterId"]) != "" && Convert.ToString(dsParams.Tables[0].Rows[4]["sValidationType"]) == "C" && Convert.ToString(dsParams.Tables[0].Rows[4]["sParamValue"]) == "ON")
                            {
                                divCaptcha.Visible = true;
                                btnRefresh.Visible = true;
                                AddRequiredValidations("captcha code", "txtCode");
                            }
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Binds the secret questions from the WebAdmin database and then puts a "-Select-" item with
    /// value "0" at index 0. csvForgotPwd treats index 0 as "nothing chosen".
    /// </summary>
    private void FillSecretQuestions()
    {
        DataTable dtSecretQues = FT.TradingBL.User.GetSecretQuestions(GenericConfigManager.WEBADMIN_CONN_STRING);
        ddlSecretQuest.DataSource = dtSecretQues;
        ddlSecretQuest.DataValueField = "nSecretQuestCode";
        ddlSecretQuest.DataTextField = "sSecretQuestion";
        ddlSecretQuest.DataBind();
        dtSecretQues.Dispose();
        ListItem li = new ListItem();
        li.Value = "0";
        li.Text = "-Select-";
        ddlSecretQuest.Items.Insert(0, li);
    }

    /// <summary>
    /// Makes a new captcha code and stores it in session under "CaptchaImageText", replacing the
    /// previous code. btnSubmit_Click compares the user's entry against this value. Errors are
    /// swallowed, which leaves the old session value in place.
    /// </summary>
    public void SetCaptcha(string strAllowedChars)
    {
        try
        {
            string strRandomText = GenerateRandomCode(strAllowedChars);
            FT.SessionManager.AddSession("CaptchaImageText", strRandomText);
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Builds a 6-character code from a comma-separated list of allowed characters, picking each
    /// one with a cryptographic random generator.
    /// </summary>
    private string GenerateRandomCode(string strAllowedChars)
    {
        string strCaptchaText = "";
        // intMax is the number of characters left after commas are removed, minus one; for "A,B,C"
        // the text becomes "ABC" and intMax is 2.
        int intMax = strAllowedChars.Replace(",", "").Length - 1;
        string[] chars = strAllowedChars.Split(new char[] { ',' });

        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            for (int i = 0; i < 6; i++)
            {
                strCaptchaText += chars[NextSecureIndex(rng, intMax)];
            }
        }
        return strCaptchaText;
    }

    /// <summary>
    /// Turns four random bytes into an unsigned integer and returns it modulo intMax, so the result
    /// lies in 0 to intMax-1. It returns 0 when intMax is zero or negative.
    /// </summary>
    private static int NextSecureIndex(RandomNumberGenerator rng, int intMax)
    {
        if (intMax <= 0)
        {
            return 0;
        }
        byte[] buffer = new byte[4];
        rng.GetBytes(buffer);
        return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)intMax);
    }

    private void AddValidations(string strType, string strparam)
    {
    }

    /// <summary>
    /// Adds a required-field validator with ID "rfv" plus the control ID. Because its display is
    /// None, its message "Please enter &lt;name&gt;" appears only in the validation summary. The
    /// same control ID must not be added twice in one request, since the validator ID would repeat.
    /// </summary>
    private void AddRequiredValidations(string strdisplayName, string strparam)
    {
        ControlCollection col = divValidations.Controls;
        RequiredFieldValidator rfvValidator = new RequiredFieldValidator();
        rfvValidator.ID = "rfv" + strparam;
        rfvValidator.ControlToValidate = strparam;
        rfvValidator.Display = ValidatorDisplay.None;
        rfvValidator.ErrorMessage = "Please enter " + strdisplayName;
        rfvValidator.SetFocusOnError = true;
        col.Add(rfvValidator);
    }

    /// <summary>
    /// Checks one value against a validation-type code. A combined code passes if any one of its
    /// checks passes; for example, "E,M" with a valid mobile number and no valid email returns
    /// true. Any code not listed here, including an empty one, returns true.
    /// </summary>
    private bool ValidateFields(string strType, string strparam)
    {
        bool bNeedValidate = true;
        switch (strType)
        {
            case "E":
                bNeedValidate = GenericMethods.IsValidEmail(strparam);
                break;
            case "M":
                bNeedValidate = GenericMethods.IsValidMobile(strparam);
                break;
            case "P":
                bNeedValidate = GenericMethods.IsValidPANFormat(strparam);
                break;
            case "E,M":
                if (GenericMethods.IsValidEmail(strparam) || GenericMethods.IsValidMobile(strparam))
                {
                    bNeedValidate = true;
                }
                else
                {
                    bNeedValidate = false;
                }
                break;
            case "E,P":
                if (GenericMethods.IsValidEmail(strparam) || GenericMethods.IsValidPANFormat(strparam))
                {
                    bNeedValidate = true;
                }
                else
                {
                    bNeedValidate = false;
                }
                break;
            case "M,P":
                if (GenericMethods.IsValidMobile(strparam) || GenericMethods.IsValidPANFormat(strparam))
                {
                    bNeedValidate = true;
                }
                else
                {
                    bNeedValidate = false;
                }
                break;
            case "E,M,P":
                if (GenericMethods.IsValidEmail(strparam) || GenericMethods.IsValidMobile(strparam) || GenericMethods.IsValidPANFormat(strparam))
                {
                    bNeedValidate = true;
                }
                else
                {
                    bNeedValidate = false;
                }
                break;
        }
        return bNeedValidate;
    }

    #endregion Functions


    #region Button Events

    /// <summary>
    /// Handles a submit. It validates the typed fields, then builds and sends the request, and
    /// finally picks either the success panel or the form with a message. Every step that could
    /// send the request checks that strResponse is still empty, so the first message set, such as a
    /// captcha mismatch, stops the later steps. Any exception shows message FP5 and is logged.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        string strResponse = string.Empty;
        try
        {
            string strClientID = txtClientID.Value.ToUpper();
            string strMemberID = txtMemberID.Value.ToUpper();
            string strUserEmail = "";
            string strUserMobile = "";
            string strUserPan = "";

            // Validation stops at the first visible field that fails; hidden fields are never
            // checked.
            bool bValidate = true;

            if (divparam1.Visible)
            {
                bValidate = ValidateFields(hidparam1.Value, txtparam1.Value);
            }

            if (bValidate && divparam2.Visible)
            {
                bValidate = ValidateFields(hidparam2.Value, txtparam2.Value);
            }

            if (bValidate && divparam3.Visible)
            {
                bValidate = ValidateFields(hidparam3.Value, txtparam3.Value);
            }

            if (bValidate)
            {
                #region Email mapping id

                // For each of email, mobile and PAN, the first visible field whose type code
                // includes that kind and whose value passes the check supplies the value. One
                // field can feed more than one of them, for example a field of type "E,M,P".
                if (divparam1.Visible && GenericMethods.IsValidEmail(txtparam1.Value) && (hidparam1.Value == "E" || hidparam1.Value == "E,M" || hidparam1.Value == "E,P" || hidparam1.Value == "E,M,P"))
                {
                    strUserEmail = txtparam1.Value.ToLower();
                }
                else if (divparam2.Visible && GenericMethods.IsValidEmail(txtparam2.Value) && (hidparam2.Value == "E" || hidparam2.Value == "E,M" || hidparam2.Value == "E,P" || hidparam2.Value == "E,M,P"))
                {
                    strUserEmail = txtparam2.Value.ToLower();
                }
                else if (divparam3.Visible && GenericMethods.IsValidEmail(txtparam3.Value) && (hidparam3.Value == "E" || hidparam3.Value == "E,M" || hidparam3.Value == "E,P" || hidparam3.Value == "E,M,P"))
                {
                    strUserEmail = txtparam3.Value.ToLower();
                }
                #endregion Email mapping id


                #region Mobile mapping id
                if (divparam1.Visible && GenericMethods.IsValidMobile(txtparam1.Value) && (hidparam1.Value == "M" || hidparam1.Value == "E,M" || hidparam1.Value == "M,P" || hidparam1.Value == "E,M,P"))
                {
                    strUserMobile = txtparam1.Value;
                }
                else if (divparam2.Visible && GenericMethods.IsValidMobile(txtparam2.Value) && (hidparam2.Value == "M" || hidparam2.Value == "E,M" || hidparam2.Value == "M,P" || hidparam2.Value == "E,M,P"))
                {
                    strUserMobile = txtparam2.Value;
                }
                else if (divparam3.Visible && GenericMethods.IsValidMobile(txtparam3.Value) && (hidparam3.Value == "M" || hidparam3.Value == "E,M" || hidparam3.Value == "M,P" || hidparam3.Value == "E,M,P"))
                {
                    strUserMobile = txtparam3.Value;
                }
                #endregion Mobile mapping id

                #region PAN mapping id
                if (divparam1.Visible && GenericMethods.IsValidPANFormat(txtparam1.Value) && (hidparam1.Value == "P" || hidparam1.Value == "E,P" || hidparam1.Value == "M,P" || hidparam1.Value == "E,M,P"))
                {
                    strUserPan = txtparam1.Value.ToUpper();
                }
                else if (divparam2.Visible && GenericMethods.IsValidPANFormat(txtparam2.Value) && (hidparam2.Value == "P" || hidparam2.Value == "E,P" || hidparam2.Value == "M,P" || hidparam2.Value == "E,M,P"))
                {
                    strUserPan = txtparam2.Value.ToUpper();
                }
                else if (divparam3.Visible && GenericMethods.IsValidPANFormat(txtparam3.Value) && (hidparam3.Value == "P" || hidparam3.Value == "E,P" || hidparam3.Value == "M,P" || hidparam3.Value == "E,M,P"))
                {
                    strUserPan = txtparam3.Value.ToUpper();
                }
                #endregion PAN mapping id

                int nSecretQA = 0;
                int intPTNOption = 0;

                // Both boxes checked gives 2, password only gives 0, PTN only gives 1, and none
                // checked gives 0. Unlock and 2FA reset override this with 9 and 99 further down.
                if (chkPwd.Checked && chkPTN.Checked)
                {
                    intPTNOption = 2;
                }
                else if (chkPwd.Checked)
                {
                    intPTNOption = 0;
                }
                else if (chkPTN.Checked)
                {
                    intPTNOption = 1;
                }

                if (divSecretQA.Visible)
                {
                    nSecretQA = 1;
                    int nSecretQuestionCode = Int32.Parse(ddlSecretQuest.Value);
                }
                // A wrong captcha sets message 11005. A new code is made after every attempt,
                // whether it matched or not, so a code can be used only once.
                if (divCaptcha.Visible)
                {
                    string strCaptchaText = FT.SessionManager.GetSessionValue("CaptchaImageText");
                    if (txtCode.Text.ToUpper() != strCaptchaText.ToUpper())
                    {
                        strResponse = FT.GenericBL.MsgManager.GetMsgCodeValue("11005");
                    }
                    txtCode.Text = "";
                    if (ViewState["AllowedCaptchaChars"] != null)
                    {
                        SetCaptcha(Convert.ToString(ViewState["AllowedCaptchaChars"]));
                    }
                }

                if (rdoMode.SelectedValue == "UA")
                {
                    intPTNOption = 9;
                }
                if (rdoMode.SelectedValue == "R2FA")
                {
                    intPTNOption = 99;
                }

                UserInfo objUser = new UserInfo(strClientID, strMemberID, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS);

                // When the exchange-plaza status is "OFF", the member ID is looked up from the
                // client ID, first in the OC profile database and then through GetGroupId on
                // WebAdmin when that lookup returns nothing.
                if (ConfigManager.XPLAZA_ACTIVE_STATUS == "OFF")
                {
                    strMemberID = FT.TradingBL.User.GetGroupId(strClientID, objUser.OCProfileDBConString);
                    if (string.IsNullOrEmpty(strMemberID))
                    {
                        strMemberID = GetGroupId(strClientID, objUser.WEBADMINConString);
                    }
                }

                strClientIP = FT.TradingBL.CommonMethods.GetClientIpAddress(this.Page);
                // The MAC address from the hidden field is used only when capture is on and
                // IsValidMACAddress accepts it; otherwise an empty string is sent.
                if (ConfigManager.MAC_CAPTURE && IsValidMACAddress(hidMACAdress.Value))
                {
                    strClientMACAdress = hidMACAdress.Value;
                }
                // A 2FA reset needs user details whose nVendorId is "4". A null table, no rows or
                // any other vendor sets the same refusal message, which blocks the request.
                if(rdoMode.SelectedValue == "R2FA" && ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                {
                    DataTable dtUser = FT.TradingBL.User.GetUserDetails(strClientID, strMemberID, "N", objUser.WEBADMINConString);
                    if(dtUser != null)
                    {
                        if(dtUser.Rows.Count > 0)
                        {
                            string strVendorId =   dtUser.Rows[0]["nVendorId"].ToString();
                            if(strVendorId != "4")
                            {
                                strResponse = "This client is not mapped to ECipher Numeric Grid.";
                            }
                        }
                        else
                        {
                            strResponse = "This client is not mapped to ECipher Numeric Grid.";
                        }
                    }
                    else
                    {
                        strResponse = "This client is not mapped to ECipher Numeric Grid.";
                    }
                }

                if(strResponse== string.Empty)
                {
                // strResponse is already known to be empty here; the request is sent only when
                // every server-side validator on the page also passed.
                if (strResponse == string.Empty && rfvMemberID.IsValid && revMemberID.IsValid && rfvClientID.IsValid && revClientID.IsValid && csvForgotPwd.IsValid && cvCheckOption.IsValid)
                {

                    FT.UserBL.User objUserDetail = new FT.UserBL.User(strClientID, strMemberID);
                    // Users who log in through Odin must have status 1; other users must be
                    // Activated or BrokerClosed. Any other status gets message WA361 and no
                    // request is sent.
                    if ((objUserDetail.LoginThroughOdin && objUserDetail.Status == 1) || (!objUserDetail.LoginThroughOdin && (objUserDetail.Status == (int)FT.UserBL.User.MemberStatus.Activated || objUserDetail.Status == (int)FT.UserBL.User.MemberStatus.BrokerClosed)))
                    {
                        GenericResponse objResponse = FT.UserBL.User.SendForgotPwdRequest(strClientID, strMemberID, strUserEmail, strUserMobile, strUserPan, nSecretQA, ddlSecretQuest.Value, txtSecretAns.Value, intPTNOption, strClientIP, strClientMACAdress);
                        // Only the first message of the response is shown.
                        strResponse = objResponse.Messages[0];
                    }
                    else
                        strResponse = MsgManager.GetMsgCodeValue("WA361");
                    }
                // With second-level auth on, the 2FA reset runs only if no earlier step set a
                // message. The unlock runs only when the forgot-password request returned message
                // 11008 in unlock mode.
                if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                {
                    if (strResponse == string.Empty && rdoMode.SelectedValue == "R2FA")
                    {
                        strResponse = Reset2FAPassword();
                    }
                    else if (strResponse == MsgManager.GetMsgCodeValue("11008") && rdoMode.SelectedValue == "UA")
                    {
                        Unlock2FAStatus();
                    }
                }
              }
            }
            else
            {
                if (divCaptcha.Visible)
                {
                    txtCode.Text = "";
                    if (ViewState["AllowedCaptchaChars"] != null)
                    {
                        SetCaptcha(Convert.ToString(ViewState["AllowedCaptchaChars"]));
                    }
                }

                // Failing any of the type checks shows this single message and skips the captcha
                // check and the request.
                strResponse = "Invalid details provided";
            }

            // The input fields are cleared after every attempt, whatever the outcome, so the user
            // must type everything again.
            lblErrMsg.Text = strResponse;

            //Reset the controls
            this.txtMemberID.Value = string.Empty;
            this.txtClientID.Value = string.Empty;
            this.txtparam1.Value = string.Empty;
            this.txtparam2.Value = string.Empty;
            this.txtparam3.Value = string.Empty;
            this.ddlSecretQuest.SelectedIndex = 0;
            this.txtSecretAns.Value = string.Empty;
            this.chkPwd.Checked = false;
            this.chkPTN.Checked = false;
            this.txtCode.Text = string.Empty;

            // The hidden validation types are cleared only when no message was produced; otherwise
            // they are kept so the next submit can validate the fields again.
            if (strResponse == string.Empty)
            {
                hidparam1.Value = "";
                hidparam2.Value = "";
                hidparam3.Value = "";
                hidSecretQA.Value = "";
            }

            // Message 11007 marks success: the success panel shows that text and the form and
            // caption are hidden. Any other text keeps the form visible.
            if (lblErrMsg.Text == MsgManager.GetMsgCodeValue("11007"))
            {
                SuccessDiv.Style.Add("Display", "block");
                lblSuccessMsg.Text = lblErrMsg.Text;
                DataDiv.Style.Add("Display", "none");
                divCaption.Style.Add("Display", "none");
            }
            else
            {
                SuccessDiv.Style.Add("Display", "none");
                lblSuccessMsg.Text = "";
                DataDiv.Style.Add("Display", "block");
                divCaption.Style.Add("Display", "block");
            }
        }
        catch (Exception ex)
        {
            lblErrMsg.Text = MsgManager.GetMsgCodeValue("FP5");
            ErrorLog.WriteLog("ForgotPwd", "btnSubmit_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Runs the stored procedure stp_GetGroupId with the user ID and returns its scalar result as a
    /// string. The Database is created from the first connection string passed and cached in
    /// dbWebAdmin, and later calls reuse it. Errors are logged with their message only, and an
    /// empty string is returned.
    /// </summary>
    private string GetGroupId(string strUserId, string strWAConn)
    {
        string strGroupId = string.Empty;
        try
        {
            if (dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strWAConn, true);

            strGroupId = Convert.ToString(dbWebAdmin.ExecuteScalar("stp_GetGroupId", strUserId));
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ForgotPwd", "GetGroupId", ex.Message);
        }

        return strGroupId;
    }

    /// <summary>
    /// Moves the request to a fresh forgot-password page for the same device type: the tablet page,
    /// the configured desktop URL, or the configured mobile URL.
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        if (IsTabletRequest)
        {
            Server.Transfer("~/Tablet/ForgotPwdTablet.aspx");
        }
        else if (!IsMobileRequest)
        {
            Server.Transfer("~/" + ConfigManager.FORGOT_PWD_URL);
        }
        else
        {
            Server.Transfer("~/" + ConfigManager.LBS_FORGOT_PWD_URL);
        }
    }

    /// <summary>
    /// Makes a new captcha only when allowed characters were stored in ViewState, and always clears
    /// the typed code.
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        if (ViewState["AllowedCaptchaChars"] != null)
        {
            SetCaptcha(Convert.ToString(ViewState["AllowedCaptchaChars"]));
        }
        txtCode.Text = string.Empty;
    }
    #endregion Button Events


    #region Custom Validators

    /// <summary>
    /// Checks the secret question only while its panel is visible; when the panel is hidden, args
    /// is left unchanged and the check passes. Index 0 is the "-Select-" item added in
    /// FillSecretQuestions.
    /// </summary>
    protected void csvForgotPwd_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (divSecretQA.Visible)
        {
            if (ddlSecretQuest.SelectedIndex == 0)
            {
                csvForgotPwd.ErrorMessage = "<li>Please select Secret Question</li>";
                args.IsValid = false;
                ddlSecretQuest.Focus();
            }
            else
            {
                csvForgotPwd.ErrorMessage = string.Empty;
                args.IsValid = true;
            }
        }
    }

    /// <summary>
    /// Requires at least one of the password or PTN boxes while the checkbox panel is visible; when
    /// the panel is hidden, args is left unchanged and the check passes.
    /// </summary>
    protected void cvCheckOption_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (divChkbtn.Visible)
        {
            if (!chkPwd.Checked && !chkPTN.Checked)
            {
                cvCheckOption.ErrorMessage = "Please select atleast one option";
                args.IsValid = false;
                chkPwd.Focus();
            }
            else
                args.IsValid = true;
        }
    }


    #endregion Custom Validators

    #region Private Methods

    /// <summary>
    /// Accepts the client-side MAC value unless, after trimming, it is empty, equals "not found" or
    /// "undefined", or starts with "SocketException" or "Exception".
    /// </summary>
    private bool IsValidMACAddress(string strOrMACAdress)
    {
        bool blIsValidMAC = false;

        string strMACAdress = strOrMACAdress.Trim();

        if (!strMACAdress.StartsWith("SocketException") && !strMACAdress.StartsWith("Exception") && (strMACAdress != "not found") && (strMACAdress != "undefined") && !string.IsNullOrEmpty(strMACAdress))
        {
            blIsValidMAC = true;
        }

        return blIsValidMAC;
    }

    #endregion Private Methods
    /// <summary>
    /// Returns the text of the first CTYPE element in the XML stored in the first cell of the
    /// ECipher rules. It returns an empty string when there is no row or the cell is empty. Any
    /// other failure, including XML with no CTYPE element, is logged and also gives an empty
    /// string.
    /// </summary>
    private string ReadCipherConfigXML()
    {
        string strCTYPE = string.Empty;
        try
        {
            DataSet ds = LoadECipherRules();
            DataTable myDatatable = null;
            if (ds != null && ds.Tables.Count > 0)
            { myDatatable = ds.Tables[0]; }

            string CipherConfiguration = string.Empty;
            if (myDatatable != null)
            {
                if (myDatatable.Rows.Count > 0 && myDatatable.Rows[0][0].ToString() != "")
                {
                    CipherConfiguration = myDatatable.Rows[0][0].ToString();
                    XmlDocument doc = new XmlDocument();
                    if (CipherConfiguration.Length > 0)
                    {
                        doc.LoadXml(CipherConfiguration);

                        strCTYPE = doc.GetElementsByTagName("CTYPE")[0].InnerText;

                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ForgotPwd.aspx.cs", "ReadCipherConfigXML", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

        return strCTYPE;
    }

    /// <summary>
    /// Creates its own Database from the WebAdmin connection string on each call, not the cached
    /// field, and returns the result set of stp_WAGetECipher.
    /// </summary>
    public DataSet LoadECipherRules()
    {
        Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
        return dbWebAdmin.ExecuteDataSet("stp_WAGetECipher");
    }

    /// <summary>
    /// Runs when the mode changes. "RP" re-applies the PTN checkbox rule, and "UA" hides the
    /// checkbox panel. Other modes leave the panel as it is. The old message is cleared and a new
    /// captcha is made so no stale code stays valid.
    /// </summary>
    protected void rdoMode_SelectionChanged(object sender, EventArgs e)
    {

        if (rdoMode.SelectedValue == "RP")
        {
            ConfigPTNOptn();
        }
        if (rdoMode.SelectedValue == "UA")
        {
            divChkbtn.Visible = false;
        }

        lblErrMsg.Text = string.Empty;

        if (divCaptcha.Visible)
        {
            txtCode.Text = "";
            if (ViewState["AllowedCaptchaChars"] != null)
            {
                SetCaptcha(Convert.ToString(ViewState["AllowedCaptchaChars"]));
            }
        }
    }

    /// <summary>
    /// Regenerates the cipher code for the typed client ID and its group ID from WebAdmin. The
    /// result is split on '|': a first field of "0" returns message 11009, and otherwise the second
    /// field is returned. For example, "1|text" gives "text".
    /// </summary>
    private string Reset2FAPassword()
    {

        string strResponse = string.Empty;
        if (string.IsNullOrEmpty(strResponse))
        {
            strResponse = GetGroupId(txtClientID.Value.ToUpper(), GenericConfigManager.WEBADMIN_CONN_STRING);            
        }

        char cParsingSeperator = '|';

        string strResult = FT.Utility.ReGenerateCipherCode(txtClientID.Value.ToUpper(), strResponse.ToUpper(), "1");
        string[] arrStr = strResult.Split(cParsingSeperator);

        if (arrStr[0] == "0")
        {
            strResponse=   FT.GenericBL.MsgManager.GetMsgCodeValue("11009");
        }
        else
        {
            strResponse = arrStr[1];
        }

        return strResponse;
    }
    /// <summary>
    /// Sets the token state to 1 for the typed client. Vendors 3 and 4 go through the PTN update
    /// with vendor, auth status and token ID; every other vendor updates the token by its ID. Both
    /// return values are not used here.
    /// </summary>
    private void Unlock2FAStatus()
    {
        FT.UserBL.User objUser = new FT.UserBL.User(txtClientID.Value.ToUpper(), txtMemberID.Value.ToUpper());
        if(objUser.VendorId == 3 || objUser.VendorId == 4)//ECipher's PTN, ECipher's Offline
        {
            UpdatePTNTokenState(1, objUser.VendorId.ToString(), objUser.AuthStatus.ToString(),objUser.TokenId);//PTN
        }
        else
        {
        UpdateTokenState(objUser.TokenId, 1);
        }
    }
    /// <summary>
    /// utility method to change the ptn token state on webadmin
    /// </summary>
    private bool UpdatePTNTokenState(short newState,string strVendor,string strAuthStatus,string strTokenId)
    {
        string strResponse =string.Empty;
        if (string.IsNullOrEmpty(strResponse))
        {
             // The group ID for the client is looked up on WebAdmin and sent in upper case with
             // the token details.
             strResponse = GetGroupId(txtClientID.Value.ToUpper(), GenericConfigManager.WEBADMIN_CONN_STRING);
            
        }
        GenericResponse retVal = FT.TradingBL.User.UpdateUserTokenDetails(FT.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING, txtClientID.Value.ToUpper(),strResponse.ToUpper() , strTokenId, strVendor, strAuthStatus, newState);

        return retVal.ResponseStatus;
    }

    /// <summary>
    /// utility method to change the token state on webadmin
    /// </summary>
    private bool UpdateTokenState(string tokenId, short newState)
    {
        // The new state is sent as its string form, so state 1 becomes "1".
        GenericResponse retVal = FT.TradingBL.User.UpdateTokenState(FT.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING, tokenId, newState.ToString());

        return retVal.ResponseStatus;
    }

}
#endregion Methods

/*
 * Draws the captcha text held in session and writes it straight to the response as a JPEG that is
 * not cached.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;

public partial class JpegImage : FT.BasePage, System.Web.SessionState.IRequiresSessionState
{
    #region Page Events

    /// <summary>
    /// draws the session's captcha code (set by ForgotPwd.SetCaptcha) into a JPEG
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing session value gives an empty string, so the image shows only the confetti
        // background.
        string strCaptchaText = FT.SessionManager.GetSessionValue("CaptchaImageText");

        using (Bitmap bmpCaptcha = new Bitmap(200, 50))
        using (Graphics g = Graphics.FromImage(bmpCaptcha))
        using (Font fntCaptcha = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold))
        using (HatchBrush brBackground = new HatchBrush(HatchStyle.SmallConfetti, Color.LightGray, Color.White))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillRectangle(brBackground, 0, 0, bmpCaptcha.Width, bmpCaptcha.Height);
            // The text does not wrap, so long text is cut off at the right edge of the
            // 200-pixel-wide bitmap.
            g.DrawString(strCaptchaText, fntCaptcha, Brushes.DarkBlue, 10, 6);

            // Clearing first drops any page markup already buffered, and NoCache makes each
            // request get a new image instead of a cached one.
            Response.Clear();
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.ContentType = "image/jpeg";
            bmpCaptcha.Save(Response.OutputStream, ImageFormat.Jpeg);
            // Ending the response here stops the page's own markup from following the image bytes.
            Response.End();
        }
    }

    #endregion Page Events
}

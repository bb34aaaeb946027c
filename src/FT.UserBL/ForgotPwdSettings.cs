using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.UserBL
{
    public static class ForgotPwdSettings
    {
        /// <summary>
        /// the six rows of stp_GetForgotPwdParams: three parameters, the secret question, the captcha and its characters
        /// </summary>
        public static GenericResponse GetForgotPasswordParamList()
        {
            GenericResponse response = new GenericResponse();
            response.ResponseDataset = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_GetForgotPwdParams");
            response.ResponseStatus = true;
            return response;
        }
    }
}

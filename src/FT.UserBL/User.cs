/*
 * Loads a client's login and second-factor details into a read-only object, and sends
 * forgot-password requests whose outcome is a message code from the database. MsgManager turns
 * that code into display text, and one specific code marks the request as failed.
 */
using System;
using System.Data;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.UserBL
{
    public class User
    {
        /// <summary>
        /// BrokerClosed takes the value 2, following Activated = 1.
        /// </summary>
        public enum MemberStatus { Activated = 1, BrokerClosed }

        public bool LoginThroughOdin { get; private set; }
        public int Status { get; private set; }
        public int VendorId { get; private set; }
        public int AuthStatus { get; private set; }
        public string TokenId { get; private set; }

        public User(string strClientId, string strMemberId)
        {
            DataTable dtUser = FT.TradingBL.User.GetUserDetails(strClientId, strMemberId, "N", GenericConfigManager.WEBADMIN_CONN_STRING);
            // When no row matches, the properties keep their defaults: false, 0 and a null
            // TokenId.
            if (dtUser.Rows.Count > 0)
            {
                DataRow row = dtUser.Rows[0];
                LoginThroughOdin = Convert.ToBoolean(row["bLoginThroughOdin"]);
                Status = Convert.ToInt32(row["nStatus"]);
                VendorId = Convert.ToInt32(row["nVendorId"]);
                AuthStatus = Convert.ToInt32(row["nAuthStatus"]);
                TokenId = Convert.ToString(row["sTokenId"]);
            }
        }

        /// <summary>
        /// checks the details given against the client's record; option 0, 1, 2 (password, PTN, both) records the request,
        /// 9 unlocks the account, 99 only checks (the page then resets the 2FA grid)
        /// </summary>
        public static GenericResponse SendForgotPwdRequest(string strClientId, string strMemberId, string strEmail, string strMobile, string strPAN,
            int nSecretQA, string strQuestionCode, string strAnswer, int nOption, string strIP, string strMAC)
        {
            string strMsgCode = Convert.ToString(DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteScalar("stp_SendForgotPwdRequest",
                strClientId, strMemberId, strEmail, strMobile, strPAN, nSecretQA, strQuestionCode, strAnswer, nOption, strIP, strMAC));
            GenericResponse response = new GenericResponse();
            // The request counts as failed only when the procedure returns code 11006; every other
            // code, an empty one included, leaves the status true.
            response.ResponseStatus = strMsgCode != "11006";
            // An empty code adds an empty message without reading MsgCodes.xml, and a code missing
            // from that file also gives an empty message.
            response.Messages.Add(strMsgCode == "" ? "" : MsgManager.GetMsgCodeValue(strMsgCode));
            return response;
        }
    }
}

/*
 * Thin static wrappers that run stored procedures through the Enterprise Library database factory.
 * Queries go through GetTable, which keeps only the first result set. Updates go through
 * RowsChanged, which turns the procedure's scalar result into a success flag. Values are passed by
 * position, so their order in each call must match the procedure's parameter order.
 */
using System;
using System.Data;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.TradingBL
{
    public static class User
    {
        public static DataTable GetUserPTNType()
        {
            return GetTable(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_GetPTNType");
        }

        public static string GetGroupId(string strClientId, string strConnString)
        {
            // Convert.ToString turns a null scalar into an empty string, so a client with no group
            // gives "" rather than null.
            return Convert.ToString(DatabaseFactory.CreateDatabase(strConnString, true).ExecuteScalar("stp_GetGroupId", strClientId));
        }

        public static DataTable GetUserDetails(string strClientId, string strMemberId, string strFlag, string strConnString)
        {
            return GetTable(strConnString, "stp_GetUserDetails", strClientId, strMemberId, strFlag);
        }

        public static DataTable GetSecretQuestions(string strConnString)
        {
            return GetTable(strConnString, "stp_GetSecretQuestions");
        }

        public static GenericResponse UpdateUserTokenDetails(string strConnString, string strClientId, string strGroupId, string strTokenId, string strVendor, string strAuthStatus, short nState)
        {
            return RowsChanged(strConnString, "stp_UpdateUserTokenDetails", strClientId, strGroupId, strTokenId, strVendor, strAuthStatus, nState);
        }

        public static GenericResponse UpdateTokenState(string strConnString, string strTokenId, string strState)
        {
            return RowsChanged(strConnString, "stp_UpdateTokenState", strTokenId, strState);
        }

        private static DataTable GetTable(string strConnString, string strProcedure, params object[] values)
        {
            // Any further result sets are dropped; a procedure that returns none makes the
            // Tables[0] lookup fail.
            return DatabaseFactory.CreateDatabase(strConnString, true).ExecuteDataSet(strProcedure, values).Tables[0];
        }

        private static GenericResponse RowsChanged(string strConnString, string strProcedure, params object[] values)
        {
            GenericResponse response = new GenericResponse();
            // Success means the scalar converts to a number above zero: 1 gives true, while 0 or a
            // null result gives false.
            response.ResponseStatus = Convert.ToInt32(DatabaseFactory.CreateDatabase(strConnString, true).ExecuteScalar(strProcedure, values)) > 0;
            return response;
        }
    }
}

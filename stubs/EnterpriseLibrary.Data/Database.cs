// Stand-in for Microsoft Enterprise Library Data Access (EnterpriseLibrary.Data), which no registry here serves.
// Only the members this site calls: each call runs CALL procedure(values...) on MariaDB through MySqlConnector.
using System.Data;
using System.Linq;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string name, bool isConnectionString)
        {
            return new Database(isConnectionString ? name : System.Configuration.ConfigurationManager.ConnectionStrings[name].ConnectionString);
        }
    }

    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public object ExecuteScalar(string storedProcedureName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                return CreateCall(connection, storedProcedureName, parameterValues).ExecuteScalar();
            }
        }

        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                DataSet dataSet = new DataSet();
                new MySqlDataAdapter(CreateCall(connection, storedProcedureName, parameterValues)).Fill(dataSet);
                return dataSet;
            }
        }

        private static MySqlCommand CreateCall(MySqlConnection connection, string storedProcedureName, object[] parameterValues)
        {
            // This stub always sends the text CALL name(@p0,...) over MySqlConnector and binds the
            // values by position, while Enterprise Library runs a stored-procedure command on the
            // configured provider with parameters discovered from the procedure.
            MySqlCommand command = new MySqlCommand("CALL " + storedProcedureName + "(" + string.Join(",", parameterValues.Select((v, i) => "@p" + i)) + ")", connection);
            for (int i = 0; i < parameterValues.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, parameterValues[i]);
            }
            return command;
        }
    }
}

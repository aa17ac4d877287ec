/*
 * Looks up single values for a user in the database named by the POS connection string: the user's
 * store number, the user's head-office store number, and how many menu rows match a user and a
 * menu. Each public method hands a fixed parameterized query to GetValue. GetValue opens a new
 * connection through the configured provider factory on every call and returns the first column of
 * the first row.
 */
using System;
using System.Configuration;
using System.Data.Common;

namespace mainlib
{
    public class mainfunc
    {
        private object GetValue(string sql, string userId, string menu)
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["POS"];
            DbProviderFactory factory = DbProviderFactories.GetFactory(setting.ProviderName);
            using (DbConnection conn = factory.CreateConnection())
            using (DbCommand cmd = conn.CreateCommand())
            {
                conn.ConnectionString = setting.ConnectionString;
                cmd.CommandText = sql;
                // Both parameters are added even when the query names only @USERID. A null menu
                // from the store lookups is sent as DBNull.Value.
                foreach (string[] p in new[] { new[] { "@USERID", userId }, new[] { "@MENU", menu } })
                {
                    DbParameter param = cmd.CreateParameter();
                    param.ParameterName = p[0];
                    param.Value = (object)p[1] ?? DBNull.Value;
                    cmd.Parameters.Add(param);
                }
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        public string GetUserNO_STORE(string userId)
        {
            // Convert.ToString turns a missing row (null) or a NULL column into an empty string,
            // so callers get "" rather than null.
            return Convert.ToString(GetValue("select NO_STORE from dbo.POS_user where USERID=@USERID", userId, null));
        }

        public string GetUserNO_STORE_HQ(string userId)
        {
            return Convert.ToString(GetValue("select NO_STORE_HQ from dbo.POS_user where USERID=@USERID", userId, null));
        }

        public int CheckUserMenu(string userId, string menu)
        {
            // count(*) always returns one row, so 0 means the user has no row for that menu.
            return Convert.ToInt32(GetValue("select count(*) from dbo.POS_usermenu where USERID=@USERID and MENU=@MENU", userId, menu));
        }
    }
}

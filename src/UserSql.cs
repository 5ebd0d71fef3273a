/*
 * Registers and authenticates users against a Users table, and creates or joins groups recorded in
 * Groups and User_Group. connect() here opens the connection immediately; each query gets its own
 * connection in the shared sqlCon field, disposed by a using block. The group methods first call
 * loginResult with the user's name and password and continue only if a matching Users row exists.
 * Results are reported both as return values and through the isSuccess property.
 */
using System;
using System.Data.SqlClient;
using Common;
using Model;

namespace DataAccess
{
    public class UserSql
    {
        public static string strConnection = DBConst.CONNECTIONSTRING;

        private Utilities util;
        private SqlConnection sqlCon;
        private SqlCommand cmd;
        
        /// <summary>
        /// Shared result flag: loginResult overwrites it, and joinGroupResult returns it unchanged
        /// when login fails.
        /// </summary>
        private Boolean IsSuccess;
        public Boolean isSuccess
        {
            get { return IsSuccess; }
            set { IsSuccess = value; }
        }

        /// <summary>
        /// Unlike the version in PlaceSql, this opens the connection, so callers never call Open
        /// themselves.
        /// </summary>
        private SqlConnection connect()
        {
            sqlCon = new SqlConnection(strConnection);
            sqlCon.Open();
            return sqlCon;
        }



#region Register, login
        /// <summary>
        /// Dodanie uzytkownika do bazy danych
        /// </summary>
        /// <param name="name" type="String"></param>
        /// <param name="pass" type="String"></param>
        /// <returns></returns>
        public Boolean registerResult(String name, String pass)
        {
            // Reset first so that if the insert throws, the exception propagates and the property
            // still reads false.
            isSuccess = false;

            // The positional insert expects the Users columns in the order name, password.
            String insertQuery = "INSERT INTO Users VALUES (@userName, @userPass)";
            connect();
            cmd = new SqlCommand(insertQuery, sqlCon);
            cmd.Parameters.AddWithValue("@userName", (object)name ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@userPass", (object)pass ?? DBNull.Value);
            using (sqlCon)
            {
                cmd.ExecuteNonQuery();
                isSuccess = true;
            }
	        return isSuccess;
        }


        /// <summary>
        /// Sprawdzenie logowania
        /// </summary>
        /// <param name="name"type="String"></param>
        /// <param name="pass"type="String"></param>
        /// <returns></returns>
        public Boolean loginResult(String name, String pass)
        {
            // Login succeeds only when a row matches both name and password; any matching row is
            // enough.
            String selectQuery = "SELECT * FROM Users WHERE UserName = @userName AND Password = @userPass";
            connect();
            cmd = new SqlCommand(selectQuery, sqlCon);
            cmd.Parameters.AddWithValue("@userName", name);
            cmd.Parameters.AddWithValue("@userPass", pass);           
            
            using (sqlCon)
            {
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (dr != null && dr.Read())
                    {
                        if (dr != null)
                        {
                            dr.Close();
                            dr.Dispose();
                        }
                        isSuccess = true;
                    }
                    else
                    {
                        if (dr != null)
                        {
                            dr.Close();
                            dr.Dispose();
                        }
                        isSuccess = false;
                    }
                }
            }
	        return isSuccess;
        }
#endregion


        /// <summary>
        /// Utworzenie grupy w bazie danych
        /// </summary>
        /// <param name="userName"type="String"></param>
        /// <param name="userPass"type="String"></param>
        /// <param name="groupName"type="String"></param>
        /// <param name="groupPass"type="String"></param>
        /// <returns></returns>
        public Boolean createGroupResult(String userName, String userPass, String groupName, String groupPass)
        {
            // loginResult uses and disposes its own connection before the group inserts begin.
            if (loginResult(userName, userPass))
            {
                String insertGroupQuery = "INSERT INTO Groups VALUES (@groupName, @groupPass)";
                // The membership row's third column is given an empty string.
                String insertUserGroupQuery = "INSERT INTO User_Group VALUES (@userName, @groupName, '')";
                try{
                    connect();
                    cmd = new SqlCommand(insertGroupQuery, sqlCon);
                    cmd.Parameters.AddWithValue("@groupName", (object)groupName ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@groupPass", (object)groupPass ?? DBNull.Value);
                    // The two inserts run on separate connections without a transaction; if the
                    // second fails, the Groups row from the first stays while the method returns
                    // false.
                    using (sqlCon)
                    {
                        cmd.ExecuteNonQuery();
                    }
                    connect();
                    cmd = new SqlCommand(insertUserGroupQuery, sqlCon);
                    cmd.Parameters.AddWithValue("@userName", (object)userName ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@groupName", (object)groupName ?? DBNull.Value);
                    using (sqlCon)
                    {
                        cmd.ExecuteNonQuery();
                    }
                    isSuccess = true;
                }
                catch(SqlException e){
                    isSuccess = false;
                }
                finally
                {
                    // Closes whichever connection connect() created last.
                    sqlCon.Close();
                }
            }
            else
            {
                isSuccess = false;
            }
		    return isSuccess;
        }


        /// <summary>
        /// Umożliwia dołączenie do danej grupy
        /// </summary>
        /// <param name="userName"type="String"></param>
        /// <param name="userPass"type="String"></param>
        /// <param name="groupName"type="String"></param>
        /// <param name="groupPass"type="String"></param>
        /// <returns></returns>
        public Boolean joinGroupResult(String userName, String userPass, String groupName, String groupPass)
        {            
            String selectGroupQuery = "SELECT * FROM Groups WHERE GroupName = @groupName AND GroupPass = @groupPass";
            String insertQuery = "INSERT INTO User_Group VALUES (@userName, @groupName, '')";
            // loginResult has just set isSuccess to false, so that is what gets returned.
            if (!loginResult(userName, userPass))
            {
                return isSuccess;
            }
            try{
                connect();
                cmd = new SqlCommand(selectGroupQuery, sqlCon);
                cmd.Parameters.AddWithValue("@groupName", (object)groupName ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@groupPass", (object)groupPass ?? DBNull.Value);
                using (sqlCon)
                {
                    // ExecuteScalar returns null when no row matches, so this is true only when
                    // both group name and password match a Groups row.
                    isSuccess = cmd.ExecuteScalar() != null;
                }
                if (!isSuccess)
                {
                    // Returning here still runs the finally block, which closes the connection.
                    return isSuccess;
                }
                connect();
                cmd = new SqlCommand(insertQuery, sqlCon);
                cmd.Parameters.AddWithValue("@userName", (object)userName ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@groupName", (object)groupName ?? DBNull.Value);
                using (sqlCon)
                {
                    cmd.ExecuteNonQuery();
                    isSuccess = true;
                }
            }
            catch(SqlException e){
                isSuccess = false;
            }
            finally
            {
                sqlCon.Close();
            }
		    return isSuccess;
        }
    }
}

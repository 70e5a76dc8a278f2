using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

public class SqlDalPlaceholder
{
    public SqlDalPlaceholder()
    {
    }
}

namespace sqlDal
{
    public class SqlHelper
    {
        private SqlConnection sqlConn=new SqlConnection();
        /// <summary>
        /// Records whether Open() was called explicitly. Each query method closes the connection in
        /// its finally block only while this is Closed. That way a caller can run several commands
        /// between Open() and Close() on one connection, and one-off calls still release it.
        /// </summary>
        private ConnectionState sqlConnPreState = ConnectionState.Closed;
        private string sqlConnString;
        public SqlHelper()
        {
            // Reads the "SqlServer" app setting. If the key is missing, the connection string is
            // null and the first Open fails.
            sqlConnString = System.Configuration.ConfigurationSettings.AppSettings["SqlServer"];
            sqlConn.ConnectionString =sqlConnString;
        }
        public SqlHelper(string strSqlCon)
        {
            sqlConnString = strSqlCon;
            sqlConn.ConnectionString = sqlConnString;
        }

        /// <summary>
		/// 打开数据库连接
		/// </summary>
		/// <returns>void</returns>
        
        public void Open()
        {
            try
            {
                // Only a Closed connection is opened. A connection that is already open is left as
                // it is.
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                    this.sqlConnPreState = ConnectionState.Open;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void Close()
        {
            try
            {
                if(sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                    this.sqlConnPreState = ConnectionState.Closed;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
		/// <summary>
		/// 根据SQL语句查询数据集
		/// </summary>
		/// <param name="strSQL">SQL语句</param>
		/// <returns>数据集</returns>
		public DataSet Query(string strSQL,params SqlParameter[] parametes)
        {
            DataSet ds = new DataSet();
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand sqlComm = sqlConn.CreateCommand();
                sqlComm.CommandText = strSQL;
                if (parametes != null)
                {
                    sqlComm.Parameters.Clear();
                    sqlComm.Parameters.AddRange(parametes);
                }
                SqlDataAdapter sqlDa = new SqlDataAdapter(sqlComm);
                sqlDa.Fill(ds);
                sqlConn.Close();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (this.sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                    sqlConn.Close();

            }
            return ds;
        }
        /// <summary>
        /// 根据SQL语句查询数据表
        /// </summary>
        public DataTable ExecuteQuery(string strSQL, params SqlParameter[] parametes)
        {
            DataSet dataSetRes = new DataSet();
            DataTable dataTableRes = new DataTable();
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand sqlComm = sqlConn.CreateCommand();
                sqlComm.CommandText = strSQL;
                if (parametes != null)
                {
                    sqlComm.Parameters.Clear();
                    sqlComm.Parameters.AddRange(parametes);
                }
                SqlDataAdapter sqlDa = new SqlDataAdapter(sqlComm);
                sqlDa.Fill(dataSetRes);
                // Only the first result set is returned. A statement that produces no result set
                // makes Tables[0] throw.
                dataTableRes = dataSetRes.Tables[0];
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if(this.sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
                    
            }
            return dataTableRes;
        }
		/// <summary>
		/// 执行SQL语句
		/// </summary>
		/// <param name="strSQL">SQL语句</param>
		/// <returns>受影响的行数</returns>
		public int ExecuteNonQuery(string strSQL, params SqlParameter[] parametes)
        {
            int result = -1;
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand sqlComm = sqlConn.CreateCommand();
                sqlComm.CommandText = strSQL;
                if(parametes != null)
                {
                    sqlComm.Parameters.Clear();
                    sqlComm.Parameters.AddRange(parametes);
                }
                // For statements that do not change rows, such as DDL, the count returned is -1.
                result = sqlComm.ExecuteNonQuery();
                // A SqlParameter can belong to only one command's collection at a time. Clearing
                // here lets the caller pass the same parameter objects to a later call.
                sqlComm.Parameters.Clear();
                sqlConn.Close();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if(this.sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                    sqlConn.Close();
            }
            return result;
        }


		/// <summary>
		/// 执行SQL语句，返回SqlDataReader
		/// </summary>
		/// <param name="strSQL">SQL语句</param>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader ExecuteReader(string strSQL, params SqlParameter[] parametes)
        {
            SqlDataReader sqlDataReader;
            try
            {
                // This method never opens the connection itself. Call Open() first, or
                // ExecuteReader throws because the connection is closed.
                SqlCommand sqlComm = sqlConn.CreateCommand();
                sqlComm.CommandText = strSQL;
                if (parametes != null)
                {
                    sqlComm.Parameters.Clear();
                    sqlComm.Parameters.AddRange(parametes);
                }
                // The reader keeps using the shared connection, which stays open while the reader
                // is read. Close the reader before running another command on this helper, or that
                // command fails because the connection is still busy.
                sqlDataReader = sqlComm.ExecuteReader();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return sqlDataReader;
        }

        /// <summary>
        /// 执行一次SQL语句，并返回统计结果
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <returns>数据库的统计值</returns>
        public object ExecuteScalar(string strSQL, params SqlParameter[] parametes)
        {
             object scalar;
             try
             {
                 if (sqlConn.State == ConnectionState.Closed)
                 {
                     sqlConn.Open();
                 }
                 SqlCommand myCmd = sqlConn.CreateCommand();
                 myCmd.CommandText = strSQL;
                 if(parametes != null)
                 {
                     myCmd.Parameters.Clear();
                     myCmd.Parameters.AddRange(parametes);
                 }
                 // Returns the first column of the first row only. The result is null when no rows
                 // come back and DBNull.Value when that column is NULL.
                 scalar = myCmd.ExecuteScalar();
             }
             catch (Exception ex)
             {
                 throw ex;
             }
             finally
             {
                 if(this.sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                 {
                     sqlConn.Close();
                 }
             }
             return scalar;
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        public void T_InsertHouseByTable(DataTable dt, string TableName)
        {
            if (sqlConn.State == ConnectionState.Closed || sqlConn.State == ConnectionState.Closed)
            {
                sqlConn.Open();
            }

            // The bulk copy runs on the shared connection. The connection is closed afterwards
            // even if Open() had been called.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(sqlConn))
            {
                //一批写入的行数
                bulkCopy.BatchSize = 1000;
                //写入超时时间
                bulkCopy.BulkCopyTimeout = 60;
                //显示进度
                bulkCopy.NotifyAfter = 10000;
                bulkCopy.SqlRowsCopied += new SqlRowsCopiedEventHandler(T_OnSqlRowsCopied);
                //要写入的数据表
                bulkCopy.DestinationTableName = TableName;
                foreach (DataColumn dc in dt.Columns)
                {
                    //字段源列名称，与目标表列名称的映射关系
                    string strcolumn = dc.ColumnName;  
                    // Columns are mapped by name, so every column of dt must exist under the same
                    // name in the destination table. Destination columns not listed here are left
                    // to their defaults.
                    bulkCopy.ColumnMappings.Add(strcolumn, strcolumn); //可以用列名的索引，即 0，1，2 ……也可以是字符串，即列名的名字  
                }  

                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }
            sqlConn.Close();
            // The connection was already closed just above, so this check only matters if that
            // close is ever removed; it then applies the same rule as the other methods.
            if (this.sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
            {
                sqlConn.Close();
            }
        }

        /// <summary>
        /// 出发显示进度
        /// </summary>
        private void T_OnSqlRowsCopied(object sender, SqlRowsCopiedEventArgs e)
        {
        }



        public string SqlConnectionString
        {
            get
            {
              return sqlConnString;
            }
            set
            {
                sqlConnString = value;
                // ADO.NET rejects changing ConnectionString while the connection is open, so set
                // this only after Close().
                sqlConn.ConnectionString = sqlConnString;
            }
        }
    }
}

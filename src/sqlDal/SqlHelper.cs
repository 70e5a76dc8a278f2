/*
 * Wraps one SqlConnection per instance to run SQL text, stored procedures, bulk copies and DataSet
 * updates against SQL Server. It also turns an object's public properties into @-named parameters.
 * Most instance methods share sqlConn and the sqlConnPreState flag: they open the connection if it
 * is closed, and in their finally block close it again unless Open was called first. So the
 * sequence Open, several calls, then Close keeps one connection across those calls. The Trans
 * methods wrap one command in a transaction on that shared connection, while the static batch
 * method, UpdateContactTableByDataSet, SqlBulkCopyByDataTable and the CommandType overloads build
 * connections of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using System.Configuration;
using System.Reflection;

namespace sqlDal
{
    /// <summary>
    /// 提供SQL对数据库访问
    /// </summary>
    public class SqlHelper
    {
        /// <summary>
        /// Connection string for this instance; the constructors and the SqlConnectionString setter
        /// keep it in step with sqlConn.ConnectionString.
        /// </summary>
        private string sqlConnString;
        /// <summary>
        /// Single connection reused by the instance methods; it is created once and reopened as
        /// needed, because Close leaves it reusable.
        /// </summary>
        private SqlConnection sqlConn = new SqlConnection();
        /// <summary>
        /// Starts as ConnectionState.Closed, the enum's default. Open sets it to Open and Close
        /// resets it. The query methods read it in their finally blocks, so it records whether the
        /// caller has taken charge of the connection lifetime.
        /// </summary>
        private ConnectionState sqlConnPreState;
        //写入数据

        public void T_InsertHouseByTable(DataTable dt, string TableName) //写入数据
        {
            // Opens the shared connection on demand; the check after the copy closes it again only
            // when Open was not called beforehand.
            if (sqlConn.State == ConnectionState.Closed)
            {
                sqlConn.Open();
            }
            // The bulk copy runs over the shared connection, so it follows the caller's Open/Close
            // lifetime, unlike SqlBulkCopyByDataTable.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(sqlConn))
            {
                // Rows go to the server in batches of 1000, and the operation may take 60 seconds
                // before timing out. Every 10000 rows, SqlRowsCopied fires T_OnSqlRowsCopied, so a
                // 25000-row table gives 25 batches and two notifications.
                bulkCopy.BatchSize = 1000;
                bulkCopy.BulkCopyTimeout = 60;
                bulkCopy.NotifyAfter = 10000;
                bulkCopy.SqlRowsCopied += new SqlRowsCopiedEventHandler(T_OnSqlRowsCopied);
                bulkCopy.DestinationTableName = TableName;
                // Each source column maps to a destination column of the same name, so the
                // destination table must have a column named like every DataTable column, though
                // the order may differ.
                foreach (DataColumn dtc in dt.Columns)
                {
                    bulkCopy.ColumnMappings.Add(dtc.ColumnName, dtc.ColumnName);
                }
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }
            if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
            {
                sqlConn.Close();
            }

        }
        /// <summary>
        /// Handler for the NotifyAfter progress event; its body is empty, so progress is not
        /// reported anywhere.
        /// </summary>
        private void T_OnSqlRowsCopied(object sender, SqlRowsCopiedEventArgs e)
        {
        }

        /// <summary>
        /// Setting this also updates the shared connection. SqlConnection rejects a new
        /// ConnectionString while open, so assign it only while the connection is closed.
        /// </summary>
        public string SqlConnectionString
        {
            get
            {
                return sqlConnString;
            }
            set
            {
                sqlConnString = value;
                sqlConn.ConnectionString = sqlConnString;
            }
        }

        /// <summary>
        /// Uses PDAWcf.DecodeSql.sqlConnect when it is not an empty string, otherwise the SqlServer
        /// application setting.
        /// </summary>
        public SqlHelper()
        {
            if (PDAWcf.DecodeSql.sqlConnect != "")
            {
                sqlConnString = PDAWcf.DecodeSql.sqlConnect;
            }
            else
            {
                sqlConnString = ConfigurationSettings.AppSettings["SqlServer"];
            }

            sqlConn.ConnectionString = sqlConnString;
        }

        /// <summary>
        /// Uses the given connection string directly, bypassing both the external value and the
        /// SqlServer setting.
        /// </summary>
        public SqlHelper(string strSqlCon)
        {
            sqlConnString = strSqlCon;
            sqlConn.ConnectionString = sqlConnString;
        }
        /// <summary>
        /// Closes and disposes the shared connection during finalization, swallowing any exception
        /// so the finalizer never throws.
        /// </summary>
        ~SqlHelper()
        {
            try
            {
                Close();
                sqlConn.Dispose();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// open conn
        /// </summary>
        public void Open()
        {
            // Sets sqlConnPreState to Open only when this call actually opened the connection.
            // After that, the query methods leave the connection open until Close is called.
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                    sqlConnPreState = ConnectionState.Open;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// close conn
        /// </summary>
        public void Close()
        {
            // Resets sqlConnPreState only when a connection was actually closed, which returns the
            // instance to per-call open-and-close behaviour.
            try
            {
                if (sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();

                    sqlConnPreState = ConnectionState.Closed;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// excute bulkcopy
        /// </summary>
        /// <param name="dt"> 数据</param>
        /// <param name="strTbName">数据库表名称</param>
        public void SqlBulkCopyByDataTable(DataTable dt, string strTbName)
        {
            // Opens a separate connection from the connection string, so this copy is independent
            // of Open/Close on the shared connection and of any transaction on it.
            using (SqlBulkCopy sqlBC = new SqlBulkCopy(sqlConn.ConnectionString))
            {
                sqlBC.DestinationTableName = strTbName;
                // A null or row-less table skips both mapping and writing, so nothing is sent and
                // no error is raised.
                if (dt != null && dt.Rows.Count != 0)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        sqlBC.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                    }
                    sqlBC.WriteToServer(dt);
                }
                sqlBC.Close();
            }
        }


        #region 不带事库务的
        /// <summary>
        /// 返回dataset
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataSet Query(string strSQL, params SqlParameter[] parameters)
        {
            // Fill adds one table to ds per result set the statement returns, named Table, Table1
            // and so on.
            DataSet ds = new DataSet();
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand cmd = sqlConn.CreateCommand();

                // CommandTimeout is in seconds, so 30000 allows about 8 hours 20 minutes; methods
                // that do not set it keep the default of 30 seconds.
                cmd.CommandTimeout = 30000;
                cmd.CommandText = strSQL;
                // Only an explicit null skips binding; with no arguments the params array is
                // empty, and AddRange of nothing leaves the command without parameters.
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }

                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                sda.Fill(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes only when the caller did not call Open; with sqlConnPreState set to Open,
                // the connection stays open for the next call.
                if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return ds;
        }
        /// <summary>
        /// 执行简单sql语句，并返回只带一张表的数据集，DataTable
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataTable ExecuteQuery(string strSQL, params SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand cmd = sqlConn.CreateCommand();

                cmd.CommandText = strSQL;
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }

                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                sda.Fill(ds);

                // Only the first result set is returned. A statement that produces no result set
                // leaves ds with no tables, and Tables[0] then throws.
                dt = ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return dt;


        }
        /// <summary>
        /// 直接执行sql语句命令，返回值为命令影响的行数，
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string strSQL, params SqlParameter[] parameters)
        {
            int iRows = -1;
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand cmd = sqlConn.CreateCommand();

                cmd.CommandText = strSQL;
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }
                // Gives the rows affected by INSERT, UPDATE and DELETE; other statements, or SET
                // NOCOUNT ON, give -1.
                iRows = cmd.ExecuteNonQuery();
                // Detaches the SqlParameter objects from this command. A parameter can belong to
                // only one collection, so this lets the caller reuse them in a later call.
                cmd.Parameters.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return iRows;
        }
        /// <summary>
        /// 读取sql语句
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public SqlDataReader ExecuteReader(string strSQL, params SqlParameter[] parameters)
        {
            // Unlike the other methods, this one neither opens nor closes the connection. The
            // caller must call Open first, since executing on a closed connection throws, and the
            // connection stays busy until the returned reader is closed.
            SqlDataReader sqlReader;
            try
            {
                SqlCommand cmd = sqlConn.CreateCommand();
                cmd.CommandText = strSQL;
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }
                sqlReader = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sqlReader;
        }

        ///<summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）。
        /// </summary>

        /// <param name="strSQL">计算查询结果语句</param>

        /// <returns>查询结果（object）</returns>
        public object ExecuteScalar(string strSQL, params SqlParameter[] parameters)
        {
            object obj;
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand cmd = sqlConn.CreateCommand();

                cmd.CommandText = strSQL;
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }
                // Returns the first column of the first row; an empty result gives null, and a SQL
                // NULL gives DBNull.Value.
                obj = cmd.ExecuteScalar();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return obj;
        }
        #endregion


        /// <summary>
        /// 批执行无返回值
        /// </summary>
        public static void ExecuteNonQuery<T>(string commandtext, List<T> pl)
        {
            // Reads the SqlServer setting directly, ignoring PDAWcf.DecodeSql.sqlConnect and any
            // instance connection string.
            string connectionstring = ConfigurationSettings.AppSettings["SqlServer"];
            using (SqlConnection conn = new SqlConnection(connectionstring))
            {

                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                // All items run in one transaction. If any command throws, control leaves the
                // using block before Commit, and disposing the uncommitted transaction rolls back
                // every earlier row. An empty list commits an empty transaction; a null list
                // throws before any command runs.
                using (SqlTransaction trans = conn.BeginTransaction())
                {


                    foreach (T t in pl)
                    {

                        // Uses a fresh command per item. For example, objects {Id=1, Name="a"} and
                        // {Id=2, Name=null} run commandtext twice: first with @Id and @Name, then
                        // with @Id only.
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            cmd.CommandText = commandtext;

                            // Null entries are skipped without executing the command.
                            if (t != null)
                            {
                                foreach (var item in GetParam(t))
                                {
                                    cmd.Parameters.Add(item);
                                }
                                cmd.ExecuteNonQuery();
                            }


                        }
                    }
                    trans.Commit();

                }
                conn.Close();
            }
        }

        public static SqlParameter[] GetParam(object _mod)
        {
            List<SqlParameter> sqlpblist = new List<SqlParameter>();
            foreach (var item in _mod.GetType().GetProperties())
            {
                if (item != null)
                {
                    if (item.GetValue(_mod, null) != null)
                    {
                        sqlpblist.Add(new SqlParameter("@" + item.Name, item.GetValue(_mod, null)));
                    }
                }
            }

            return sqlpblist.ToArray();
        }

        /// <summary>
        /// Writes pending changes of ds back to strTblName. SELECT * gives SqlCommandBuilder the
        /// schema for generating INSERT, UPDATE and DELETE statements, and adapter.Update runs them
        /// for each changed row of the DataTable named strTblName in ds, which must exist. UPDATE
        /// and DELETE can only be generated when the selected table has a primary key or unique
        /// column.
        /// </summary>
        public void UpdateContactTableByDataSet(DataSet ds, string strTblName)
        {
            try
            {
                //连接字符串
                string connectionString = sqlConnString;
                //获取适配器
                SqlDataAdapter adapter = new SqlDataAdapter();

                //连接数据库
                SqlConnection conn = new SqlConnection(connectionString);
                //连接选择
                SqlCommand cmd = new SqlCommand("select * from " + strTblName, conn);
                adapter.SelectCommand = cmd;

                //SQL语句
                SqlCommandBuilder cb = new SqlCommandBuilder(adapter);

                //打开连接
                conn.Open();


                // Begun after conn.Open, because BeginTransaction needs an open connection. Commit
                // is reached only after Update has processed every changed row.
                SqlTransaction transaction = conn.BeginTransaction();
                cmd.Transaction = transaction;
                try  //try中包含会发生异常的代码
                {
                    //adapter是将数据集绑定到数据库的一个适配器。
                    adapter.Update(ds, strTblName);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    //没有更多要捕获的异常，但是事物还是有可能在进行中，因此要回滚
                    try
                    {
                        // Rollback can itself fail; only a SqlException there is caught and
                        // written to the console. The following throw then rethrows the original
                        // update error with its stack intact.
                        transaction.Rollback();
                    }
                    catch (SqlException exn)
                    {
                        if (transaction.Connection != null)
                        {
                            Console.WriteLine("回滚失败! 异常类型: " + exn.GetType());
                        }
                    }
                    throw;
                }
                finally   //这部分代码不管程序是否正确执行都会执行到
                {
                    //关闭连接
                    conn.Close();
                }
            }
            catch (Exception ex)   //用来捕获异常
            {
                throw ex;
            }

        }


        #region 带事务的
        /// <summary>
        /// 返回dataset
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataSet QueryTrans(string strSQL, params SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand cmd = sqlConn.CreateCommand();

                cmd.CommandTimeout = 30000;
                cmd.CommandText = strSQL;

                // SqlConnection allows one pending transaction at a time. Each Trans method ends
                // its transaction before returning, so consecutive calls on the same instance do
                // not collide.
                SqlTransaction tran = sqlConn.BeginTransaction();
                cmd.Transaction = tran;
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }
                try
                {
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    // The adapter runs the command during Fill, so the commit comes after it.
                    sda.Fill(ds);
                    tran.Commit();
                }
                catch (System.Exception ex)
                {
                    // Rolls back and rethrows so the caller still sees the failure; the finally
                    // block then applies the usual close rule.
                    tran.Rollback();
                    throw;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return ds;
        }


        /// <summary>
        /// 直接执行sql语句命令，返回值为命令影响的行数
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public int ExecuteNonQueryTrans(string strSQL, params SqlParameter[] parameters)
        {
            int iRows = -1;
            try
            {
                if (sqlConn.State == ConnectionState.Closed)
                {
                    sqlConn.Open();
                }
                SqlCommand cmd = sqlConn.CreateCommand();

                cmd.CommandText = strSQL;
                SqlTransaction tran = sqlConn.BeginTransaction();
                cmd.Transaction = tran;

                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }

                try
                {
                    // The row count is stored before Commit, so if Commit throws, the exception
                    // propagates and the count is never returned.
                    iRows = cmd.ExecuteNonQuery();
                    tran.Commit();
                }
                catch (System.Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
                // Reached only on success; it detaches the parameters for reuse, as in
                // ExecuteNonQuery.
                cmd.Parameters.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return iRows;
        }

        /// <summary>
        /// 执行简单sql语句，并返回只带一张表的数据集，DataTable
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataTable ExecuteQueryTrans(string strSQL, params SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // Opening, creating the command and beginning the transaction happen outside the try,
            // so a failure there propagates before any transaction exists to roll back.
            if (sqlConn.State == ConnectionState.Closed)
            {
                sqlConn.Open();
            }
            SqlCommand cmd = sqlConn.CreateCommand();

            cmd.CommandText = strSQL;
            SqlTransaction tran = sqlConn.BeginTransaction();
            cmd.Transaction = tran;
            try
            {
                if (parameters != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(parameters);
                }

                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                sda.Fill(ds);

                // Read before Commit, so a statement without a result set throws here and its work
                // is rolled back.
                dt = ds.Tables[0];
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw ex;
            }
            finally
            {
                if (sqlConnPreState == ConnectionState.Closed && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return dt;

        }
        #endregion

        //#########另加的

        /// <summary>
        /// 获取服务器的时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetServiceTime()
        {
            try
            {
                string strsql = " select getDate() ";

                DataTable dt = ExecuteQuery(strsql);
                // The value is formatted with ToString and parsed back under the current culture.
                // Milliseconds are dropped, so the result is the server's local time at
                // whole-second precision.
                return Convert.ToDateTime(dt.Rows[0][0].ToString());
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Runs cmdText on a new connection of its own. For Text it returns the rows affected. For
        /// StoredProcedure it discards that count and returns the Value of the last parameter, so
        /// an Output or ReturnValue int parameter must come last. Any other CommandType returns -1
        /// without touching the database.
        /// </summary>
        public int ExecuteNonQuery(string cmdText, CommandType type, params SqlParameter[] ps)
        {

            if (type == CommandType.Text)
            {
                try
                {
                    using (SqlConnection myconn = new SqlConnection(sqlConnString))
                    {

                        using (SqlCommand mycmd = new SqlCommand(cmdText, myconn))
                        {

                            if (ps != null)
                                mycmd.Parameters.AddRange(ps);

                            myconn.Open();
                            return mycmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else if (type == CommandType.StoredProcedure)
            {
                try
                {
                    using (SqlConnection myconn = new SqlConnection(sqlConnString))
                    {

                        using (SqlCommand mycmd = new SqlCommand(cmdText, myconn))
                        {
                            mycmd.CommandType = CommandType.StoredProcedure;
                            if (ps != null)
                                mycmd.Parameters.AddRange(ps);
                            myconn.Open();
                            mycmd.ExecuteNonQuery();
                        }
                    }
                    // Read after execution, when output values have been filled in. For example,
                    // ps = {@Name, @Result as ReturnValue} returns @Result. A null ps throws here,
                    // and a non-int value fails the cast.
                    return (int)ps[ps.Length - 1].Value;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
                return -1;
        }

        /// <summary>
        /// 执行带参数的存储过程
        /// </summary>
        /// <param name="cmdText">存储过程</param>
        /// <param name="type">是否执行存储过程</param>
        /// <param name="ps">参数</param>
        /// <returns></returns>
        public DataTable ExecuteStoredProcedure(string cmdText, CommandType type, params SqlParameter[] ps)
        {
            // The type argument is not consulted; cmdText always runs as a stored procedure.
            DataTable dt = new DataTable();
            try
            {
                using (SqlConnection myconn = new SqlConnection(sqlConnString))
                {
                    using (SqlCommand mycmd = new SqlCommand(cmdText, myconn))
                    {
                        mycmd.CommandType = CommandType.StoredProcedure;
                        if (ps != null)
                            mycmd.Parameters.AddRange(ps);

                        // Fill opens myconn itself, because it is still closed, and closes it
                        // again when done.
                        SqlDataAdapter da = new SqlDataAdapter(mycmd);

                        da.Fill(dt);

                    }
                }
            }
            catch (Exception e)
            {
                // Any failure yields null instead of an exception, so callers must check the
                // result before use.
                dt = null;
            }
            return dt;
        }


        /// <summary>
        /// 获取带参数
        /// </summary>
        /// <param name="_mod"></param>
        /// <returns></returns>
        public SqlParameter[] GetParameter(object _mod)
        {
            // Follows the same rules as GetParam, as an instance method: one @-prefixed parameter
            // per public property with a non-null value.
            List<SqlParameter> sqlpblist = new List<SqlParameter>();
            foreach (var item in _mod.GetType().GetProperties())
            {
                if (item != null)
                {
                    if (item.GetValue(_mod, null) != null)
                    {
                        sqlpblist.Add(new SqlParameter("@" + item.Name, item.GetValue(_mod, null)));
                    }
                }
            }

            return sqlpblist.ToArray();
        }
        #region IDisposable 成员

        /// <summary>
        /// Only closes the shared connection; sqlConn is not disposed, and later calls can open it
        /// again.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        #endregion

    }

}

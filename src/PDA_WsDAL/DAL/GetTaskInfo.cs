/*
 * Wraps the SQL Server calls that handheld terminals make for their task lists. These record that
 * terminals are online, fetch and refresh task counts, change task status and mark finished stock
 * tasks as received. Each instance builds its own SqlHelper in the constructor and releases it in
 * Dispose, which suits a using block. Most methods pass their arguments as SqlParameter values to
 * a stored procedure or a short batch. Several return the first cell of the first result table as
 * a string.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Data.Linq;

namespace PDA_WsDAL.DAL
{
    public class GetTaskInfo : IDisposable
    {

        public sqlDal.SqlHelper sqldb;
        public GetTaskInfo()
        {
            // sqldb has no initializer, so a new SqlHelper is always created here, and Dispose
            // later releases it.
            if (sqldb == null)
            {
                sqldb = new sqlDal.SqlHelper();
            }
        }


        /// <summary>
        /// 更新PDA在登录时间
        /// </summary>
        /// <param name="pdaStr">手持机编码（逗号分隔）</param>
        public void upPdaOnLine(string pdaStr)
        {
            // Updates every sub_palmdefine row whose palmno equals a col value that dbo.f_splitstr
            // returns for the comma-separated @pdaStr. regtime always becomes now. opentime is
            // kept only when it falls on the current calendar day, because DATEDIFF(dd, 0, x)
            // counts whole days from the base date. An opentime from yesterday, or a NULL one
            // whose comparison is unknown, is replaced by now.
            string sqlStr =
                        @"  UPDATE dbo.sub_palmdefine
                                SET regtime = GETDATE(),
                                    opentime = CASE
                                                   WHEN DATEDIFF(dd, 0, GETDATE()) = DATEDIFF(dd, 0, opentime) THEN
                                                       opentime
                                                   ELSE
                                                       GETDATE()
                                               END
                                FROM dbo.sub_palmdefine a
                                    JOIN dbo.f_splitstr(@pdaStr, ',') b
                                        ON b.col = a.palmno;";
            SqlParameter[] mySqlParam ={
                                           new SqlParameter("@pdaStr",pdaStr)
                                       };

            sqldb.ExecuteNonQuery(sqlStr, mySqlParam);
        }

        /// <summary>
        /// 更新PDA在登录时间
        /// </summary>
        /// <param name="palmno">手持机编码</param>
        /// <param name="loginid">操作人代码</param>
        public void upPdaOnLine(string palmno,string loginid)
        {
            // Uses the same day-based opentime rule as the list overload, applied to one terminal
            // chosen by palmno, and also records the operator in loginid. No row changes when
            // palmno is unknown.
            string sqlStr =
                        @"  UPDATE dbo.sub_palmdefine
                                SET loginid=@loginid,
                                    regtime = GETDATE(),
                                    opentime = CASE
                                                   WHEN DATEDIFF(dd, 0, GETDATE()) = DATEDIFF(dd, 0, opentime) THEN
                                                       opentime
                                                   ELSE
                                                       GETDATE()
                                               END
                                 WHERE palmno=@palmno";
            SqlParameter[] mySqlParam ={
                                           new SqlParameter("@loginid",loginid),
                                           new SqlParameter("@palmno",palmno)
                                       };
            sqldb.ExecuteNonQuery(sqlStr, mySqlParam);
        }

        /// <summary>
        /// 获取任务数量
        /// </summary>
        /// <param name="palmno">手持机号</param>
        /// <param name="loginid">操作人</param>
        /// <param name="depid">部门代码</param>
        /// <returns>任务数量</returns>
        public DataSet GetTaskCount(string palmno , string loginid ,string depid)
        {
// @ipaddress is always sent as an empty string, and the procedure's result sets come back in the
// DataSet as they are.
string sqlstr = @"
            EXEC dbo.upsub_palmRushTakeCount 
            @palmno = @palmno, -- varchar(2)
            @loginid = @loginid, -- varchar(10)
            @ipaddress = '', -- varchar(20)
            @depid = @depid -- varchar(2) ";
            SqlParameter[] mySqlParam ={
                                           new SqlParameter("@palmno",palmno),
                                           new SqlParameter("@loginid",loginid),
                                           new SqlParameter("@depid",depid)
                                       };
            return sqldb.Query(sqlstr,mySqlParam);
        }

        /// <summary>
        /// 收/发货任务刷新
        /// </summary>
        /// <param name="palmno">手持机号</param>
        /// <param name="loginid">操作人代码</param>
        /// <param name="depid">部门代码</param>
        /// <param name="refreshType">刷新类型</param>
        public void upsub_palmRushTakeRefresh(string palmno, string loginid, string depid, int refreshType)
        {
            // refreshType is written into the SQL text as a quoted literal, so 2 becomes '2' and
            // SQL Server converts it to the int parameter. The other arguments travel as
            // parameters.
            string sqlstr =
                @"  EXEC dbo.upsub_palmRushTakeRefresh @palmno = @palmno, -- varchar(4)
                                                                @loginid = @loginid, -- varchar(10)
                                                                @ipaddress = '', -- varchar(20)
                                                                @depid = @depid, -- varchar(2)
                                                                @refreshType = '" + refreshType + "' -- int ";
            SqlParameter[] mySqlParam ={
                                           new SqlParameter("@palmno",palmno),
                                           new SqlParameter("@loginid",loginid),
                                           new SqlParameter("@depid",depid)
                                       };
            sqldb.ExecuteNonQuery(sqlstr, mySqlParam);
        }

        /// <summary>
        /// 调用存储过程sub_palmpdtask的修改状态
        /// </summary>
        /// <param name="moditype"></param>
        /// <param name="serialStr"></param>
        /// <param name="palmno"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public string SysTaskConnect(string moditype, string serialStr, string palmno, string status)
        {
            // Captures the procedure's return code and selects it as a one-row, one-column result
            // so Query can read it.
            string SQLstring =
                            @"DECLARE	@return_value int
            EXEC	@return_value = upSub_palmpdtaskmodifyStatus
            @moditype = @moditype,
            @serial = @serial,
            @palmno = @palmno,
            @status = @status
            SELECT	'Return Value' = @return_value";
            SqlParameter[] mySqlParam ={
                                           new SqlParameter("@moditype",moditype),
                                           new SqlParameter("@serial",serialStr),
                                           new SqlParameter("@palmno",palmno),
                                           new SqlParameter("@status",status)
                                       };
            DataSet ds = sqldb.Query(SQLstring, mySqlParam);

            // Returns the return code as text, for example "0". A failed query or an empty result
            // throws to the caller, since nothing here catches.
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 调用存储过程sub_palmstockdetailtemp的找货结果
        /// </summary>
        /// <param name="palmno">手持机号</param>
        /// <param name="depid">部门代码</param>
        /// <returns></returns>
        public string StockTask(string palmno, string depid)
        {


            // Flags every finished row for this terminal and department, with no stocktype or
            // PdaRecvTask = 0 filter, so rows flagged earlier are counted again. @@rowcount, read
            // right after the UPDATE, gives the number of rows it touched.
            string SQLstring =
                            @" UPDATE sub_palmstockdetailtemp 
                                 SET PdaRecvTask = 1 
                                 WHERE palmno=@palmno AND finish = 1 AND  depidw = @depidw 
                                     SELECT @@rowcount AS rows";
            SqlParameter[] mySqlParam ={
                                                                       new SqlParameter("@palmno",palmno),
                                                                       new SqlParameter("@depidw",depid)
                                                                   };
            DataSet ds = sqldb.Query(SQLstring, mySqlParam);

            // The count comes back as text: "3" when three finished rows matched, "0" when none
            // did.
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Releases the SqlHelper created in the constructor.
            sqldb.Dispose();
        }

    }
}

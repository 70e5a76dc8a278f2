/*
 * Data access for PDA stocktaking tasks, using a SqlHelper created in the constructor. A PDA loads
 * its open tasks with part data, submits each counted line, finishes tasks one at a time, and can
 * finish all tasks of a stocktaking type at once. Anomaly types for a line come from a lookup
 * list. Line submissions return the procedure's return code as text, and single finishes return
 * the row count read after the procedure. The class defines no Dispose, so it never releases the
 * helper itself.
 */
using System.Data.SqlClient;
using System.Data;

namespace PDA_WsDAL.DAL
{
    /// <summary>
    /// 盘点任务
    /// </summary>
    public class TakeStockInfo
    {
        #region 属性-sqldb
        /// <summary>
        /// 声明SqlHelper类
        /// </summary>
        public sqlDal.SqlHelper sqldb;

        /// <summary>
        /// 构造函数-返回sqldb
        /// </summary>
        public TakeStockInfo()
        {
            if (sqldb == null)
            {
                sqldb = new sqlDal.SqlHelper();
            }
        }
        #endregion

        /// <summary>
        /// 按PDA取待盘点的任务，带配件资料和本部门仓位的最后变动时间
        /// </summary>
        public DataSet GetSTakeStockData(string palmno, string pdtype, string depid, int IsCheckType)
        {
            // Only tasks in status 1 or 2 are listed. The LEFT JOINs keep a task whose part or
            // department stock record is missing, leaving NULL in those columns, and depid narrows
            // only the lastchangetime lookup, not which tasks appear.
            string sqlStr = @"
SELECT  a.serial, a.warehouse, a.fittingscoding, a.fittingsname, a.palmno, a.fitcount, a.pdcount, a.status, a.remark,
                a.remarktype, a.fitstatus, a.addnew, a.loginid, a.pdtime, a.pdtype, a.refuseremark, a.movewarehouse,
                b.carmodel, b.factoryclass, b.oemcode, b.numfit, b.Specification AS specification, c.lastchangetime
FROM      sub_palmpdtask a
                LEFT JOIN fit_fittingsinfo b ON b.fittingscoding = a.fittingscoding
                LEFT JOIN fit_fitdepware c ON c.fittingscoding = a.fittingscoding AND c.depid = @depid
WHERE   (a.status IN (1, 2)) AND (a.palmno = @palmno) AND (a.pdtype = @pdtype)
ORDER BY a.warehouse, a.fittingscoding";
            // Only depid is turned from null into ''. A null palmno or pdtype leaves the
            // parameter's Value null, which ADO.NET does not send, so SQL Server reports that
            // parameter as not supplied.
            SqlParameter[] param ={
                                      new SqlParameter("@palmno", palmno),
                                      new SqlParameter("@pdtype", pdtype),
                                      new SqlParameter("@depid", depid ?? "")
                                  };
            return sqldb.Query(sqlStr, param);
        }

        /// <summary>
        /// 盘点单行提交
        /// </summary>
        /// <returns>返回1表示成功,其他表示失败</returns>
        public string UpPdTaskCheck(string checktype, string serial, string pdcount, string remarktype, string remark, string palmno, string loginid)
        {
            // The procedure's return code comes back as a one-row result, so a failure code
            // reaches the caller as text rather than as an exception; SQL errors still throw.
            string SQLstring = @"
            DECLARE	@return_value int
            EXEC	@return_value = upSub_palmpdcheck
            @checktype = @checktype,
            @serial = @serial,
            @pdcount = @pdcount,
            @remarktype = @remarktype,
            @remark = @remark,
            @palmno = @palmno,
            @loginid = @loginid
            SELECT	'Return Value' = @return_value";
            // Only remarktype and remark turn null into ''; the other values are sent as given.
            SqlParameter[] param ={
                                      new SqlParameter("@checktype", checktype),
                                      new SqlParameter("@serial", serial),
                                      new SqlParameter("@pdcount", pdcount),
                                      new SqlParameter("@remarktype", remarktype ?? ""),
                                      new SqlParameter("@remark", remark ?? ""),
                                      new SqlParameter("@palmno", palmno),
                                      new SqlParameter("@loginid", loginid)
                                  };
            DataSet ds = sqldb.Query(SQLstring, param);
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 盘点单个任务完成
        /// </summary>
        public string SaveTask(string serial, string LoginId, string depid)
        {
            // @@rowcount is read right after the procedure and returned as text, for example "0";
            // no other success check is made.
            string SqlStr = @"
            EXEC upsub_PalmFinishFitCheck
            @operator = @operator,
            @serial = @serial,
            @depid = @depid
            SELECT @@rowcount AS ROWS
            ";
            SqlParameter[] param ={
                                      new SqlParameter("@operator", LoginId),
                                      new SqlParameter("@serial", serial),
                                      new SqlParameter("@depid", depid)
                                  };
            DataSet ds = sqldb.Query(SqlStr, param);
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 全部盘点任务完成
        /// </summary>
        public string SaveAllTask(string LoginId, string palmno, string pdtype)
        {
            // Finishing all tasks is handed to RemoveStorageInfo.SaveAllRemoveTask with the same
            // three arguments, and its string is returned unchanged.
            return new RemoveStorageInfo().SaveAllRemoveTask(LoginId, palmno, pdtype);
        }

        /// <summary>
        /// 盘点异常类型
        /// </summary>
        public DataTable GetRemarktype()
        {
            // Anomaly types are the pub_datacontent name and value pairs whose datacode is
            // 'remarktype', ordered by value.
            string sqlStr = "SELECT dataname, datavalue FROM pub_datacontent WHERE datacode = @datacode ORDER BY datavalue";
            return sqldb.ExecuteQuery(sqlStr, new SqlParameter("@datacode", "remarktype"));
        }
    }
}

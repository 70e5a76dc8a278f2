/*
 * Serves handheld stock-count tasks from sub_palmpdtask. It lists open tasks for a terminal,
 * records a single count through upSub_palmpdcheck, and finishes all of a terminal's tasks through
 * upsub_PalmFinishFitCheckByPalmno. Each instance uses its own SqlHelper created in the
 * constructor. The save methods return the first cell of the first result as text.
 */
using System.Data.SqlClient;
using System.Data;

namespace PDA_WsDAL.DAL
{
    public class RemoveStorageInfo
    {
       #region 属性-sqldb
       /// <summary>
        /// 声明SqlHelper类
        /// </summary>
        public sqlDal.SqlHelper sqldb;


        /// <summary>
        /// 构造函数-返回sqldb
        /// </summary>
        public RemoveStorageInfo()
        {
            if (sqldb == null)
            {
                sqldb = new sqlDal.SqlHelper();
            }
        }
        #endregion

        /// <summary>
        /// 按任务号找库存-返回待盘点的
        /// </summary>
        /// <param name="palmno">PDA代码</param>
        /// <returns>20行和总数</returns>
        public DataSet GetRemoveStorage(string palmno, string pdtype)
        {
            // Lists only rows with status 1 or 2 for this terminal and count type, at most 20 per
            // call, ordered by location and then part code.
            string sqlStr = @"
SELECT  TOP 20  serial, warehouse, fittingscoding, fittingsname, palmno, fitcount, pdcount, status, remark,
                remarktype, fitstatus, addnew, loginid, pdtime, pdtype, refuseremark, movewarehouse
FROM      sub_palmpdtask
WHERE   (status IN (1, 2)) AND (palmno = @palmno) AND (pdtype = @pdtype)
ORDER BY warehouse, fittingscoding";
            SqlParameter[] param={ 
                                  new SqlParameter("@palmno", palmno),
                                  new SqlParameter("@pdtype",pdtype)
                                 };
      
            return sqldb.Query(sqlStr, param);
      


           
        }


       /// <summary>
       /// 盘点单行数据
       /// </summary>
       /// <param name="serial">serial</param>
       /// <param name="Ismove">是否反盘点</param>
       /// <param name="palmno">PDA代码</param>
       /// <param name="loginid">操作人</param>
       /// <returns>>返回1表示成功,其他表示失败</returns>
        public string SaveRemoveCount(string checktype, string serial, bool Ismove, string palmno, string loginid)
        {
            string pdcount;
            // Ismove picks the count sent: false sends 0 and true sends 1.
            if (!Ismove)
            {
                pdcount = "0";
            }
            else
            {
                pdcount = "1";
            }
            // When Ismove is false, the caller's checktype is replaced by "1"; only with Ismove
            // true does the passed value reach the procedure.
            if (!Ismove)
            {
                checktype = "1";
            }

            // pdcount is written into the SQL text as the digit 0 or 1, while the other values
            // travel as parameters. The procedure's return code is selected as a one-cell result,
            // which the method returns as text.
            string SQLstring = @"
            DECLARE	@return_value int
            EXEC	@return_value = upSub_palmpdcheck
            @checktype = @checktype,
            @serial = @serial,
            @pdcount = " + pdcount + @",
            @remarktype = '',
            @remark = '',
            @palmno = @palmno,
            @loginid = @loginid
            SELECT	'Return Value' = @return_value";
            SqlParameter[] param ={
                                      new SqlParameter("@checktype", checktype),
                                      new SqlParameter("@serial", serial),
                                      new SqlParameter("@palmno", palmno),
                                      new SqlParameter("@loginid", loginid)
                                  };

            DataSet ds = sqldb.Query(SQLstring, param);

            return ds.Tables[0].Rows[0][0].ToString();
            

        }

        /// <summary>
        /// 全部单据盘点
        /// </summary>
        /// <param name="LoginId">操作人</param>
        /// <param name="PalmNo">PDA代码</param>
        /// <param name="pdtype">盘点类型</param>
        /// <returns></returns>
        public string SaveAllRemoveTask(string LoginId, string PalmNo, string pdtype)
        {
            // The SELECT after EXEC supplies the single cell that the method returns as text. An
            // empty result would throw at the row index.
            string SqlStr = @"
            EXEC upsub_PalmFinishFitCheckByPalmno
            @operator = @operator, -- varchar(10)
            @palmno = @palmno, -- varchar(2)
            @pdtype = @pdtype -- int 
            SELECT @@rowcount AS ROWS
            ";
            SqlParameter[] param ={
                                      new SqlParameter("@operator", LoginId),
                                      new SqlParameter("@palmno", PalmNo),
                                      new SqlParameter("@pdtype", pdtype)
                                  };
            DataSet ds = sqldb.Query(SqlStr, param);

            return ds.Tables[0].Rows[0][0].ToString();
        }
    }
}

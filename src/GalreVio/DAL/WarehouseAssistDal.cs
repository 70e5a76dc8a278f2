/*
 * Serves a handheld warehouse-assist workflow against SQL Server through the sqlDal.SqlHelper
 * created in the constructor. GetSubPalmstockdetailtemp sends one batch that does two things. It
 * first reads the finished stock-type '3' tasks for a handheld and department, joined with part,
 * location, series, user, department and brand data. It then flags those tasks as received by the
 * handheld. upsub_DealWarehouseAssistance passes one task row, the operator and a new physical
 * number to a stored procedure, and turns success or failure into a string result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;
using System.Data.SqlClient;
using System.IO.Compression;
using sqlDal;

namespace GalreVio.DAL
{
    public class WarehouseAssistDal
    {
        #region 声明SqlHelper类并创建构造函数
        /// <summary>
        /// 声明数据库操作类
        /// </summary>
        public sqlDal.SqlHelper sqldb;

        /// <summary>
        /// 构造函数
        /// </summary>
        public WarehouseAssistDal()
        {
            // sqldb has no initializer, so it is always null here and every instance gets its own
            // SqlHelper for all later queries.
            if (sqldb == null)
            {
                sqldb = new sqlDal.SqlHelper();
            }
        }
        #endregion

        /// <summary>
        /// 得到仓库备货的数据
        /// </summary>
        /// <param name="palmno">手持机号</param>
        /// <param name="depid">部门代码</param>
        /// <returns></returns>
        public DataTable GetSubPalmstockdetailtemp(string palmno,string depid)
        {
            // The inner joins drop any task whose part has no fit_fittingsinfo row, no
            // fit_fitdepware row for the task's department, no matching car series or no
            // pub_selldep row. The left joins keep tasks with no dealing user or no brand entry,
            // and brandclassname then comes back as an empty string. The filter ignores
            // PdaRecvTask, so tasks flagged by an earlier call are returned again.
            string SQLstring = 
            @"  SELECT	  a.serial,
                                      b.pictures as fitImgCount, --图片数
		                                    a.fittingscoding,	
		                                    a.warehouse,		
		                                    b.fittingsname,
		                                    b.unit,
		                                    a.fitstatus, --任务名
		                                    g.loginname, --任务发布人
		                                    b.practicality, --实物号
		                                    a.pdaaccepttime,
		                                    b.producingarea,--产地
		                                    ISNULL(e.brandclassname, '') AS brandclassname,--品牌
		                                    b.oemcode, --oem
		                                    b.factoryclass,--厂家变化
		                                    a.billerremark,--备注
		                                    b.carmodel,--型号
		                                    d.carseriesname,--系列
		                                    f.depname,--仓库
		                                    a.dealtype --1=看货 2=拍照 3=修改实物号
                                     FROM	sub_palmstockdetailtemp AS a
                                     INNER JOIN fit_fittingsinfo AS b ON a.fittingscoding = b.fittingscoding
                                     INNER JOIN dbo.fit_fitdepware c ON a.fittingscoding = c.fittingscoding
					                                    AND a.depidw = c.depid
                                     JOIN 	dbo.fit_carseries d ON b.carseries = d.carseriescode
                                     LEFT JOIN dbo.hr_loginuser g ON a.dealloginid = g.loginid
                                     INNER JOIN dbo.pub_selldep f ON a.depidw = f.depid
                                     LEFT OUTER JOIN ( SELECT	dataname AS brandclassname,
							                                    datavalue
				                                       FROM		pub_datacontent AS pub_datacontent_1
				                                       WHERE	( datacode LIKE 'brandclass' )
				                                     ) AS e ON e.datavalue = b.brandclass
                                     WHERE	a.stocktype = '3'
		                                    AND ( a.palmno = @palmno )
		                                    AND ( a.finish = 1)  
                                            AND a.depidw=@depid";
            // Appended to the same batch, so it runs after the SELECT. The returned rows therefore
            // show the state before flagging, and only rows still at PdaRecvTask = 0 are switched
            // to 1.
            SQLstring += @" UPDATE sub_palmstockdetailtemp SET PdaRecvTask=1 WHERE finish=1 AND palmno=@palmno AND PdaRecvTask=0 AND depidw=@depid AND (stocktype = '3') ";
            SqlParameter[] mySqlParam ={
                                           new SqlParameter("@palmno",palmno),
                                           new SqlParameter("@depid",depid)
                                       };
            // Both statements share the @palmno and @depid parameters, and the SELECT is the only
            // statement in the batch that yields rows.
            return sqldb.ExecuteQuery(SQLstring, mySqlParam);

        }

        /// <summary>
        /// 协助处理 核实和修改实物号
        /// </summary>
        /// <param name="serial">serial</param>
        /// <param name="dealer">操作人</param>
        /// <param name="practicality">修改实物号</param>
        /// <returns>返回1表示成功,其他表示失败</returns>
        public string upsub_DealWarehouseAssistance(string serial, string dealer, string practicality)
        {
            try
            {
                string SqlStr =
                                            @" EXEC dbo.upsub_DealWarehouseAssistance  @serial = @serial, -- int
	                                                                    @dealer = @dealer, -- varchar(2) --操作人
	                                                                    @practicality = @practicality -- varchar(20) --实物号 ";
                SqlParameter[] mySqlParam ={
                                               new SqlParameter("@serial",serial),
                                               new SqlParameter("@dealer",dealer),
                                               new SqlParameter("@practicality",practicality)
                                           };
                sqldb.ExecuteNonQuery(SqlStr, mySqlParam);
                // Reached only when ExecuteNonQuery did not throw; the procedure's own outcome is
                // not read, so "1" means only that the call completed.
                return "1";
            }
            catch (Exception e)
            {
                // Any exception becomes its message text, so callers must compare the result with
                // "1" rather than catch exceptions.
                return e.Message;
            }
        }
    }

}

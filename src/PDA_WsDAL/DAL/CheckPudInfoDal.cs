/*
 * Runs the SQL behind inspection and packing: listing open send batches, resolving a scanned
 * package box to its send record, counting scans per box, checking scan totals and attaching a
 * record to a batch. Every method goes through the one SqlHelper created by the constructor and
 * passes values as SqlParameter objects. Reading a box in GetSendBoxInfoForAndroidByPackboxno
 * first raises that box's scan count. A positive unitesendboxserial marks send records merged into
 * one shipment, and several queries switch between the single record and the merged group on that
 * value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using sqlDal;

namespace PDA_WsDAL.DAL
{
    public class CheckPudInfoDal
    {
        /// <summary>
        /// Holds the helper shared by all methods of this instance. The constructor always creates
        /// it, because the field starts out null.
        /// </summary>
        public SqlHelper sqldb;
        public CheckPudInfoDal()
        {
            if (sqldb == null)
            {
                sqldb = new SqlHelper();
            }
        }

        /// <summary>
        /// Builds a parameter whose null value becomes an empty string, so a null argument is sent
        /// as '' rather than as a null parameter value.
        /// </summary>
        private static SqlParameter Param(string name, string value)
        {
            return new SqlParameter(name, value ?? "");
        }

        #region 验货装箱

        /// <summary>
        /// 获取发货批次
        /// </summary>
        /// <param name="senddep"></param>
        /// <returns></returns>
        public DataTable GetSendbatch(string senddep)
        {
            // Lists batches of the department that have status 0. The inner joins add the
            // send-mode name and the sender's login name. They also drop any batch whose sendmodel
            // has no 'sendmodel' entry in pub_datacontent or whose sender2 has no hr_loginuser
            // row.
            string sql = @"SELECT   sendbatchno, sender2,dbo.hr_loginuser.loginname,vehicleNum, sendtime, sendmodel,dbo.pub_datacontent.dataname, carmodel
            FROM      send_sendbatch 
            INNER JOIN  dbo.pub_datacontent  ON dbo.pub_datacontent.datavalue=send_sendbatch.sendmodel AND datacode='sendmodel'
            INNER JOIN dbo.hr_loginuser ON  send_sendbatch.sender2 = dbo.hr_loginuser.loginid
            WHERE   (status = 0) AND (senddep = @senddep) ";
            SqlParameter[] parameter = new SqlParameter[] { 
                  Param("@senddep", senddep)};
            return sqldb.ExecuteQuery(sql, parameter);
        }

        /// <summary>
        /// 验货装箱－发货流水信息 货运类型增加了其他 手机增加判断货运类型为其他的时候不判断批次
        /// </summary>
        /// <param name="packboxno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public DataTable GetSendBoxInfoForAndroidByPackboxno(string packboxno, string depid)
        {
            // The count is raised before the read below, so the returned scancount already
            // includes this scan; a box scanned twice before reads back 3.
            UpdateBoxCountByNo(packboxno);
            // The first SELECT resolves the box, within department depidw, to the merge serial
            // when unitesendboxserial is positive and otherwise to its own record's serial. For
            // example, a box on record 7 merged under 12 resolves to 12. The second SELECT then
            // returns one row per package box of record 12 and of every record merged under 12.
            // When no box matches, @sendboxserial stays NULL and the second SELECT returns no
            // rows.
            string sql = @" DECLARE @sendboxserial INT 						  
                            SELECT	@sendboxserial = CASE WHEN unitesendboxserial > 0 THEN unitesendboxserial ELSE b.sendboxserial END 
                            FROM	send_packagebox a JOIN dbo.send_sendbox b
                            ON a.sendboxserial = b.sendboxserial
                            WHERE	packboxno = @packboxno  AND b.depidw=@depid

                            SELECT	a.accname ,
		                            a.packages ,
		                            a.unitesendboxserial ,--大于0时用这个流水号else用sendboxserial
		                            a.isaddbatch ,
		                            a.transerial ,
		                            a.transportserial ,
		                            a.delivermodality ,
		                            b.packboxno ,
		                            b.scancount ,
                                   (CASE WHEN unitesendboxserial>0 THEN unitesendboxserial ELSE b.sendboxserial END) AS sendboxserial
                                    FROM	send_sendbox a	
		                            JOIN send_packagebox b ON a.sendboxserial = b.sendboxserial
                            WHERE	a.sendboxserial = @sendboxserial OR a.unitesendboxserial = @sendboxserial ";
            SqlParameter[] parameter = new SqlParameter[] { 
                  Param("@packboxno", packboxno),
                  Param("@depid", depid)};
            return sqldb.ExecuteQuery(sql, parameter);
        }

        /// <summary>
        /// 加入批次
        /// </summary>
        /// <param name="sendboxserial"></param>
        /// <param name="sendbatchno"></param>
        /// <param name="addcarriage"></param>
        /// <param name="loginid"></param>
        public void updatesend_AddtoSendbatch(int sendboxserial, string sendbatchno, string addcarriage, string loginid)
        {
            try
            {
                // Delegates to the stored procedure upsend_AddtoSendbatch, always with an empty
                // sender; addcarriage is passed as a string parameter.
                string sql = @"  EXEC dbo.upsend_AddtoSendbatch
                                    @sendboxserial = @sendboxserial, -- int
                                    @sendbatchno = @sendbatchno, -- varchar(12)
                                    @addcarriage = @addcarriage, -- money
                                    @loginid = @loginid, -- varchar(10)
                                    @sender = '' -- varchar(4) ";
                SqlParameter[] parameter = new SqlParameter[] { 
                      new SqlParameter("@sendboxserial", sendboxserial),
                      Param("@sendbatchno", sendbatchno),
                      Param("@addcarriage", addcarriage),
                      Param("@loginid", loginid)};
                sqldb.Query(sql, parameter);
            }
            catch (Exception)
            {
                // Any database error reaches the caller unchanged, and on success nothing is
                // reported back.
                throw;
            }
        }
        /// <summary>
        /// 验货装箱扫描明细表次数+1因校验用
        /// </summary>
        /// <param name="packboxno"></param>
        public void UpdateBoxCountByNo(string packboxno)
        {
            // Adds one to the scan counter of every package box row with this number; a number
            // with no row changes nothing.
            string sql = @" UPDATE  dbo.send_packagebox SET  scancount=scancount+1 WHERE packboxno =@packboxno ";
            SqlParameter[] parameter = new SqlParameter[] { 
                  new SqlParameter("@packboxno",packboxno)};
            sqldb.Query(sql, parameter);
        }

        /// <summary>
        /// 验货装箱－发货流水信息
        /// </summary>
        /// <param name="packboxno"></param>
        /// <param name="depid"></param>
        /// <returns></returns>
        public DataTable GetBoxCountByNo(string packboxno, string depid)
        {
            // Unlike GetSendBoxInfoForAndroidByPackboxno, this neither raises the scan count nor
            // follows a merge. It returns only the send record the box belongs to, and the caller
            // can test its unitesendboxserial for a merge.
            string sql = @"DECLARE @sendboxserial INT
             SELECT  @sendboxserial=a.sendboxserial
            FROM    dbo.send_packagebox a  JOIN dbo.send_sendbox b
                            ON a.sendboxserial = b.sendboxserial
            WHERE   packboxno = @packboxno  AND b.depidw=@depid

            SELECT  unitesendboxserial ,	--合包发货记录流水号，判断@unitesendboxserial 是否为0 =未合包  
            sendboxserial,
            packages,			--件数
            isaddbatch,
            transerial,
            transportserial,
            delivermodality
            FROM    dbo.send_sendbox                      --流水表记录
            WHERE   sendboxserial =@sendboxserial
            ";
            SqlParameter[] parameter = new SqlParameter[] { 
                  new SqlParameter("@packboxno",packboxno),
                  Param("@depid", depid)};
            return sqldb.ExecuteQuery(sql, parameter);
        }

        /// <summary>
        /// 根据合包流水获取 count验证
        /// </summary>
        /// <param name="unitesendboxserial"></param>
        /// <returns></returns>

        public DataTable GetboxCountByTow(string unitesendboxserial)
        {
            // The given value is bound to @sendboxserial, so this returns the send_sendbox row
            // whose own serial equals the merged serial, not the records merged under it.
            string sql = @"
            SELECT  unitesendboxserial ,	--合包发货记录流水号，判断@unitesendboxserial 是否为0 =未合包  
            sendboxserial,
            packages,			--件数
            isaddbatch,
            transerial,
            transportserial,
            delivermodality
            FROM    dbo.send_sendbox                      --流水表记录
            WHERE   sendboxserial =@sendboxserial
            ";
            SqlParameter[] parameter = new SqlParameter[] { 
                  new SqlParameter("@sendboxserial",unitesendboxserial)};
            return sqldb.ExecuteQuery(sql, parameter);
        }

        /// <summary>
        /// 验货装箱－发货信息 - 检测使用
        /// </summary>
        /// <param name="unitesendboxserial"></param>
        /// <param name="sendboxserial"></param>
        /// <returns></returns>
        public DataTable GetBoxCountByNoCheck(string unitesendboxserial, string sendboxserial)
        {
            // The string is parsed as an integer to pick the query. "12" lists the boxes of every
            // record merged under 12, "0" lists the boxes of the single record in sendboxserial,
            // and a non-numeric value throws FormatException.
            if (int.Parse(unitesendboxserial) > 0)
            {
                // Returns one row per package box, giving its scancount beside the packages count
                // of its send record.
                string sql = @"SELECT  b.sendboxserial ,		--发货流水号
                    packboxno ,			--箱号
                  b.packages,      --要求数量
                  scancount,			--扫描次数
                  b.accname
                   FROM   dbo.send_packagebox a
                   JOIN ( SELECT   *
                   FROM     dbo.send_sendbox
                  WHERE    unitesendboxserial = @unitesendboxserial
                   ) b ON a.sendboxserial = b.sendboxserial
                   ";
                SqlParameter[] parameter = new SqlParameter[] { 
                                new SqlParameter("@unitesendboxserial",unitesendboxserial),};
                return sqldb.ExecuteQuery(sql, parameter);
            }
            else
            {
                // The unmerged branch returns the same box and count columns plus the record's
                // serials and transport fields, matched on the package box's own sendboxserial.
                string sql = @"SELECT  dbo.send_sendbox.sendboxserial,
                dbo.send_packagebox.packboxno,
                dbo.send_sendbox.unitesendboxserial,	--合包发货记录流水号，判断@unitesendboxserial 是否为=未合包 
                dbo.send_sendbox.packages,			--件数
                dbo.send_sendbox.transerial,
                dbo.send_sendbox.transportserial,
                dbo.send_sendbox.delivermodality,
                dbo.send_packagebox.scancount,
                dbo.send_sendbox.accname
                FROM    dbo.send_packagebox join send_sendbox
                on dbo.send_packagebox.sendboxserial = dbo.send_sendbox.sendboxserial
                WHERE   dbo.send_packagebox.sendboxserial = @sendboxserial
                ";
                SqlParameter[] parameter = new SqlParameter[] { 
                                new SqlParameter("@sendboxserial",sendboxserial ),
                  };
                return sqldb.ExecuteQuery(sql, parameter);
            }

        }
        /// <summary>
        /// 验货装箱 判断是否需要录入运费
        /// </summary>
        /// <param name="sendboxserial"></param>
        /// <param name="Isunitesendboxserial"></param>
        /// <returns></returns>
        public bool InputMoney(int sendboxserial, bool Isunitesendboxserial)
        {
            // Chooses the lookup column: the record's own serial when not merged, otherwise every
            // record carrying this merge serial, of which only the first row is read.
            string boxSql = "";
            if (Isunitesendboxserial == false)
            {
                boxSql = @" SELECT  sendboxserial ,transerial,unitesendboxserial  FROM dbo.send_sendbox  where sendboxserial=@serial ";
            }
            else
            {
                boxSql = @" SELECT  sendboxserial ,transerial,unitesendboxserial  FROM dbo.send_sendbox where unitesendboxserial=@serial ";
            }
            SqlParameter[] boxParameters = new SqlParameter[] { 
                                new SqlParameter("@serial",sendboxserial )};
            DataSet boxDs = sqldb.Query(boxSql, boxParameters);
            int transerial = 0;
            // With no matching record, transerial stays 0 and the transport lookup below runs with
            // 0.
            if (boxDs.Tables[0].Rows.Count > 0)
            {
                transerial = int.Parse(boxDs.Tables[0].Rows[0]["transerial"].ToString());
            }
            string transportSql = @" SELECT transerial,batchprint  FROM dbo.send_transportinfo
            WHERE transerial = @transerial   ";
            SqlParameter[] transportParameters = new SqlParameter[] { 
                        new SqlParameter("@transerial",transerial )};
            DataSet transportDs = sqldb.Query(transportSql, transportParameters);

            // Returns true only when a transport row exists and its batchprint reads as true; a
            // bit column of 1 gives "True", and no row gives false.
            return transportDs.Tables[0].Rows.Count > 0 && bool.Parse(transportDs.Tables[0].Rows[0]["batchprint"].ToString());
        }
        #endregion
    }
}

/*
 * Reads and updates shipping package boxes for one depot through the db context inherited from
 * LinqDal. One query lists the box numbers not yet received, and one stored-procedure call marks a
 * box as received by an operator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using telbenix.Linq ;

namespace GalreVio.DAL
{
    public class DBJSDal : LinqDal
    {
        /// <summary>
        /// 获取未接收的 发运包装箱 
        /// by 仓库
        /// </summary>
        /// <returns></returns>
        public List<string> GetDBSend_packagebox(string depid)
        {
            // Only boxes whose send result has selltype '3' and whose account belongs to the depot
            // qualify; DISTINCT keeps each box number once even when the joins match several rows.
            string sql = @" SELECT DISTINCT
                                    a.packboxno
                            FROM    send_packagebox AS a
                                    INNER JOIN pub_selldep
                                    AS b ON b.accid = a.accid
                                    INNER JOIN send_sendbillresult
                                    AS c ON a.resultserial = c.resultserial
                            WHERE   ( c.selltype = '3' )
                                    AND ( b.depid = {0})
                                    AND a.isreceived = 0";
            return  db.ExecuteQuery<string>(sql, depid).ToList();
        }

        public int upsend_packageboxreceive(string packboxno, string loginid)
        {
            string sql = @"EXEC  upsend_packageboxreceive  @packboxno={0},@opertor={1}";
            db.ExecuteCommand(sql, packboxno, loginid);
            // The result is always 1; a failure surfaces as an exception, not as another value.
            return 1;
        }
    }
}

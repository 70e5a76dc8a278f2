using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using telbenix.Linq;
using ModBase.Mod;
using PrivaLia;
using System.Data.SqlClient;

namespace GalreVio.DAL
{
    public class BHYWDal : LinqDal
    {

        /// <summary>
        /// 上线：出库对出库箱货，发货扫描装箱（出库箱）扫描条码
        /// </summary>
        /// <param name="boxCode">出库箱条码</param>
        /// <returns></returns>
        public List<BHYWData> upware_AIboxCodeSearch(string boxCode)
        {
            try
            {
                string sql = " EXEC dbo.upware_AIboxCodeSearch @boxCode = {0} -- varchar(32) ";
                // Null becomes an empty string because a null parameter value cannot be sent here.
                return db.ExecuteQuery<BHYWData>(sql, boxCode ?? "").ToList();
            }
            catch (Exception)
            {
                // A failure reaches the caller, so it is not taken for a box code with no rows.
                throw;
            }
        }

        /// <summary>
        /// 上架通知单确认
        /// </summary>
        /// <param name="boxcode"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public string upware_AIOutBillupBoxAffirm(string boxcode, string loginid)
        {
            try
            {
                string sql = " EXEC dbo.upware_AIOutBillupBoxAffirm @boxcode = {0},@loginid={1} ";
                db.ExecuteCommand(sql, boxcode ?? "", loginid ?? "");
                // "1" means success; any other return value is an exception message for display.
                return "1";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}

/*
 * Reads oemlenth, carseriescode and leftspacevalid from fit_carseries for the fixed series code
 * '001', returning them as a DataSet through a SqlHelper created per instance.
 */
using System.Data.SqlClient;
using System.Data;

namespace PDA_WsDAL.DAL
{
    public class SacnTypeInfo
    {
        /// <summary>
        /// 声明SqlHelper类
        /// </summary>
        public sqlDal.SqlHelper sqldb;


        /// <summary>
        /// 构造函数-返回sqldb
        /// </summary>
        public SacnTypeInfo()
        {
            if (sqldb == null)
            {
                sqldb = new sqlDal.SqlHelper();
            }
        }

        /// <summary>
        /// 获取扫描类型
        /// </summary>
        /// <returns></returns>
        public DataSet GetSacnType()
        {

            string sqlStr = " SELECT oemlenth, carseriescode,leftspacevalid FROM fit_carseries WHERE (carseriescode = '001') ";
            return sqldb.Query(sqlStr);
        }


    }
}

/*
 * Provides handheld login checks and configuration lookups over SQL Server through a SqlHelper
 * created per instance, although the class derives from LinqDal. The configuration readers return
 * the first row's value as text. When no row exists they fall back to a fixed string such as "-1",
 * "1" or "0", so callers can test the result without null checks. CheckLogin compares the stored
 * password with an uppercase hexadecimal MD5 digest built by GetDbPassword and ConvertBytetoHex.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
using telbenix.Linq;

namespace PDA_WsDAL.DAL
{
    public class Longinfo : LinqDal
    {
        #region    定义SqlHelper对象

        public sqlDal.SqlHelper sqldb;

        /// <summary>
        /// Lookup table for ConvertBytetoHex: index n holds the uppercase hex character for the
        /// 4-bit value n.
        /// </summary>
        private char[] hexDigits = { '0', '1', '2', '3', '4', '5', '6', '7', '8',
                                       '9', 'A', 'B', 'C', 'D', 'E', 'F'};

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数

        /// </summary>
        public Longinfo()
        {
            if (sqldb == null)
            {
                // sqldb has no initializer, so every instance creates its own SqlHelper here.
                sqldb = new sqlDal.SqlHelper();
            }
        }

        #endregion

        /// <summary>
        /// 询价单的过滤状态
        /// </summary>
        /// <returns>所有备货操作的过滤状态</returns>
        public DataTable GetWare_PDADisplayInfo()
        {
            // Returns all columns of the rows whose DisplayType is '备货', with no parameters or
            // ordering.
            string sqlStr = " SELECT * FROM dbo.ware_PDADisplayInfo WHERE DisplayType = '备货' ";
            return sqldb.ExecuteQuery(sqlStr);
        }


        /// <summary>
        /// 获取部门配置值
        /// </summary>
        /// <param name="paracode">配置字段</param>
        /// <param name="depid">部门</param>
        /// <returns>返回配置值，若不存在,返回-1</returns>
        public string GetPub_selldepconfig(string paracode, string depid)
        {

            string sqlStr = " SELECT paravalue FROM dbo.pub_selldepconfig WHERE paracode = @paracode AND depid = @depid ";
            SqlParameter[] mysqlParams ={
                                            new SqlParameter("@paracode", paracode),
                                            new SqlParameter("@depid", depid)
                                        };
            DataSet ds = sqldb.Query(sqlStr, mysqlParams);

            // An existing row whose paravalue is NULL yields an empty string, not "-1", since only
            // a missing row triggers the fallback.
            if (ds.Tables[0].Rows.Count != 0)
            {
                return ds.Tables[0].Rows[0]["paravalue"].ToString();
            }

            return "-1";
        }

        /// <summary>
        /// 获取部门配置（PubSelldepconfig）和部门配置字典（pubSelldepdictionary）的值
        /// 逻辑：配置表里面有值，则加载配置值
        /// 否则加载部门字典表的默认值
        /// </summary>
        /// <param name="paracode">配置字段</param>
        /// <param name="depid">部门</param>
        /// <returns>返回配置值，若不存在,返回-1</returns>
        public string GetPubSelldepconfigAndSellDepDictionary(string paracode, string depid)
        {
            // The dictionary drives the query and the department's config is left-joined, so an
            // override wins and the dictionary default fills in otherwise. With defaultvalue '0'
            // and no config row for the department, the result is "0". "-1" comes back only when
            // paracode is absent from the dictionary.
            string sqlStr = @"  SELECT ISNULL(b.paravalue,a.defaultvalue) as paravalue 
                               FROM dbo.pub_selldepdictionary a 
                               LEFT JOIN dbo.pub_selldepconfig b 
                                 ON b.paracode = a.paracode AND b.depid=@depid WHERE a.paracode =  @paracode ";
            SqlParameter[] mysqlParams ={
                                            new SqlParameter("@depid", depid),
                                            new SqlParameter("@paracode", paracode)
                                        };
            DataSet ds = sqldb.Query(sqlStr, mysqlParams);
            if (ds.Tables[0].Rows.Count != 0)
            {
                return ds.Tables[0].Rows[0]["paravalue"].ToString();
            }
            return "-1";
        }


        
        /// <summary>
        /// 取用户配置
        /// </summary>
        /// <param name="paracode">配置字段</param>
        /// <returns>配置值</returns>
        public string pub_sysconfig(string paracode)
        {
            // Several columns are selected, but only paravalue is returned; a missing paracode
            // gives "-1".
            string sqlStr = " SELECT  paracode ,"
            + "        paraname ,"
            + "        paravalue ,"
            + "        allowedit ,"
            + "        remark ,"
            + "        editer ,"
            + "        edittime ,"
            + "        paratype FROM dbo.pub_sysconfig   "
            + "        WHERE paracode = @paracode ";
            SqlParameter[] mysqlParams ={
                                            new SqlParameter("@paracode", paracode)
                                        };

            DataSet ds = sqldb.Query(sqlStr, mysqlParams);
            if (ds.Tables[0].Rows.Count != 0)
            {
                return ds.Tables[0].Rows[0]["paravalue"].ToString();
            }

            return "-1";
        }

        /// <summary>
        /// 检测手持机操作人员登陆是否合法
        /// </summary>
        /// <param name="UserName">操作人代码</param>
        /// <param name="PassWord">操作人密码</param>
        /// <returns>成功返回真</returns>
        public bool CheckLogin(string UserName, string PassWord)
        {
            // Only users with valid = 1 are found, so a disabled account fails the same way as an
            // unknown one.
            string SqlStr = "SELECT   loginid, password, loginname  FROM  hr_loginuser  where valid=1 and loginid=@loginid";

            SqlParameter[] mysqlParams ={	
											   new SqlParameter("@loginid", UserName)
									   };
            DataSet ds = sqldb.Query(SqlStr, mysqlParams);
            if (ds.Tables[0].Rows.Count != 0)
            {
                // Column index 1 is password, following the SELECT order.
                string storedPassword = ds.Tables[0].Rows[0][1].ToString();
                // Both sides are uppercased, so a digest stored in lowercase still matches. A null
                // PassWord reaches UTF8.GetBytes only after a user row is found, and throws there.
                if (storedPassword.ToUpper() == GetDbPassword(PassWord).ToUpper())
                { return true; }
                return false;

            }

            return false;
        }

        /// <summary>
        /// 内蒙改康标志
        /// </summary>
        /// <returns>0为内蒙 1为康标</returns>
        public string PDAStandard()
        {
            string SqlStr = " SELECT Standard FROM  pub_companyinfo ";
            DataSet ds = sqldb.Query(SqlStr);

            if (ds.Tables[0].Rows.Count != 0)
            {
                return ds.Tables[0].Rows[0][0].ToString();
            }

            // With no pub_companyinfo row the result defaults to "1"; if there are several rows,
            // only the first is read.
            return "1";
        }


        /// <summary>
        /// 扫描验证类型
        /// </summary>
        /// <returns></returns>
        public string PDAScanCheck()
        {
            string SqlStr = " SELECT paravalue FROM dbo.pub_sysconfig WHERE paracode = 'FitCodeHasSpace' ";
            DataSet ds = sqldb.Query(SqlStr);

            if (ds.Tables[0].Rows.Count != 0)
            {
                return ds.Tables[0].Rows[0][0].ToString();
            }

            // Defaults to "0" when FitCodeHasSpace is not configured.
            return "0";
        }



        /// <summary>
        /// 用户密码加密
        /// </summary>
        /// <param name="password">要加密的密码</param>
        /// <returns>加密后的密码</returns>
        private string GetDbPassword(string password)
        {
            //md5加密
            MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
            UTF8Encoding UTF8 = new UTF8Encoding();
            // MD5 over the UTF-8 bytes of the password gives 16 bytes, and so a 32-character hex
            // string.
            return ConvertBytetoHex(md5CSP.ComputeHash(UTF8.GetBytes(password)));
        }

        /// <summary>
        /// 将密码bytes流转成string
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private string ConvertBytetoHex(byte[] bytes)
        {
            // Two output characters per input byte.
            char[] buf = new char[bytes.Length * 2];

            for (int i = 0; i < bytes.Length; i++)
            {
                int bt = bytes[i];
                // High nibble first, then low nibble: byte 0x3C gives '3' then 'C'.
                buf[i * 2] = hexDigits[bt >> 4];
                buf[i * 2 + 1] = hexDigits[bt & 0x0F];
            }

            return new string(buf);
        }

         /// <summary>
        ///  更改登录手持机密员工
        /// </summary>
        /// <param name="PalmNo">手持机号</param>
        /// <param name="LoginID">操作人员代码</param>
        public void ChangUser(string PalmNo, string LoginID,string depid)
        {
            // LoginID is sent as the procedure's @loginname argument. The Query result is
            // discarded, so only exceptions reach the caller.
            string sqlstr = @"
            EXEC  dbo.Pro_ChangUser
            @depid = @depid, -- varchar(2)
            @palmno = @palmno, -- varchar(20)
            @loginname = @loginname -- varchar(10)
            ";
            SqlParameter[] mysqlParams ={
                                            new SqlParameter("@depid", depid),
                                            new SqlParameter("@palmno", PalmNo),
                                            new SqlParameter("@loginname", LoginID)
                                        };
            sqldb.Query(sqlstr, mysqlParams);
        }

    }

  
 
}

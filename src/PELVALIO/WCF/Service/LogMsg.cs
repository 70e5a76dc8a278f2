/*
 * Appends timestamped text lines to daily files in a folder beside the application, deletes last
 * month's files on request, and dumps DataTables into a second folder for debugging. Log and
 * LogError differ only in their file-name prefix. Both go through WriteLog, whose static
 * ReaderWriterLockSlim serialises appends across threads in the process.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Threading;

namespace PELVALIO.WCF.Service
{
   public class LogMsg
    {
        /// <summary>
        /// Log and LogError both write into this one folder; only the file prefix separates them.
        /// </summary>
        private static string path = (AppDomain.CurrentDomain.BaseDirectory + @"\logError");   //定义记录日志的目录

       private static ReaderWriterLockSlim LogWriteLock = new ReaderWriterLockSlim();//log日志写入锁

       public static void Log(string txt)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);  //建立目录
            }
            // There is one file per day: a call appends to log followed by that day's yyyyMMdd,
            // and the first write of the day creates the file.
            string filePath = path + "\\log" + DateTime.Now.ToString("yyyyMMdd") + ".txt";   //定义文件名  
            string messageStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ":" + txt + "\r\n"; // 日志备注
            WriteLog(filePath, messageStr); //记录日志
        }

       /// <summary>
       /// 错误日志
       /// </summary>
       /// <param name="txt"></param>
       public static void LogError(string txt)
       {
           if (!Directory.Exists(path))
           {
               Directory.CreateDirectory(path);  //建立目录
           }
           string filePath = path + "\\logError" + DateTime.Now.ToString("yyyyMMdd") + ".txt";   //定义文件名  
           string messageStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ":" + txt + "\r\n"; // 日志备注
           WriteLog(filePath, messageStr); //记录日志
       }

       


       /// <summary>
       /// 写入log
       /// </summary>
       /// <param name="filePath"></param>
       /// <param name="txtStr"></param>
       private static void WriteLog(string filePath, string txtStr)
       {
           try
           {

               LogWriteLock.EnterWriteLock();
               // AppendAllText opens, appends and closes the file on each call. Any failure is
               // dropped by the empty catch, so logging never throws to the caller.
               File.AppendAllText(filePath, txtStr);
           }
           catch (Exception){ }
           finally
           {
               // Releasing the lock in finally keeps it from staying held after a failed append.
               LogWriteLock.ExitWriteLock();
           }
       }

       /// <summary>
       /// 删除上个月的log
       /// </summary>
       public static void delLog()
       {
           if (!Directory.Exists(path))
           {
               return;
           }
           // Only the previous calendar month is matched, so files from two or more months back
           // are left in place; in January, AddMonths(-1) gives December of the prior year.
           DirectoryInfo TheFolder = new DirectoryInfo(path);
           //遍历文件夹
           FileInfo[] fileInfoArr = TheFolder.GetFiles();
           foreach (FileInfo NextFile in fileInfoArr)//遍历文件 
           {
               // A name matches when "log" or "logError" is directly followed by last month's yyyyMM.
               if (NextFile.Name.Replace("logError", "log").IndexOf("log" + DateTime.Now.AddMonths(-1).ToString("yyyyMM")) > -1)
               {
                   File.Delete(NextFile.FullName);
               }
           }
       }

       private static string pathCsv = (AppDomain.CurrentDomain.BaseDirectory + @"\logCsv");   //定义记录中间数据的目录

       /// <summary>
       /// 调试保存中间数据专用
       /// </summary>
       /// <param name="dt"></param>
       public static void dtToCsv(DataTable dt)
       {
           if (!Directory.Exists(pathCsv))
           {
               Directory.CreateDirectory(pathCsv);  //建立目录
           }

           // The file name carries a timestamp down to the second and is opened in Append mode, so
           // two calls in the same second add to one file. The content is tab-separated text under
           // an .xls name, written in the system's default ANSI encoding.
           string colname = "";
           // 文件以excel方式打开
           using (FileStream objFileStream = new System.IO.FileStream(pathCsv + "\\Csv" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls", System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Write))
           using (StreamWriter strmWriteTxt = new System.IO.StreamWriter(new System.IO.BufferedStream(objFileStream), System.Text.Encoding.Default))
           {
               //写标题
               for (int i = 0; i < dt.Columns.Count; i++)
               {
                   colname = colname + dt.Columns[i].ColumnName + "\t";
               }
               // This drops the trailing tab and needs at least one column: with none, the header
               // is empty and Substring would get a length of -1.
               colname = colname.Substring(0, colname.Length - 1) + "\n";
               strmWriteTxt.Write(colname);

               foreach (DataRow dr in dt.Rows)
               {
                   string rowTxt = "";
                   for (int j = 0; j < dt.Columns.Count; j++)
                   {
                       // Cells are trimmed and joined with tabs, and a DBNull cell is written as
                       // empty text.
                       rowTxt = rowTxt + dr[j].ToString().Trim() + "\t";
                   }
                   rowTxt = rowTxt.Substring(0, rowTxt.Length - 1) + "\n";
                   strmWriteTxt.Write(rowTxt);
               }

               strmWriteTxt.Close();
               objFileStream.Close();
           }
       }

    }
}

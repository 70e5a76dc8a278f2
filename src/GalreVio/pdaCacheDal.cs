/*
 * Tracks which handheld devices are online in a static in-memory list keyed by palmno, and reports
 * it through PDA_WsDAL.DAL.GetTaskInfo. Request code calls add on each device contact.
 * clearUserListThread starts two background loops: one prunes entries idle for over ten minutes,
 * and the other sends the comma-joined device list every five minutes. clearUserListThreadEnd
 * aborts both loops. All three paths touch plOnlinePDA only inside plLock, and each creates the
 * list lazily, so add and the loops can start in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using telbenix.common;

namespace GalreVio
{
    /// <summary>
    /// This list is static and is shared by request threads and both background loops, which
    /// use it under plLock.
    /// </summary>
    public class pdaCacheDal
    {
        //存储pda在线
        private static List<pdaOnline> plOnlinePDA;
        /// <summary>
        /// A single lock object that guards plOnlinePDA for request threads and both loops.
        /// </summary>
        private static readonly object plLock = new object();
        public static void add(string palmno, string loginid, string depid,string version)
        {
            lock (plLock)
            {
                if (plOnlinePDA == null) plOnlinePDA = new List<pdaOnline>();
                // Lookup is by palmno only, so each device has one entry and a repeated call
                // refreshes it instead of adding a duplicate.
                var pdaOnLine = plOnlinePDA.Where(f => f.palmno == palmno).FirstOrDefault();
                if (pdaOnLine != null)
                {
                    // When a different operator logs in on the same device, the new operator is
                    // written through upPdaOnLine before the entry is overwritten.
                    if (pdaOnLine.loginid != loginid)
                    {
                        using (PDA_WsDAL.DAL.GetTaskInfo getTaskInfo = new PDA_WsDAL.DAL.GetTaskInfo())
                        {
                            getTaskInfo.upPdaOnLine(pdaOnLine.palmno, loginid);
                        }
                    }
                    pdaOnLine.loginid = loginid;
                    pdaOnLine.depid = depid;
                    pdaOnLine.version = version;
                    // Refreshing time here is what keeps the device from being removed by isIdle
                    // on the next pruning pass.
                    pdaOnLine.time = DateTime.Now;
                }
                else
                {
                    pdaOnLine = new pdaOnline()
                    {
                        palmno = palmno,
                        loginid = loginid,
                        depid = depid,
                        version=version,
                        time = DateTime.Now
                    };

                    plOnlinePDA.Add(pdaOnLine);

                    //记录日志
                    using (PDA_WsDAL.DAL.GetTaskInfo getTaskInfo = new PDA_WsDAL.DAL.GetTaskInfo())
                    {
                        // upPdaOnLine is also called for a first-time device, using the values
                        // just stored.
                        getTaskInfo.upPdaOnLine(pdaOnLine.palmno, pdaOnLine.loginid);
                    }
                }
                // Hour runs from 0 to 23, so only calls from 21:00 to 23:59 are logged; a call at
                // 20:59 has Hour 20 and writes nothing.
                if (DateTime.Now.Hour > 20)
                {
                    PELVALIO.WCF.Service.LogMsg.Log("OnLine[add]pdaOnline=" + pdaOnLine.ToJson());
                }
            }
        }

        static Thread staThread;
        static Thread staThreadUpdate;

        public static void clearUserListThread()
        {
            staThread = new Thread(new ThreadStart(clearUserList));
            staThread.SetApartmentState(ApartmentState.STA);
            staThread.Start();

            staThreadUpdate = new Thread(new ThreadStart(upPDAOnLineList));
            staThreadUpdate.SetApartmentState(ApartmentState.STA);
            staThreadUpdate.Start();
        }

        public static void clearUserListThreadEnd()
        {
            // The fields are set back to null so a later clearUserListThread starts from a clean
            // state.
            if (staThread != null) { staThread.Abort(); staThread = null; }
            if (staThreadUpdate != null) { staThreadUpdate.Abort(); staThreadUpdate = null; }

        }

        private static void clearUserList()
        {
            while (true)
            {
                lock (plLock)
                {
                    if (plOnlinePDA == null) plOnlinePDA = new List<pdaOnline>();
                    // The pass runs every ten minutes against a ten-minute threshold, so an entry
                    // refreshed just after a pass can stay for close to twenty minutes before it
                    // is removed.
                    plOnlinePDA.RemoveAll(isIdle);
                }

                Thread.Sleep(600000);//10分钟执行
            }
        }

        private static void upPDAOnLineList()
        {
            while (true)
            {
                string palmnos="";
                // Only the string build happens under the lock; the database call below runs after
                // the lock is released, so add calls are not held up by it.
                lock (plLock)
                {
                    if (plOnlinePDA == null) plOnlinePDA = new List<pdaOnline>();
                    foreach (var mod in plOnlinePDA)
                    {
                        // Each palmno is followed by a comma, so devices A and B give "A,B," and
                        // an empty list sends "".
                        palmnos += mod.palmno + ",";
                    }
                }
                using (PDA_WsDAL.DAL.GetTaskInfo getTaskInfo = new PDA_WsDAL.DAL.GetTaskInfo())
                {
                    getTaskInfo.upPdaOnLine(palmnos);
                }
                Thread.Sleep(300000);//5分钟执行
            }
        }
        public static bool isIdle(pdaOnline mod)
        {
            // Example: an entry with time 10:00 counts as idle from just after 10:10; at exactly
            // 10:10 the two values are equal and the entry stays.
            if (mod.time.AddMinutes(10) < DateTime.Now)
            {
                return true;
            }
            return false;
        }
    }

    public class pdaOnline
    {
        public string palmno { set; get; }
        public string loginid { set; get; }
        public string depid { set; get; }
        public string version { set; get; }
        public System.DateTime time { set; get; }
    }
}

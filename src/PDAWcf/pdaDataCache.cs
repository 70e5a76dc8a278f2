/*
 * Holds a private static TaskData slot, where TaskData pairs a list of task counts with the time
 * they last changed.
 */
using PrivaLia;
using SYRETO.Service.Common;
using System;
using System.Collections.Generic;
using System.Web;

namespace PDAWcf
{
    public class pdaDataCache
    {
        private static TaskData _TaskData;

    }

    public class TaskData
    {
        public List<TaskCountMod> plTaskCount { get; set; }
        public DateTime changeTime { get; set; }
    }


}

using System;
using System.Collections.Generic;
using PrivaLia;
using GalreVio.DAL;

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

/*
 * Extension method that hands a DataTable to JsonHelper.GetList<T> and returns the list of T it
 * builds.
 */
using System.Collections.Generic;
using System.Data;
using telbenix.common;

namespace wcfJson
{
    /// <summary>
    /// DataTable转换为实体列表
    /// </summary>
    public static class JsonDal
    {
        public static List<T> GetList<T>(this DataTable dt) where T : class, new()
        {
            return JsonHelper.GetList<T>(dt);
        }
    }
}

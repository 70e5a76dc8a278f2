/*
 * Generic data-access base for any LINQ to SQL entity type, all going through the
 * PelvalioDataClassesDataContext from the model. Inserts, deletes and queries share one long-lived
 * context held in db, so their change tracking and identity cache carry over between calls.
 * Updates of detached entities use a short-lived context of their own instead. The filters and
 * sort keys are plain delegates rather than expressions, so rows are read from the table and then
 * filtered, sorted and paged in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System.Configuration;
using Pelvalio.PDA.Model;

namespace telbenix.Linq
{
    public abstract class LinqBaseDal<T> where T : class, new()
    {
        /// <summary>
        /// The static connection field is initialized before any instance exists, so this
        /// initializer already sees the value read from the SqlServer app setting.
        /// </summary>
        public PelvalioDataClassesDataContext db = new PelvalioDataClassesDataContext(connection);
        static string connection = ConfigurationSettings.AppSettings["SqlServer"];
        #region 添加实体
        /// <summary>
        /// 添加实体
        /// </summary>
        public T AddEntity(T entity)
        {
            db.GetTable<T>().InsertOnSubmit(entity);
            // After the submit, database-generated columns synced on insert, such as the IDENTITY
            // id of fit_carname, are filled in on the returned entity.
            db.SubmitChanges();
            return entity;
        }
        /// <summary>
        /// 添加实体集合
        /// </summary>
        public int AddEntity(List<T> pl)
        {
            db.GetTable<T>().InsertAllOnSubmit(pl);
            db.SubmitChanges();
            return pl.Count();
        }
        #endregion

        #region 修改实体
        /// <summary>
        /// 修改实体
        /// </summary>
        public void UpdateEntity(T entity)
        {
            using (PelvalioDataClassesDataContext con = new PelvalioDataClassesDataContext(connection))
            {
                // Attaching in a fresh context avoids clashing with an entity db may already
                // track; the entity enters as unchanged.
                con.GetTable<T>().Attach(entity);
                // Reloading the stored row while keeping the entity's values as current makes the
                // differing columns count as changed, so SubmitChanges writes them.
                con.Refresh(RefreshMode.KeepCurrentValues, entity);
                con.SubmitChanges();
            }
        }
        /// <summary>
        /// 修改实体
        /// </summary>
        public void UpdateEntitySave(T entity)
        {
            // The entity argument is not used; only changes to objects db already tracks are
            // saved.
            db.SubmitChanges();
        }
        /// <summary>
        /// 修改实体集合
        /// </summary>
        public void UpdateEntity(List<T> pl)
        {
            using (PelvalioDataClassesDataContext con = new PelvalioDataClassesDataContext(connection))
            {
                con.GetTable<T>().AttachAll(pl);
                con.Refresh(RefreshMode.KeepCurrentValues, pl);
                con.SubmitChanges();
            }
        }
        #endregion

        #region 删除实体
        /// <summary>
        /// 删除实体
        /// </summary>
        public void DeleteEntity(T entity)
        {
            db.GetTable<T>().DeleteOnSubmit(entity);
            db.SubmitChanges();
        }
        /// <summary>
        /// 删除实体集合
        /// </summary>
        public void DeleteAllEntity(List<T> pl)
        {
            db.GetTable<T>().DeleteAllOnSubmit(pl);
            db.SubmitChanges();
        }
        #endregion

        #region 获取实体
        /// <summary>
        /// 根据lambda表达式查询单个实体
        /// </summary>
        public T GetEntitie(Func<T, bool> whereLambda)
        {
            // Returns null when nothing matches and throws when more than one row matches.
            return db.GetTable<T>().SingleOrDefault(whereLambda);
        }
        /// <summary>
        /// 根据lambda表达式查询单个实体
        /// </summary>
        public T GetEntitieFirst(Func<T, bool> whereLambda)
        {
            return db.GetTable<T>().FirstOrDefault(whereLambda);
        }
        /// <summary>
        /// 根据lambda表达式查询单个实体 降序
        /// </summary>
        public T GetEntitieFirstDesc<S>(Func<T, bool> whereLambda, Func<T, S> lambda)
        {
            // The whole table is ordered by the key first, then the first row passing the filter
            // is taken.
            return db.GetTable<T>().OrderByDescending(lambda).FirstOrDefault(whereLambda);
        }
        /// <summary>
        /// 根据lambda表达式查询单个实体 升序
        /// </summary>
        public T GetEntitieFirstAsc<S>(Func<T, bool> whereLambda, Func<T, S> lambda)
        {
            return db.GetTable<T>().OrderBy(lambda).FirstOrDefault(whereLambda);
        }
        /// <summary>
        /// 根据lambda表达式查询实体集合
        /// </summary>
        public IQueryable<T> GetEntities(Func<T, bool> whereLambda)
        {
            // The result wraps an in-memory sequence, so further query operators on it run in
            // memory, not as SQL.
            return db.GetTable<T>().Where(whereLambda).AsQueryable();
        }
        /// <summary>
        /// 根据lambda表达式查询实体集合 Desc
        /// </summary>
        public IQueryable<T> GetEntities<S>(Func<T, bool> whereLambda, Func<T, S> orderByDesclambda, int count)
        {
            return db.GetTable<T>().Where(whereLambda).OrderByDescending(orderByDesclambda).Take(count).AsQueryable();
        }
        /// <summary>
        /// 根据lambda表达式查询实体集合
        /// </summary>
        public IQueryable<T> GetPagerEntities<S>(out int totalCount, Func<T, bool> whereLambda, bool isAsc, Func<T, S> orderByLambda, int index = 1, int size = 20)
        {
            var list = db.GetTable<T>().Where(whereLambda);
            // The total counts every match before paging, for computing the page count.
            totalCount = list.Count();
            // Pages are 1-based: index 3 with size 20 skips 40 rows and takes the next 20.
            if (isAsc)
                list = list.OrderBy(orderByLambda).Skip((index - 1) * size).Take(size).AsQueryable();
            else
                list = list.OrderByDescending(orderByLambda).Skip((index - 1) * size).Take(size).AsQueryable();
            return list.AsQueryable();
        }

        /// <summary>
        /// 执行Sql
        /// </summary>
        public List<T> ExecuteQuery(String sql)
        {
            return db.ExecuteQuery<T>(sql).ToList();
        }
        /// <summary>
        /// 执行Sql
        /// </summary>
        public List<T> ExecuteQuery(String sql, params Object[] parameters)
        {
            // Placeholders such as {0} in the SQL text are filled from parameters in order, passed
            // as query parameters.
            return db.ExecuteQuery<T>(sql, parameters).ToList();
        }
        #endregion
    }
}

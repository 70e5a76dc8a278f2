/*
 * Records defective parts per part code and department in three tables: a header row for the part
 * and department pair, one detail row per defective unit, and image rows that link a detail to an
 * uploaded file id. Callers first look up the header id, which is 0 when none exists, then pass
 * that id to addWare_defectiveGoods, which creates the header on first use. Details are listed
 * with their image counts, and deleting a detail removes its image links first.
 */
using System.Collections.Generic;
using System.Linq;
using PrivaLia;
using telbenix.Linq;

namespace GalreVio.DAL
{
    /// <summary>
    /// 次品登记数据访问
    /// </summary>
    public class ware_defectiveGoodsDal : LinqDal
    {
        /// <summary>
        /// 获取配件在部门的次品登记（未登记时defectiveGoodsHeaderID为0）
        /// </summary>
        public List<ware_defectiveGoodsData> GetWare_defectiveGoodsData(string fitid, string depid)
        {
            // The CROSS JOIN filtered on both keys gives at most one part and department pair, and
            // the LEFT JOIN keeps it when no header exists. An unknown part code or department
            // gives an empty list, and several headers for the same pair give several rows.
            string sql = @"SELECT f.fittingscoding, f.fittingsname, d.depid, d.depname,
                                  ISNULL(h.defectiveGoodsHeaderID, 0) AS defectiveGoodsHeaderID
                           FROM dbo.fit_fittingsinfo AS f
                                CROSS JOIN dbo.pub_selldep AS d
                                LEFT JOIN dbo.ware_defectiveGoodsData AS h ON h.fittingscoding = f.fittingscoding AND h.depid = d.depid
                           WHERE f.fittingscoding = {0} AND d.depid = {1}";
            return db.ExecuteQuery<ware_defectiveGoodsData>(sql, fitid, depid).ToList();
        }

        /// <summary>
        /// 新增次品明细，defectiveGoodsHeaderID为0时先新增次品登记；返回次品登记编号
        /// </summary>
        public int addWare_defectiveGoods(string fitid, string depid, string description, int defectiveGoodsHeaderID, string loginid)
        {
            // A 0 here is the value GetWare_defectiveGoodsData reports when no header exists yet.
            if (defectiveGoodsHeaderID == 0)
            {
                db.ExecuteCommand("INSERT INTO dbo.ware_defectiveGoodsData (fittingscoding, depid, loginid) VALUES ({0}, {1}, {2})", fitid, depid, loginid);
                // The new header id is read back as the highest id stored for this part and
                // department.
                defectiveGoodsHeaderID = db.ExecuteQuery<int>("SELECT ISNULL(MAX(defectiveGoodsHeaderID), 0) FROM dbo.ware_defectiveGoodsData WHERE fittingscoding = {0} AND depid = {1}", fitid, depid).First();
            }
            // qty is always 1, so each call records one defective unit.
            db.ExecuteCommand("INSERT INTO dbo.ware_defectiveGoodsDetailData (defectiveGoodsHeaderID, description, qty, loginid) VALUES ({0}, {1}, 1, {2})", defectiveGoodsHeaderID, description, loginid);
            return defectiveGoodsHeaderID;
        }

        /// <summary>
        /// 获取次品明细及其图片数量
        /// </summary>
        public List<ware_defectiveGoodsDetailData> GetWare_defectiveGoodsDetailData(int defectiveGoodsHeaderID)
        {
            // The correlated subquery gives 0 for a detail with no images.
            string sql = @"SELECT a.defectiveGoodsDetailID, a.defectiveGoodsHeaderID, a.description, a.qty,
                                  (SELECT COUNT(*) FROM dbo.ware_defectiveGoodsImage AS b WHERE b.defectiveGoodsDetailID = a.defectiveGoodsDetailID) AS imageQty
                           FROM dbo.ware_defectiveGoodsDetailData AS a
                           WHERE a.defectiveGoodsHeaderID = {0}
                           ORDER BY a.defectiveGoodsDetailID";
            return db.ExecuteQuery<ware_defectiveGoodsDetailData>(sql, defectiveGoodsHeaderID).ToList();
        }

        /// <summary>
        /// 删除次品明细及其图片关联；返回删除的明细行数
        /// </summary>
        public int DelWare_defectiveGoodsDetailData(int defectiveGoodsDetailID)
        {
            // Image links go first so no image row points at a removed detail; the return counts
            // only detail rows, 0 for an unknown id.
            db.ExecuteCommand("DELETE FROM dbo.ware_defectiveGoodsImage WHERE defectiveGoodsDetailID = {0}", defectiveGoodsDetailID);
            return db.ExecuteCommand("DELETE FROM dbo.ware_defectiveGoodsDetailData WHERE defectiveGoodsDetailID = {0}", defectiveGoodsDetailID);
        }

        /// <summary>
        /// 关联次品明细与上传的图片文件；返回新增的行数
        /// </summary>
        public int addDefectiveGoodsImage(int defectiveGoodsDetailID, int fileID, string loginid)
        {
            return db.ExecuteCommand("INSERT INTO dbo.ware_defectiveGoodsImage (defectiveGoodsDetailID, fileID, loginid) VALUES ({0}, {1}, {2})", defectiveGoodsDetailID, fileID, loginid);
        }
    }
}

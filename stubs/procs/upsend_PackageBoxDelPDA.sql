-- Stand-in for the ERP stored procedure upsend_PackageBoxDelPDA (the ERP's procedures are not part of this project): destroys a box that has not left the warehouse: the counts packed in it go back to the sale lines' unpaid stock (send_palmstockdetail.payedcount), its lines and the box are deleted; errors for an unknown or shipped box.
CREATE PROCEDURE dbo.upsend_PackageBoxDelPDA @packboxno VARCHAR(12)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno) RAISERROR('箱号不存在', 16, 1);
IF EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno AND isfinished = 1) RAISERROR('该箱已出库，不能删除', 16, 1);
UPDATE p SET payedcount = p.payedcount - d.packcount
FROM dbo.send_palmstockdetail p JOIN dbo.send_packageboxdetail d ON d.billno = p.billno AND d.billserial = p.billserial AND d.stocktype = p.stocktype
WHERE d.packboxno = @packboxno;
DELETE FROM dbo.send_packageboxdetail WHERE packboxno = @packboxno;
DELETE FROM dbo.send_packagebox WHERE packboxno = @packboxno;
RETURN 0;

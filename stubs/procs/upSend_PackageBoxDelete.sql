-- Stand-in for the ERP stored procedure upSend_PackageBoxDelete (the ERP's procedures are not part of this project): takes one sale line out of a group box: its packed count goes back to the line's unpaid stock (send_palmstockdetail.payedcount) and off the box's count, and the box line is deleted; errors for a shipped box or a line the box does not hold.
CREATE PROCEDURE dbo.upSend_PackageBoxDelete @packboxno VARCHAR(12), @billserial INT
AS
IF EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno AND isfinished = 1) RAISERROR('该箱已出库', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.send_packageboxdetail WHERE packboxno = @packboxno AND billserial = @billserial) RAISERROR('箱内没有该销售记录', 16, 1);
UPDATE p SET payedcount = p.payedcount - d.packcount
FROM dbo.send_palmstockdetail p JOIN dbo.send_packageboxdetail d ON d.billno = p.billno AND d.billserial = p.billserial AND d.stocktype = p.stocktype
WHERE d.packboxno = @packboxno AND d.billserial = @billserial;
UPDATE dbo.send_packagebox SET packcount = packcount - (SELECT SUM(packcount) FROM dbo.send_packageboxdetail WHERE packboxno = @packboxno AND billserial = @billserial) WHERE packboxno = @packboxno;
DELETE FROM dbo.send_packageboxdetail WHERE packboxno = @packboxno AND billserial = @billserial;
RETURN 0;

-- Stand-in for the ERP stored procedure upware_StockPayFitPDACancel (the ERP's procedures are not part of this project): takes @dealcount paid pieces of one part of a sale bill back out of a box: the line's paid count, the box line (deleted at 0) and the box's count shrink; errors for an unknown or shipped box or when it does not hold that many of the part.
CREATE PROCEDURE dbo.upware_StockPayFitPDACancel @billno VARCHAR(12), @fittingscoding VARCHAR(20), @stocktype VARCHAR(1), @dealcount INT, @packboxno VARCHAR(12)
AS
DECLARE @billserial INT;
IF NOT EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno AND isfinished = 0) RAISERROR('箱号不存在或已出库', 16, 1);
SELECT @billserial = billserial FROM dbo.send_palmstockdetail WHERE billno = @billno AND fittingscoding = @fittingscoding AND stocktype = @stocktype;
IF @dealcount <= 0 OR NOT EXISTS (SELECT 1 FROM dbo.send_packageboxdetail WHERE packboxno = @packboxno AND billserial = @billserial AND stocktype = @stocktype AND packcount >= @dealcount) RAISERROR('箱内该零件数量不足', 16, 1);
UPDATE dbo.send_palmstockdetail SET payedcount = payedcount - @dealcount WHERE billno = @billno AND billserial = @billserial AND stocktype = @stocktype;
UPDATE dbo.send_packageboxdetail SET packcount = packcount - @dealcount WHERE packboxno = @packboxno AND billserial = @billserial AND stocktype = @stocktype;
DELETE FROM dbo.send_packageboxdetail WHERE packboxno = @packboxno AND billserial = @billserial AND stocktype = @stocktype AND packcount = 0;
UPDATE dbo.send_packagebox SET packcount = packcount - @dealcount WHERE packboxno = @packboxno;
RETURN 0;

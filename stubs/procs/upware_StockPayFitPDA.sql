-- Stand-in for the ERP stored procedure upware_StockPayFitPDA (the ERP's procedures are not part of this project): pays out (付货) @dealcount stocked pieces of one part of a sale bill into an open box: the line's paid count, the box line and the box's count grow; @stocked is 1 once every line of the bill is paid in full. Errors for a part not on the bill, an unknown or sealed box, or more than is stocked and unpaid.
CREATE PROCEDURE dbo.upware_StockPayFitPDA @stocked BIT OUTPUT, @billno VARCHAR(12), @fittingscoding VARCHAR(20), @stocktype VARCHAR(1), @dealcount INT, @deliveryer VARCHAR(10), @packboxno VARCHAR(12)
AS
DECLARE @billserial INT;
SELECT @billserial = billserial FROM dbo.send_palmstockdetail WHERE billno = @billno AND fittingscoding = @fittingscoding AND stocktype = @stocktype;
IF @billserial IS NULL RAISERROR('销售单中没有该零件', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno AND isinform = 0 AND isfinished = 0) RAISERROR('箱号不存在或已封箱', 16, 1);
IF @dealcount <= 0 OR @dealcount > (SELECT stockedcounts - payedcount FROM dbo.send_palmstockdetail WHERE billno = @billno AND billserial = @billserial AND stocktype = @stocktype) RAISERROR('付货数量超过已备货未付数量', 16, 1);
UPDATE dbo.send_palmstockdetail SET payedcount = payedcount + @dealcount WHERE billno = @billno AND billserial = @billserial AND stocktype = @stocktype;
UPDATE dbo.send_packageboxdetail SET packcount = packcount + @dealcount WHERE packboxno = @packboxno AND billserial = @billserial AND stocktype = @stocktype;
INSERT INTO dbo.send_packageboxdetail (packboxno, billserial, billno, packcount, stocktype)
SELECT @packboxno, @billserial, @billno, @dealcount, @stocktype
WHERE NOT EXISTS (SELECT 1 FROM dbo.send_packageboxdetail WHERE packboxno = @packboxno AND billserial = @billserial AND stocktype = @stocktype);
UPDATE dbo.send_packagebox SET packcount = packcount + @dealcount WHERE packboxno = @packboxno;
SET @stocked = CASE WHEN EXISTS (SELECT 1 FROM dbo.send_palmstockdetail WHERE billno = @billno AND payedcount < stockcounts) THEN 0 ELSE 1 END;
RETURN 0;

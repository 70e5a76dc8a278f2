-- Stand-in for the ERP stored procedure upware_DividePalmStockDetail (the ERP's procedures are not part of this project): divides stocked parts of one bill line to its customer: adds @DivideUpQty to the line's divided quantity (at most what is stocked and not yet paid out), records the divider and the nail-box flag; errors for an unknown line or too large a quantity.
CREATE PROCEDURE dbo.upware_DividePalmStockDetail @billno VARCHAR(12), @stocktype VARCHAR(1), @fittingscoding VARCHAR(20), @DivideUpQty INT, @DivideUper VARCHAR(4), @SendToNail BIT
AS
IF NOT EXISTS (SELECT 1 FROM dbo.send_palmstockdetail WHERE billno = @billno AND stocktype = @stocktype AND fittingscoding = @fittingscoding) RAISERROR('备货记录不存在', 16, 1);
IF @DivideUpQty <= 0 RAISERROR('分货数量必须大于0', 16, 1);
IF EXISTS (SELECT 1 FROM dbo.send_palmstockdetail WHERE billno = @billno AND stocktype = @stocktype AND fittingscoding = @fittingscoding
       AND DivideUpQty + @DivideUpQty > stockedcounts - payedcount) RAISERROR('分货数量超过可分货数量', 16, 1);
UPDATE dbo.send_palmstockdetail SET DivideUpQty = DivideUpQty + @DivideUpQty, DivideUper = @DivideUper, SendToNail = @SendToNail
WHERE billno = @billno AND stocktype = @stocktype AND fittingscoding = @fittingscoding;
RETURN 0;

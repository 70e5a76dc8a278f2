-- Stand-in for the ERP stored procedure upware_AIOutBillupBoxAffirm (the ERP's procedures are not part of this project): a PDA confirms an intelligent-warehouse out box: its quantities count as stocked for their bill lines (send_palmstockdetail) and the box is marked confirmed by @loginid; errors for an unknown or already confirmed box.
CREATE PROCEDURE dbo.upware_AIOutBillupBoxAffirm @boxcode VARCHAR(32), @loginid VARCHAR(10)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.ware_AIOutBillBox WHERE boxCode = @boxcode) RAISERROR('箱号不存在', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.ware_AIOutBillBox WHERE boxCode = @boxcode AND affirmer IS NULL) RAISERROR('该箱已确认', 16, 1);
UPDATE dbo.send_palmstockdetail SET stockedcounts = stockedcounts + (SELECT SUM(x.Quantity) FROM dbo.ware_AIOutBillBox x WHERE x.boxCode = @boxcode
       AND x.billno = send_palmstockdetail.billno AND x.stocktype = send_palmstockdetail.stocktype AND x.fittingscoding = send_palmstockdetail.fittingscoding)
WHERE EXISTS (SELECT 1 FROM dbo.ware_AIOutBillBox x WHERE x.boxCode = @boxcode
       AND x.billno = send_palmstockdetail.billno AND x.stocktype = send_palmstockdetail.stocktype AND x.fittingscoding = send_palmstockdetail.fittingscoding);
UPDATE dbo.ware_AIOutBillBox SET affirmer = @loginid, affirmtime = GETDATE() WHERE boxCode = @boxcode;
RETURN 0;

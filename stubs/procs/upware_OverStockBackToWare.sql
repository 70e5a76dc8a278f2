-- Stand-in for the ERP stored procedure upware_OverStockBackToWare (the ERP's procedures are not part of this project): returns a sale bill's over-stocked pieces (stocked beyond the required count) to the warehouse; what was already paid out stays (bills released early may be overpaid). An error for an unknown bill.
CREATE PROCEDURE dbo.upware_OverStockBackToWare @billno VARCHAR(12)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.send_palmstockdetail WHERE billno = @billno) RAISERROR('销售单不存在', 16, 1);
UPDATE dbo.send_palmstockdetail SET stockedcounts = CASE WHEN payedcount > stockcounts THEN payedcount ELSE stockcounts END
WHERE billno = @billno AND stockedcounts > stockcounts AND stockedcounts > payedcount;
RETURN 0;

-- Stand-in for the ERP stored procedure upbuy_OTWArrivedDirectFinish (the ERP's procedures are not part of this project): finishes the direct put-away checks of a purchase bill: the checked counts of its lines with buy_StockDetailArriveDirect rows become arrived (off the not-arrived count) and those rows are removed; an error for an unknown bill.
CREATE PROCEDURE dbo.upbuy_OTWArrivedDirectFinish @buyno VARCHAR(12), @checker VARCHAR(4)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.buy_stockbill WHERE buyno = @buyno) RAISERROR('采购单不存在', 16, 1);
UPDATE dbo.buy_stockdetail SET arrivedcount = arrivedcount + checkedcount, notarraivedcount = notarraivedcount - checkedcount, checkedcount = 0 WHERE buyno = @buyno AND buyserial IN (SELECT buyserial FROM dbo.buy_StockDetailArriveDirect);
DELETE FROM dbo.buy_StockDetailArriveDirect WHERE buyserial IN (SELECT buyserial FROM dbo.buy_stockdetail WHERE buyno = @buyno);

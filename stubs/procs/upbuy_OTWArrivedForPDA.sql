-- Stand-in for the ERP stored procedure upbuy_OTWArrivedForPDA (the ERP's procedures are not part of this project): the arrival of a purchase bill's checked goods in one warehouse (@CheckedIntelligent 0 manual, 1 intelligent): the checked counts of its lines checked for that warehouse (buy_stockdetailcheck) become arrived (off the not-arrived count) and those check rows are removed; an error for an unknown bill.
CREATE PROCEDURE dbo.upbuy_OTWArrivedForPDA @buyno VARCHAR(12), @checker VARCHAR(4), @CheckedIntelligent INT = 0
AS
IF NOT EXISTS (SELECT 1 FROM dbo.buy_stockbill WHERE buyno = @buyno) RAISERROR('采购单不存在', 16, 1);
UPDATE dbo.buy_stockdetail SET arrivedcount = arrivedcount + checkedcount, notarraivedcount = notarraivedcount - checkedcount, checkedcount = 0 WHERE buyno = @buyno AND buyserial IN (SELECT buyserial FROM dbo.buy_stockdetailcheck WHERE CheckedIntelligent = @CheckedIntelligent);
DELETE FROM dbo.buy_stockdetailcheck WHERE CheckedIntelligent = @CheckedIntelligent AND buyserial IN (SELECT buyserial FROM dbo.buy_stockdetail WHERE buyno = @buyno);

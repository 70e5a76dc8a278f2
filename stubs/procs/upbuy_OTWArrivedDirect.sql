-- Stand-in for the ERP stored procedure upbuy_OTWArrivedDirect (the ERP's procedures are not part of this project): records a PDA check of one purchase line in the direct put-away mode: a buy_StockDetailArriveDirect row (line, bill, count, checker, PDA) and @checkcount added to the line's checked count; an error when the bill has no such line or the count exceeds what is left to check.
CREATE PROCEDURE dbo.upbuy_OTWArrivedDirect @buyno VARCHAR(12), @buyserial INT, @checker VARCHAR(4), @palmno VARCHAR(4), @checkcount INT
AS
IF NOT EXISTS (SELECT 1 FROM dbo.buy_stockdetail WHERE buyserial = @buyserial AND buyno = @buyno) RAISERROR('采购单没有这个明细', 16, 1);
IF EXISTS (SELECT 1 FROM dbo.buy_stockdetail WHERE buyserial = @buyserial AND checkedcount + @checkcount > notarraivedcount) RAISERROR('点验数量超出可点验数量', 16, 1);
INSERT INTO dbo.buy_StockDetailArriveDirect (buyserial, buyno, checkcount, checker, palmno) VALUES (@buyserial, @buyno, @checkcount, @checker, @palmno);
UPDATE dbo.buy_stockdetail SET checkedcount = checkedcount + @checkcount WHERE buyserial = @buyserial;

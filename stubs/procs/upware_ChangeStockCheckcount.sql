-- Stand-in for the ERP stored procedure upware_ChangeStockCheckcount (the ERP's procedures are not part of this project): records a PDA check of one purchase line: adds @checkedcount to the line's checked count and notes the check (line, operator, manual or intelligent warehouse) in buy_stockdetailcheck; an error when the bill has no such line.
CREATE PROCEDURE dbo.upware_ChangeStockCheckcount @buyserial INT, @buyno VARCHAR(12), @checkedcount INT, @operator VARCHAR(10), @scancheck BIT = 1, @imperfect BIT = 0, @CheckedIntelligent BIT = 0
AS
IF NOT EXISTS (SELECT 1 FROM dbo.buy_stockdetail WHERE buyserial = @buyserial AND buyno = @buyno) RAISERROR('采购单没有这个明细', 16, 1);
UPDATE dbo.buy_stockdetail SET checkedcount = checkedcount + @checkedcount WHERE buyserial = @buyserial;
INSERT INTO dbo.buy_stockdetailcheck (buyserial, checker, CheckedIntelligent) VALUES (@buyserial, @operator, @CheckedIntelligent);

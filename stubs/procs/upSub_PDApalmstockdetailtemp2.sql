-- Stand-in for the ERP stored procedure upSub_PDApalmstockdetailtemp2 (the ERP's procedures are not part of this project): commits one picked stock-up line: its dealcount is added to the bill's stocked count (send_palmstockdetail) and the line leaves the PDA's list; the last statement's row count is 1 when the line was committed, 0 when no such line is on a PDA.
CREATE PROCEDURE dbo.upSub_PDApalmstockdetailtemp2 @billno VARCHAR(12), @stocktype VARCHAR(1), @fittingscoding VARCHAR(20), @serial INT
AS
UPDATE dbo.send_palmstockdetail SET stockedcounts = stockedcounts + (SELECT t.dealcount FROM dbo.sub_palmstockdetailtemp t WHERE t.serial = @serial)
WHERE billno = @billno AND stocktype = @stocktype AND fittingscoding = @fittingscoding
  AND billserial = (SELECT t.billserial FROM dbo.sub_palmstockdetailtemp t WHERE t.serial = @serial AND t.billno = @billno AND t.stocktype = @stocktype AND t.fittingscoding = @fittingscoding AND t.finish = 1);
DELETE FROM dbo.sub_palmstockdetailtemp WHERE serial = @serial AND billno = @billno AND stocktype = @stocktype AND fittingscoding = @fittingscoding AND finish = 1;

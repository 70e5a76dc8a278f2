-- Stand-in for the ERP stored procedure upsend_PDAAcceptStockTaskByBill (the ERP's procedures are not part of this project): hands the unallocated stock-up lines of one bill of the department to the PDA; an error when the bill has none.
CREATE PROCEDURE dbo.upsend_PDAAcceptStockTaskByBill @depid VARCHAR(2), @billno VARCHAR(12), @palmno VARCHAR(20)
AS
IF ISNULL(@palmno, '') = '' RAISERROR('手持机号不能为空', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmstockdetailtemp WHERE billno = @billno AND depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '') RAISERROR('单据没有待派的备货任务', 16, 1);
UPDATE dbo.sub_palmstockdetailtemp SET palmno = @palmno, finish = 1, PdaRecvTask = 0, pdaaccepttime = GETDATE(),
       dealloginid = (SELECT loginid FROM dbo.sub_palmdefine WHERE palmno = @palmno)
WHERE billno = @billno AND depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '';
RETURN 0;

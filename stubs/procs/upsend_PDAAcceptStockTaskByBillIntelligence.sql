-- Stand-in for the ERP stored procedure upsend_PDAAcceptStockTaskByBillIntelligence (the ERP's procedures are not part of this project): as upsend_PDAAcceptStockTaskByBill for a department with an intelligent warehouse: only the bill's lines a PDA picks (SplitAIWH = 0) are handed over; an error when it has none.
CREATE PROCEDURE dbo.upsend_PDAAcceptStockTaskByBillIntelligence @depid VARCHAR(2), @billno VARCHAR(12), @palmno VARCHAR(20)
AS
IF ISNULL(@palmno, '') = '' RAISERROR('手持机号不能为空', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmstockdetailtemp WHERE billno = @billno AND depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '' AND SplitAIWH = 0) RAISERROR('单据没有待派的备货任务', 16, 1);
UPDATE dbo.sub_palmstockdetailtemp SET palmno = @palmno, finish = 1, PdaRecvTask = 0, pdaaccepttime = GETDATE(),
       dealloginid = (SELECT loginid FROM dbo.sub_palmdefine WHERE palmno = @palmno)
WHERE billno = @billno AND depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '' AND SplitAIWH = 0;
RETURN 0;

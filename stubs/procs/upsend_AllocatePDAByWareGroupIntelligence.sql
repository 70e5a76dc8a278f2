-- Stand-in for the ERP stored procedure upsend_AllocatePDAByWareGroupIntelligence (the ERP's procedures are not part of this project): as upsend_AllocatePDAByWareGroup for a department with an intelligent warehouse: only the lines a PDA picks (SplitAIWH = 0) are handed over; @billno is the bill's number ('' when none waits).
CREATE PROCEDURE dbo.upsend_AllocatePDAByWareGroupIntelligence @depid VARCHAR(2), @palmno VARCHAR(20), @billno VARCHAR(12) OUTPUT
AS
IF ISNULL(@palmno, '') = '' RAISERROR('手持机号不能为空', 16, 1);
SET @billno = ISNULL((SELECT TOP 1 billno FROM dbo.sub_palmstockdetailtemp WHERE depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '' AND SplitAIWH = 0 ORDER BY inserttime, billno), '');
UPDATE dbo.sub_palmstockdetailtemp SET palmno = @palmno, finish = 1, PdaRecvTask = 0, pdaaccepttime = GETDATE(),
       dealloginid = (SELECT loginid FROM dbo.sub_palmdefine WHERE palmno = @palmno)
WHERE billno = @billno AND depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '' AND SplitAIWH = 0;
RETURN 0;

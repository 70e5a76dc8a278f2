-- Stand-in for the ERP stored procedure upsend_AllocatePDAByWareGroup (the ERP's procedures are not part of this project): hands the department's next waiting bill (its unallocated stock-up lines) to the PDA and returns the bill number in @billno ('' when no bill waits).
CREATE PROCEDURE dbo.upsend_AllocatePDAByWareGroup @depid VARCHAR(2), @palmno VARCHAR(20), @billno VARCHAR(12) OUTPUT
AS
IF ISNULL(@palmno, '') = '' RAISERROR('手持机号不能为空', 16, 1);
SET @billno = ISNULL((SELECT TOP 1 billno FROM dbo.sub_palmstockdetailtemp WHERE depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '' ORDER BY inserttime, billno), '');
UPDATE dbo.sub_palmstockdetailtemp SET palmno = @palmno, finish = 1, PdaRecvTask = 0, pdaaccepttime = GETDATE(),
       dealloginid = (SELECT loginid FROM dbo.sub_palmdefine WHERE palmno = @palmno)
WHERE billno = @billno AND depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '';
RETURN 0;

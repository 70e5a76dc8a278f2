-- Stand-in for the ERP stored procedure upsub_palmRushTakeRefresh (the ERP's procedures are not part of this project): a PDA grabs work from the department's pool. refreshType 1 (put-away / stock-in): the waiting put-away tasks without a PDA (status 1) in the department's bins (ware_depwarehouse) go to the palm; refreshType 2 (stock-up / stock-out): the department's next waiting bill (its unallocated stock-up lines) goes to the palm and its user. Errors for an unknown palm or refresh type.
CREATE PROCEDURE dbo.upsub_palmRushTakeRefresh @palmno VARCHAR(20), @loginid VARCHAR(10), @ipaddress VARCHAR(20) = '', @depid VARCHAR(2), @refreshType INT
AS
DECLARE @billno VARCHAR(12);
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmdefine WHERE palmno = @palmno) RAISERROR('手持机未定义', 16, 1);
IF @refreshType NOT IN (1, 2) RAISERROR('刷新类型错误', 16, 1);
UPDATE dbo.sub_palmfittingonsale SET palmno = @palmno
WHERE @refreshType = 1 AND ISNULL(palmno, '') = '' AND status = '1' AND warehouse IN (SELECT warehouse FROM dbo.ware_depwarehouse WHERE depid = @depid);
SET @billno = (SELECT TOP 1 billno FROM dbo.sub_palmstockdetailtemp WHERE depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '' ORDER BY inserttime, billno);
UPDATE dbo.sub_palmstockdetailtemp SET palmno = @palmno, finish = 1, PdaRecvTask = 0, pdaaccepttime = GETDATE(), dealloginid = @loginid
WHERE @refreshType = 2 AND billno = @billno AND depidw = @depid AND finish = 0 AND ISNULL(palmno, '') = '';
RETURN 0;

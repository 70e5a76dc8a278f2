-- Stand-in for the ERP stored procedure upSub_palmpdtaskmodifyStatus (the ERP's procedures are not part of this project): marks the tasks that a PDA has fetched as started. moditype 0: the palm's open count and bin-move tasks (sub_palmpdtask) and put-away tasks (sub_palmfittingonsale) whose serials are in the comma list @serial go from status 1 to @status (the callers pass 2); moditype 11: the palm's bin-check lines (sub_palmcheckwarehouse), which have no started state, are left as they are. Returns 1 when the palm had such tasks, 0 when it had none.
CREATE PROCEDURE dbo.upSub_palmpdtaskmodifyStatus @moditype VARCHAR(2), @serial VARCHAR(MAX), @palmno VARCHAR(20), @status INT
AS
DECLARE @n INT;
IF @moditype = '11' AND EXISTS (SELECT 1 FROM dbo.sub_palmcheckwarehouse WHERE palmno = @palmno AND status = '1') RETURN 1;
IF @moditype <> '0' RETURN 0;
SELECT @n = (SELECT COUNT(*) FROM dbo.sub_palmpdtask WHERE palmno = @palmno AND status = 1 AND serial IN (SELECT col FROM dbo.f_splitstr(@serial, ',')))
          + (SELECT COUNT(*) FROM dbo.sub_palmfittingonsale WHERE palmno = @palmno AND status = '1' AND serial IN (SELECT col FROM dbo.f_splitstr(@serial, ',')));
UPDATE dbo.sub_palmpdtask SET status = @status WHERE palmno = @palmno AND status = 1 AND serial IN (SELECT col FROM dbo.f_splitstr(@serial, ','));
UPDATE dbo.sub_palmfittingonsale SET status = @status WHERE palmno = @palmno AND status = '1' AND serial IN (SELECT col FROM dbo.f_splitstr(@serial, ','));
IF @n = 0 RETURN 0;
RETURN 1;

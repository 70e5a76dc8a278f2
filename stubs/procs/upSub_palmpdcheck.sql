-- Stand-in for the ERP stored procedure upSub_palmpdcheck (the ERP's procedures are not part of this project): records the PDA's check of one open sub_palmpdtask line of the palm (count, check type, remark type and text, checker, time); returns 1 when done, 0 when the palm has no open line with that serial.
CREATE PROCEDURE dbo.upSub_palmpdcheck @checktype VARCHAR(2), @serial INT, @pdcount INT, @remarktype VARCHAR(10) = '', @remark VARCHAR(200) = '', @palmno VARCHAR(20), @loginid VARCHAR(10)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmpdtask WHERE serial = @serial AND palmno = @palmno AND status IN (1, 2)) RETURN 0;
UPDATE dbo.sub_palmpdtask SET pdcount = @pdcount, fitstatus = @checktype, remarktype = @remarktype, remark = @remark, loginid = @loginid, pdtime = GETDATE() WHERE serial = @serial;
RETURN 1;

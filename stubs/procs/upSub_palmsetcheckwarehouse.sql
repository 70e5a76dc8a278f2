-- Stand-in for the ERP stored procedure upSub_palmsetcheckwarehouse (the ERP's procedures are not part of this project): records the PDA's result on one open bin-check line of the palm (sub_palmcheckwarehouse: fitstatus 0 not checked / 1 present / 2 absent, remark, bin capacity); returns 1 when done, 0 when the palm has no open line with that serial.
CREATE PROCEDURE dbo.upSub_palmsetcheckwarehouse @serial INT, @result INT, @palmno VARCHAR(20), @loginid VARCHAR(10), @remark VARCHAR(200), @maxcount INT
AS
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmcheckwarehouse WHERE serial = @serial AND palmno = @palmno AND status = '1') RETURN 0;
UPDATE dbo.sub_palmcheckwarehouse SET fitstatus = @result, wareremark = @remark, waremaxcount = @maxcount WHERE serial = @serial;
RETURN 1;

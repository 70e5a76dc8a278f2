-- Stand-in for the ERP stored procedure upSub_palmfinishcheckware (the ERP's procedures are not part of this project): closes one open bin-check line of the palm (sub_palmcheckwarehouse status '1' -> '2'); an error when the palm has no open line with that serial.
CREATE PROCEDURE dbo.upSub_palmfinishcheckware @serial INT, @palmno VARCHAR(20), @loginid VARCHAR(10)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmcheckwarehouse WHERE serial = @serial AND palmno = @palmno AND status = '1') RAISERROR('掌机没有这条未完成的仓位盘点任务', 16, 1);
UPDATE dbo.sub_palmcheckwarehouse SET status = '2' WHERE serial = @serial;

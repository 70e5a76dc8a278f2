-- Stand-in for the ERP stored procedure upSub_PDApalmstockdetailtemp1 (the ERP's procedures are not part of this project): records the count a PDA picked for one stock-up line of the department (dealcount, picker, time); errors for an unknown line or a count above what is left to pick.
CREATE PROCEDURE dbo.upSub_PDApalmstockdetailtemp1 @dealcount INT, @loginid VARCHAR(10), @practicalityIn VARCHAR(20), @serial INT, @depid VARCHAR(2)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmstockdetailtemp WHERE serial = @serial AND depidw = @depid AND finish = 1) RAISERROR('备货任务不存在', 16, 1);
IF @dealcount < 0 OR @dealcount > (SELECT stockcounts - stockedcounts FROM dbo.sub_palmstockdetailtemp WHERE serial = @serial) RAISERROR('备货数量超过待备货数量', 16, 1);
UPDATE dbo.sub_palmstockdetailtemp SET dealcount = @dealcount, loginid = @loginid, lasttime = GETDATE() WHERE serial = @serial;
RETURN 0;

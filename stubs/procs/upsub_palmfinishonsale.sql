-- Stand-in for the ERP stored procedure upsub_palmfinishonsale (the ERP's procedures are not part of this project): records the count a PDA user has put away on a put-away task (sub_palmfittingonsale.dealcount) and the user on the task (sub_palmfittingonsaledetail); with @autofinish = 1 the task is finished at once; returns 1.
CREATE PROCEDURE dbo.upsub_palmfinishonsale @serial INT, @dealcount INT, @palmno VARCHAR(20), @loginid VARCHAR(10), @autofinish BIT = 0
AS
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmfittingonsale WHERE serial = @serial) RAISERROR('上架任务不存在', 16, 1);
IF @dealcount < 0 OR @dealcount > (SELECT fitcount - sumdealcount FROM dbo.sub_palmfittingonsale WHERE serial = @serial) RAISERROR('上架数超出待上架数', 16, 1);
UPDATE dbo.sub_palmfittingonsale SET dealcount = @dealcount, accepttime = ISNULL(accepttime, GETDATE()) WHERE serial = @serial;
INSERT INTO dbo.sub_palmfittingonsaledetail (onsaleserial, dealloginid)
SELECT @serial, @loginid WHERE NOT EXISTS (SELECT 1 FROM dbo.sub_palmfittingonsaledetail WHERE onsaleserial = @serial AND dealloginid = @loginid);
UPDATE dbo.sub_palmfittingonsale
SET sumdealcount = sumdealcount + dealcount, dealcount = 0, overtime = GETDATE(),
    status = CASE WHEN sumdealcount + dealcount >= fitcount THEN '3' ELSE status END
WHERE serial = @serial AND @autofinish = 1;
RETURN 1;

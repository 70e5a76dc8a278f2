-- Stand-in for the ERP stored procedure upsub_palmonsalefinish (the ERP's procedures are not part of this project): finishes the put-away count of a task: its dealcount is added to sumdealcount, and the task is done (status 3) once all of fitcount is put away.
CREATE PROCEDURE dbo.upsub_palmonsalefinish @serial INT
AS
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmfittingonsale WHERE serial = @serial) RAISERROR('上架任务不存在', 16, 1);
UPDATE dbo.sub_palmfittingonsale
SET sumdealcount = sumdealcount + dealcount, dealcount = 0, overtime = GETDATE(),
    status = CASE WHEN sumdealcount + dealcount >= fitcount THEN '3' ELSE status END
WHERE serial = @serial;

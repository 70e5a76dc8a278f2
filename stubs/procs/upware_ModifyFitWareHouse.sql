-- Stand-in for the ERP stored procedure upware_ModifyFitWareHouse (the ERP's procedures are not part of this project): moves a part of one store to a new bin (fit_fitdepware.warehouse; the reserve bin newwarehouse when @isbakupware = 1) and records who moved it and when; returns 1.
CREATE PROCEDURE dbo.upware_ModifyFitWareHouse @fittingscoding VARCHAR(20), @newwarehouse VARCHAR(15), @warechanger VARCHAR(10), @sendpalm BIT = 0, @palmno VARCHAR(20) = '', @depid VARCHAR(2), @isbakupware BIT = 0
AS
IF ISNULL(@newwarehouse, '') = '' RAISERROR('新仓位不能为空', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.fit_fitdepware WHERE fittingscoding = @fittingscoding AND depid = @depid) RAISERROR('本门店没有此配件', 16, 1);
UPDATE dbo.fit_fitdepware
SET warehouse = CASE WHEN @isbakupware = 1 THEN warehouse ELSE @newwarehouse END,
    newwarehouse = CASE WHEN @isbakupware = 1 THEN @newwarehouse ELSE newwarehouse END,
    warechanger = @warechanger, warechangetime = GETDATE()
WHERE fittingscoding = @fittingscoding AND depid = @depid;
RETURN 1;

-- Stand-in for the ERP stored procedure upsend_PackFeeBillUpdatePrintStatus (the ERP's procedures are not part of this project): seals (@isinform 1) or reopens (0) a box after its label is printed and records who did it; errors for an unknown or shipped box.
CREATE PROCEDURE dbo.upsend_PackFeeBillUpdatePrintStatus @packboxno VARCHAR(12), @isinform INT, @packer VARCHAR(10)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno) RAISERROR('箱号不存在', 16, 1);
IF EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno AND isfinished = 1) RAISERROR('该箱已出库', 16, 1);
UPDATE dbo.send_packagebox SET isinform = @isinform, packer = @packer WHERE packboxno = @packboxno;
RETURN 0;

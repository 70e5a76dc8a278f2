-- Stand-in for the ERP stored procedure upsend_packageboxreceive (the ERP's procedures are not part of this project): the receiving
-- store confirms a transfer box: send_packagebox @packboxno is marked isreceived, with the receiver @opertor and the time; errors
-- for an unknown box and a box already received.
-- Run by the database stand-in (stubs/SqlServerStandIn, a TDS server on SQLite that this project's code reaches unchanged); not part of the product.
CREATE PROCEDURE dbo.upsend_packageboxreceive @packboxno VARCHAR(12), @opertor VARCHAR(10)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno) RAISERROR('箱号 %s 不存在', 16, 1, @packboxno);
IF EXISTS (SELECT 1 FROM dbo.send_packagebox WHERE packboxno = @packboxno AND isreceived = 1) RAISERROR('箱号 %s 已接收', 16, 1, @packboxno);
UPDATE dbo.send_packagebox SET isreceived = 1, receiver = @opertor, receivetime = GETDATE() WHERE packboxno = @packboxno;
RETURN 0;

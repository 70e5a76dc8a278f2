-- Stand-in for the ERP stored procedure upsend_AddtoSendbatch (the ERP's procedures are not part of this project): adds the shipment
-- @sendboxserial (send_sendbox; for a merged shipment also every shipment merged into it, unitesendboxserial = @sendboxserial) to the
-- open send batch @sendbatchno (send_sendbatch, status 0) with the extra freight @addcarriage, marking it isaddbatch; errors for an
-- unknown shipment, a batch that is not open, a shipment already in a batch.
-- Run by the database stand-in (stubs/SqlServerStandIn, a TDS server on SQLite that this project's code reaches unchanged); not part of the product.
-- @sender is taken but not stored (its one caller passes '').
CREATE PROCEDURE dbo.upsend_AddtoSendbatch @sendboxserial INT, @sendbatchno VARCHAR(12), @addcarriage MONEY, @loginid VARCHAR(10), @sender VARCHAR(4)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.send_sendbox WHERE sendboxserial = @sendboxserial) RAISERROR('发货流水 %d 不存在', 16, 1, @sendboxserial);
IF NOT EXISTS (SELECT 1 FROM dbo.send_sendbatch WHERE sendbatchno = @sendbatchno AND status = 0) RAISERROR('发货批次 %s 不存在或已发出', 16, 1, @sendbatchno);
IF EXISTS (SELECT 1 FROM dbo.send_sendbox WHERE sendboxserial = @sendboxserial AND isaddbatch = 1) RAISERROR('发货流水 %d 已加入批次', 16, 1, @sendboxserial);
UPDATE dbo.send_sendbox SET isaddbatch = 1, sendbatchno = @sendbatchno, addcarriage = @addcarriage, batchloginid = @loginid
WHERE sendboxserial = @sendboxserial OR unitesendboxserial = @sendboxserial;
RETURN 0;

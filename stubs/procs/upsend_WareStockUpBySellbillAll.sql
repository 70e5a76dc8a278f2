-- Stand-in for the ERP stored procedure upsend_WareStockUpBySellbillAll (the ERP's procedures are not part of this project): completes the pay-out of one sale bill, or of several merged into one shipment (@billno comma separated, @MergePackage 1): one send record (send_sendbox) with @packagecount packages for the bills and their send way (the bills' delivery modality), their open boxes are marked shipped with it, the stock of their warehouse goes down by the packed counts and the bills are recorded as shipped (sale_selledbill); @sendboxserial is the send record. Errors for an unknown bill or bills with no open box to ship.
CREATE PROCEDURE dbo.upsend_WareStockUpBySellbillAll @allprocess INT = 1, @billno VARCHAR(MAX), @packagecount INT, @deliveryer VARCHAR(10), @sendboxserial INT OUTPUT, @MergePackage INT = 0
AS
DECLARE @accid INT;
IF EXISTS (SELECT 1 FROM dbo.f_splitstr(@billno, ',') s WHERE NOT EXISTS (SELECT 1 FROM dbo.sale_sellbill b WHERE b.billno = s.col)) RAISERROR('销售单不存在', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.send_packageboxdetail d JOIN dbo.send_packagebox b ON b.packboxno = d.packboxno
               WHERE d.billno IN (SELECT col FROM dbo.f_splitstr(@billno, ',')) AND b.isfinished = 0) RAISERROR('单据没有待出库的装箱', 16, 1);
SELECT @accid = MAX(accid) FROM dbo.sale_sellbill WHERE billno IN (SELECT col FROM dbo.f_splitstr(@billno, ','));
INSERT INTO dbo.send_sendbox (depidw, accname, packages, transerial, transportserial, delivermodality, sendway, billway, billsum, depids, ADDRESS)
SELECT MAX(b.depidw), MAX(b.accname), @packagecount, MAX(t.transerial), MAX(b.transportserial), MAX(b.delivermodality), MAX(b.delivermodality), MAX(b.billway), SUM(b.billsum), MAX(b.depids),
       (SELECT address FROM dbo.client_info WHERE accid = @accid)
FROM dbo.sale_sellbill b LEFT JOIN dbo.send_transportplan t ON t.transportserial = b.transportserial
WHERE b.billno IN (SELECT col FROM dbo.f_splitstr(@billno, ','));
SET @sendboxserial = SCOPE_IDENTITY();
UPDATE dbo.send_packagebox SET sendboxserial = @sendboxserial, isfinished = 1
WHERE isfinished = 0 AND packboxno IN (SELECT packboxno FROM dbo.send_packageboxdetail WHERE billno IN (SELECT col FROM dbo.f_splitstr(@billno, ',')));
UPDATE dbo.fit_fitdepware SET wareamount = wareamount - (SELECT SUM(d.packcount) FROM dbo.send_packageboxdetail d JOIN dbo.sale_billdetail c ON c.billserial = d.billserial
       JOIN dbo.send_packagebox b ON b.packboxno = d.packboxno WHERE b.sendboxserial = @sendboxserial AND b.depid = fit_fitdepware.depid AND c.fittingscoding = fit_fitdepware.fittingscoding)
WHERE EXISTS (SELECT 1 FROM dbo.send_packageboxdetail d JOIN dbo.sale_billdetail c ON c.billserial = d.billserial
       JOIN dbo.send_packagebox b ON b.packboxno = d.packboxno WHERE b.sendboxserial = @sendboxserial AND b.depid = fit_fitdepware.depid AND c.fittingscoding = fit_fitdepware.fittingscoding);
INSERT INTO dbo.sale_selledbill (sendboxserial, Daefat, DaefatLinkman, DaefatTelephone, accname, biller, buyer, telephone, depids, remark)
SELECT @sendboxserial, Daefat, DaefatLinkman, DaefatTelephone, accname, biller, buyer, telephone, depids, remark FROM dbo.sale_sellbill
WHERE billno IN (SELECT col FROM dbo.f_splitstr(@billno, ','));
RETURN 0;

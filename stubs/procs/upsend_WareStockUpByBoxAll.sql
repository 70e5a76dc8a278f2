-- Stand-in for the ERP stored procedure upsend_WareStockUpByBoxAll (the ERP's procedures are not part of this project): ships whole boxes of the warehouse @depidw (box numbers comma separated) once every part in them is in stock there: one send record (send_sendbox) for them with the send way of their bills (the bills' delivery modality), the stock goes down by the packed counts, the boxes are marked shipped with that record and their bills are recorded as shipped (sale_selledbill); @sendboxserial is the send record. Errors for no box, an unknown or shipped box, empty boxes, or too little stock.
CREATE PROCEDURE dbo.upsend_WareStockUpByBoxAll @depidw VARCHAR(2), @packagenoall VARCHAR(MAX), @deliveryer VARCHAR(10), @sendboxserial INT OUTPUT
AS
DECLARE @accid INT;
IF NOT EXISTS (SELECT 1 FROM dbo.f_splitstr(@packagenoall, ',') WHERE col <> '') RAISERROR('请选择要出库的箱子', 16, 1);
IF EXISTS (SELECT 1 FROM dbo.f_splitstr(@packagenoall, ',') s WHERE s.col <> ''
       AND NOT EXISTS (SELECT 1 FROM dbo.send_packagebox b WHERE b.packboxno = s.col AND b.depid = @depidw AND b.isfinished = 0)) RAISERROR('箱号不存在或已出库', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.send_packageboxdetail WHERE packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ',')) AND packcount > 0) RAISERROR('箱内没有配件', 16, 1);
IF EXISTS (SELECT 1 FROM (SELECT c.fittingscoding, SUM(d.packcount) AS n FROM dbo.send_packageboxdetail d JOIN dbo.sale_billdetail c ON c.billserial = d.billserial
                          WHERE d.packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ',')) GROUP BY c.fittingscoding) x
           LEFT JOIN dbo.fit_fitdepware w ON w.fittingscoding = x.fittingscoding AND w.depid = @depidw
           WHERE ISNULL(w.wareamount, 0) < x.n) RAISERROR('箱内配件库存不足，不能整箱出库', 16, 1);
SELECT @accid = MAX(accid) FROM dbo.send_packagebox WHERE packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ','));
INSERT INTO dbo.send_sendbox (depidw, accname, packages, transerial, transportserial, billway, snrc, packagepayer, handlingpayer, billsum, sendway, depids, ADDRESS)
SELECT @depidw, MAX(b.accname), COUNT(*), MAX(t.transerial), MAX(b.transportserial), MAX(b.billway), MAX(b.snrc), MAX(b.packagepayer), MAX(b.handlingpayer),
       (SELECT ISNULL(SUM(billsum), 0) FROM dbo.sale_sellbill WHERE billno IN (SELECT d.billno FROM dbo.send_packageboxdetail d WHERE d.packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ',')))),
       (SELECT MAX(delivermodality) FROM dbo.sale_sellbill WHERE billno IN (SELECT d.billno FROM dbo.send_packageboxdetail d WHERE d.packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ',')))),
       MAX(b.checkdep), (SELECT address FROM dbo.client_info WHERE accid = @accid)
FROM dbo.send_packagebox b LEFT JOIN dbo.send_transportplan t ON t.transportserial = b.transportserial
WHERE b.packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ','));
SET @sendboxserial = SCOPE_IDENTITY();
UPDATE dbo.fit_fitdepware SET wareamount = wareamount - (SELECT SUM(d.packcount) FROM dbo.send_packageboxdetail d JOIN dbo.sale_billdetail c ON c.billserial = d.billserial
       WHERE d.packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ',')) AND c.fittingscoding = fit_fitdepware.fittingscoding)
WHERE depid = @depidw AND fittingscoding IN (SELECT c.fittingscoding FROM dbo.send_packageboxdetail d JOIN dbo.sale_billdetail c ON c.billserial = d.billserial
       WHERE d.packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ',')));
INSERT INTO dbo.sale_selledbill (sendboxserial, Daefat, DaefatLinkman, DaefatTelephone, accname, biller, buyer, telephone, depids, remark)
SELECT @sendboxserial, Daefat, DaefatLinkman, DaefatTelephone, accname, biller, buyer, telephone, depids, remark FROM dbo.sale_sellbill
WHERE billno IN (SELECT d.billno FROM dbo.send_packageboxdetail d WHERE d.packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ',')));
UPDATE dbo.send_packagebox SET sendboxserial = @sendboxserial, isfinished = 1 WHERE packboxno IN (SELECT col FROM dbo.f_splitstr(@packagenoall, ','));
RETURN 0;

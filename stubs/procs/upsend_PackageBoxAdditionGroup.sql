-- Stand-in for the ERP stored procedure upsend_PackageBoxAdditionGroup (the ERP's procedures are not part of this project): group packing: puts @packcount stocked, unpaid pieces of one sale line into the customer's open group box of the department (opening a new one, numbered as upsend_PackageBoxAddition does, when there is none), counts them as paid, and hands back the box number; errors for an unknown sale line or more than is stocked and unpaid.
CREATE PROCEDURE dbo.upsend_PackageBoxAdditionGroup @accid INT, @accname VARCHAR(100), @transportserial INT, @packer VARCHAR(10), @billway VARCHAR(1), @depid VARCHAR(2), @billserial INT, @packcount INT, @packboxnos VARCHAR(MAX) OUTPUT
AS
DECLARE @billno VARCHAR(12);
DECLARE @stocktype VARCHAR(1);
DECLARE @n INT;
DECLARE @newbox VARCHAR(12);
SELECT @billno = MAX(billno) FROM dbo.send_palmstockdetail WHERE billserial = @billserial;
IF @billno IS NULL RAISERROR('销售记录不存在', 16, 1);
SELECT @stocktype = MIN(stocktype) FROM dbo.send_palmstockdetail WHERE billserial = @billserial AND stockedcounts - payedcount >= @packcount;
IF @packcount <= 0 OR @stocktype IS NULL RAISERROR('装箱数量超过已备货未付数量', 16, 1);
SELECT @packboxnos = MAX(packboxno) FROM dbo.send_packagebox WHERE accid = @accid AND depid = @depid AND isgroup = 1 AND isinform = 0 AND isfinished = 0;
SELECT @n = ISNULL(MAX(CAST(SUBSTRING(packboxno, 4, 9) AS INT)), 0) + 1 FROM dbo.send_packagebox WHERE packboxno LIKE @depid + 'B%';
SET @newbox = @depid + 'B' + CAST(@n AS VARCHAR(9));
INSERT INTO dbo.send_packagebox (packboxno, accid, accname, depid, packer, transportserial, billway, isgroup, checkdep)
SELECT @newbox, @accid, @accname, @depid, @packer, @transportserial, @billway, 1, (SELECT checkdep FROM dbo.pub_selldep WHERE depid = @depid)
WHERE @packboxnos IS NULL;
SET @packboxnos = ISNULL(@packboxnos, @newbox);
UPDATE dbo.send_palmstockdetail SET payedcount = payedcount + @packcount WHERE billserial = @billserial AND stocktype = @stocktype;
UPDATE dbo.send_packageboxdetail SET packcount = packcount + @packcount WHERE packboxno = @packboxnos AND billserial = @billserial AND stocktype = @stocktype;
INSERT INTO dbo.send_packageboxdetail (packboxno, billserial, billno, packcount, stocktype)
SELECT @packboxnos, @billserial, @billno, @packcount, @stocktype
WHERE NOT EXISTS (SELECT 1 FROM dbo.send_packageboxdetail WHERE packboxno = @packboxnos AND billserial = @billserial AND stocktype = @stocktype);
UPDATE dbo.send_packagebox SET packcount = packcount + @packcount WHERE packboxno = @packboxnos;
RETURN 0;

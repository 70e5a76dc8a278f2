-- Stand-in for the ERP stored procedure upsend_PackageBoxAddition (the ERP's procedures are not part of this project): opens a new packing box (send_packagebox) of the department for a customer, its transport and payment way, and hands back the box number (department + 'B' + the next number); an error when no department is given.
CREATE PROCEDURE dbo.upsend_PackageBoxAddition @accid INT, @accname VARCHAR(100), @transportserial INT, @packer VARCHAR(10), @billway VARCHAR(1), @depid VARCHAR(2), @isgroup INT = 0, @packboxno VARCHAR(12) OUTPUT
AS
DECLARE @n INT;
IF ISNULL(@depid, '') = '' RAISERROR('装箱部门不能为空', 16, 1);
SELECT @n = ISNULL(MAX(CAST(SUBSTRING(packboxno, 4, 9) AS INT)), 0) + 1 FROM dbo.send_packagebox WHERE packboxno LIKE @depid + 'B%';
SET @packboxno = @depid + 'B' + CAST(@n AS VARCHAR(9));
INSERT INTO dbo.send_packagebox (packboxno, accid, accname, depid, packer, transportserial, billway, isgroup, checkdep)
VALUES (@packboxno, @accid, @accname, @depid, @packer, @transportserial, @billway, @isgroup, (SELECT checkdep FROM dbo.pub_selldep WHERE depid = @depid));
RETURN 0;

-- Stand-in for the ERP stored procedure Pro_ChangUser (the ERP's procedures are not part of this project): hands the handheld @palmno
-- over to the user @loginname (a login id) of department @depid by binding the user to the handheld's sub_palmdefine row.
-- Run by the database stand-in (stubs/SqlServerStandIn, a TDS server on SQLite that this project's code reaches unchanged); not part of the product.
-- sub_palmdefine has no department column, so @depid is taken but not stored.
CREATE PROCEDURE dbo.Pro_ChangUser @depid VARCHAR(2), @palmno VARCHAR(20), @loginname VARCHAR(10)
AS
IF NOT EXISTS (SELECT 1 FROM hr_loginuser WHERE loginid = @loginname AND valid = 1) RAISERROR('用户 %s 不存在或已停用', 16, 1, @loginname);
IF NOT EXISTS (SELECT 1 FROM sub_palmdefine WHERE palmno = @palmno) RAISERROR('手持机 %s 未登记', 16, 1, @palmno);
UPDATE sub_palmdefine SET loginid = @loginname WHERE palmno = @palmno;
RETURN 0;

-- Stand-in for the ERP stored procedure upSub_refPalmPDTaskStatusByPalm (the ERP's procedures are not part of this project): one row on the state of the palm's open count task (sub_palmpdtask status 1 or 2): its user and login time, the first bin still to count, the number of lines and their book amount, the lines counted and, of those, the ones whose count differs from the book amount. No row for an unknown palm.
CREATE PROCEDURE dbo.upSub_refPalmPDTaskStatusByPalm @palmno VARCHAR(20)
AS
SELECT d.palmno, u.loginname, d.regtime,
 (SELECT MIN(t.warehouse) FROM dbo.sub_palmpdtask t WHERE t.palmno = d.palmno AND t.status IN (1, 2) AND t.pdtime IS NULL) AS wareposition,
 (SELECT COUNT(*) FROM dbo.sub_palmpdtask t WHERE t.palmno = d.palmno AND t.status IN (1, 2)) AS fitcount,
 (SELECT ISNULL(SUM(t.fitcount), 0) FROM dbo.sub_palmpdtask t WHERE t.palmno = d.palmno AND t.status IN (1, 2)) AS fitamount,
 (SELECT COUNT(*) FROM dbo.sub_palmpdtask t WHERE t.palmno = d.palmno AND t.status IN (1, 2) AND t.pdtime IS NOT NULL) AS overcount,
 (SELECT COUNT(*) FROM dbo.sub_palmpdtask t WHERE t.palmno = d.palmno AND t.status IN (1, 2) AND t.pdtime IS NOT NULL AND t.pdcount <> t.fitcount) AS execptioncount
FROM dbo.sub_palmdefine d LEFT JOIN dbo.hr_loginuser u ON u.loginid = d.loginid
WHERE d.palmno = @palmno;

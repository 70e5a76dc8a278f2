-- Stand-in for the ERP stored procedure upsend_otherdepsendmsg (the ERP's procedures are not part of this project): tells the shipping department whether other departments hold stocked, not yet paid-out goods of the same customer: @sendmsg names how many such bills there are ('' when none).
CREATE PROCEDURE dbo.upsend_otherdepsendmsg @depid VARCHAR(2), @accid INT, @sendmsg VARCHAR(400) OUTPUT
AS
DECLARE @n INT;
SELECT @n = COUNT(DISTINCT b.billno) FROM dbo.sale_sellbill b JOIN dbo.send_palmstockdetail p ON p.billno = b.billno
WHERE b.accid = @accid AND b.depidw <> @depid AND p.stockedcounts > p.payedcount;
SET @sendmsg = CASE WHEN @n > 0 THEN '其他部门还有' + CAST(@n AS VARCHAR(10)) + '张该客户的单据待出库' ELSE '' END;
RETURN 0;

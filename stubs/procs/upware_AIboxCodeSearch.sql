-- Stand-in for the ERP stored procedure upware_AIboxCodeSearch (the ERP's procedures are not part of this project): lists the contents of one intelligent-warehouse out box (part, quantity, the bill's customer and delivery location) with its state in descript (待确认 until a PDA confirms it, then 已确认).
CREATE PROCEDURE dbo.upware_AIboxCodeSearch @boxCode VARCHAR(32)
AS
SELECT CASE WHEN a.affirmer IS NULL THEN '待确认' ELSE '已确认' END AS descript, ISNULL(b.accname, '') AS accname,
       ISNULL(b.deliverylocation, '') AS deliverylocation, a.boxCode, a.fittingscoding, a.Quantity, ISNULL(c.fittingsname, '') AS fittingsname
FROM dbo.ware_AIOutBillBox a
LEFT JOIN dbo.sale_sellbill b ON b.billno = a.billno
LEFT JOIN dbo.fit_fittingsinfo c ON c.fittingscoding = a.fittingscoding
WHERE a.boxCode = @boxCode
ORDER BY a.fittingscoding;

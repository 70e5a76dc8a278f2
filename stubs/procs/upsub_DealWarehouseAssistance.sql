-- Stand-in for the ERP stored procedure upsub_DealWarehouseAssistance (the ERP's procedures are not part of this project): closes a warehouse-assist task (sub_palmstockdetailtemp, stocktype 3, finish 1) for the dealer and writes the checked physical number (practicality) of its part.
CREATE PROCEDURE dbo.upsub_DealWarehouseAssistance @serial INT, @dealer VARCHAR(10), @practicality VARCHAR(20)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.sub_palmstockdetailtemp WHERE serial = @serial AND stocktype = '3' AND finish = 1) RAISERROR('协助任务不存在或已处理', 16, 1);
UPDATE dbo.fit_fittingsinfo SET practicality = @practicality
WHERE fittingscoding = (SELECT fittingscoding FROM dbo.sub_palmstockdetailtemp WHERE serial = @serial) AND ISNULL(@practicality, '') <> '';
UPDATE dbo.sub_palmstockdetailtemp SET finish = 0, loginid = @dealer, lasttime = GETDATE() WHERE serial = @serial;

-- Stand-in for the ERP stored procedure upsub_palmRushTakeCount (the ERP's procedures are not part of this project): one row of task counts for a PDA's menu (all open tasks and, as new*, those the PDA has not taken yet): dd the department's purchase bills to check on arrival (new: none of their lines checked yet); pd the palm's count tasks and changeware its bin-move tasks (sub_palmpdtask pdtype 3; new: status 1); stock its stock-up lines and assist its assistance lines (sub_palmstockdetailtemp stocktype 3; new: not yet received, PdaRecvTask 0); onsale its put-away tasks (new: status 1); accheckwarehouse its open bin-check lines (new: not yet checked, fitstatus 0).
CREATE PROCEDURE dbo.upsub_palmRushTakeCount @palmno VARCHAR(20), @loginid VARCHAR(10), @ipaddress VARCHAR(20) = '', @depid VARCHAR(2)
AS
SELECT
 (SELECT COUNT(*) FROM dbo.buy_stockbill a WHERE a.depid = @depid AND a.status <> '0' AND a.buytype <> '7'
   AND NOT EXISTS (SELECT 1 FROM dbo.buy_stockdetail d JOIN dbo.buy_stockdetailcheck c ON c.buyserial = d.buyserial WHERE d.buyno = a.buyno)) AS newddcount,
 (SELECT COUNT(*) FROM dbo.sub_palmpdtask WHERE palmno = @palmno AND status = 1 AND pdtype <> 3) AS newpdcount,
 (SELECT COUNT(*) FROM dbo.sub_palmstockdetailtemp WHERE palmno = @palmno AND depidw = @depid AND finish = 1 AND stocktype <> '3' AND PdaRecvTask = 0) AS newstockcount,
 (SELECT COUNT(*) FROM dbo.sub_palmfittingonsale WHERE palmno = @palmno AND status = '1') AS newonsalecount,
 (SELECT COUNT(*) FROM dbo.sub_palmpdtask WHERE palmno = @palmno AND status = 1 AND pdtype = 3) AS newchangewarecount,
 (SELECT COUNT(*) FROM dbo.sub_palmcheckwarehouse WHERE palmno = @palmno AND status = '1' AND fitstatus = 0) AS accheckwarehousenew,
 (SELECT COUNT(*) FROM dbo.buy_stockbill WHERE depid = @depid AND status <> '0' AND buytype <> '7') AS ddcount,
 (SELECT COUNT(*) FROM dbo.sub_palmpdtask WHERE palmno = @palmno AND status IN (1, 2) AND pdtype <> 3) AS pdcount,
 (SELECT COUNT(*) FROM dbo.sub_palmstockdetailtemp WHERE palmno = @palmno AND depidw = @depid AND finish = 1 AND stocktype <> '3') AS stockcount,
 (SELECT COUNT(*) FROM dbo.sub_palmfittingonsale WHERE palmno = @palmno AND status IN ('1', '2')) AS onsalecount,
 (SELECT COUNT(*) FROM dbo.sub_palmpdtask WHERE palmno = @palmno AND status IN (1, 2) AND pdtype = 3) AS changewarecount,
 (SELECT COUNT(*) FROM dbo.sub_palmcheckwarehouse WHERE palmno = @palmno AND status = '1') AS accheckwarehouseall,
 (SELECT COUNT(*) FROM dbo.sub_palmstockdetailtemp WHERE palmno = @palmno AND depidw = @depid AND finish = 1 AND stocktype = '3') AS assistcount,
 (SELECT COUNT(*) FROM dbo.sub_palmstockdetailtemp WHERE palmno = @palmno AND depidw = @depid AND finish = 1 AND stocktype = '3' AND PdaRecvTask = 0) AS newassitcount;

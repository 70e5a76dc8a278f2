-- Stand-in for the ERP stored procedure upbuy_stockoutchecked (the ERP's procedures are not part of this project): records a PDA check of a part on a stock-out (shortage) list in buy_stockoutcheckdetail and returns the part's label data: part columns, its bins in the list's two departments (warehouseO in depidO, warehouseT in depidT), depidO as depid, the list's purchase bill and the part's checked total on the list; an error for an unknown list or part.
CREATE PROCEDURE dbo.upbuy_stockoutchecked @stockoutserial INT, @orifittingscoding VARCHAR(20), @checkedcount INT, @loginid VARCHAR(4)
AS
IF NOT EXISTS (SELECT 1 FROM dbo.buy_stockOut WHERE serial = @stockoutserial) RAISERROR('缺件表不存在', 16, 1);
IF NOT EXISTS (SELECT 1 FROM dbo.fit_fittingsinfo WHERE fittingscoding = @orifittingscoding) RAISERROR('配件不存在', 16, 1);
INSERT INTO dbo.buy_stockoutcheckdetail (stockoutserial, fittingscoding, stockchecked, checker) VALUES (@stockoutserial, @orifittingscoding, @checkedcount, @loginid);
SELECT b.fittingscoding, b.fittingsname, b.carmodel, b.unit, o.warehouse AS warehouseO, t.warehouse AS warehouseT, b.oemcode, b.brandclass, a.depidO AS depid, a.buyno, b.fitbar,
       (SELECT SUM(c.stockchecked) FROM dbo.buy_stockoutcheckdetail c WHERE c.stockoutserial = a.serial AND c.fittingscoding = b.fittingscoding) AS stockchecked,
       b.producingarea, b.importer, b.imaddress
FROM dbo.buy_stockOut a
JOIN dbo.fit_fittingsinfo b ON b.fittingscoding = @orifittingscoding
LEFT JOIN dbo.fit_fitdepware o ON o.fittingscoding = b.fittingscoding AND o.depid = a.depidO
LEFT JOIN dbo.fit_fitdepware t ON t.fittingscoding = b.fittingscoding AND t.depid = a.depidT
WHERE a.serial = @stockoutserial;

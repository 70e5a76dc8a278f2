-- ERP database schema (tables, views, function) as the back end's SQL uses them; the database stand-in (stubs/) loads it at start.
-- Counts, quantities and flags are NOT NULL DEFAULT (0): the code computes with them and LINQ value-type members cannot take NULL.

CREATE TABLE dbo.buy_stockbill (
    buyno NVARCHAR(12) PRIMARY KEY,
    accid INT,
    accname NVARCHAR(100),
    depid NVARCHAR(2),
    status NVARCHAR(1),
    buytype NVARCHAR(1),
    indenture NVARCHAR(50),
    inserttime DATETIME,
    sendway NVARCHAR(10),
    inceptserial INT,
    longcarriage DECIMAL(18,2),
    shortcarriage DECIMAL(18,2),
    forklifting DECIMAL(18,2),
    manpowercost DECIMAL(18,2),
    shsm NVARCHAR(200),
    includecarriage BIT NOT NULL DEFAULT (0)
)
GO

-- fittingscoding: the part of the line, read through vbuy_StockCheckbyBuyno.
CREATE TABLE dbo.buy_stockdetail (
    buyserial INT PRIMARY KEY,
    buyno NVARCHAR(12),
    fittingscoding NVARCHAR(20),
    buycount INT NOT NULL DEFAULT (0),
    arrivedcount INT NOT NULL DEFAULT (0),
    AllocatedIntelligentQty INT NOT NULL DEFAULT (0),
    checkedcount INT NOT NULL DEFAULT (0),
    notarraivedcount INT NOT NULL DEFAULT (0),
    waitaffaircount INT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.buy_StockDetailArriveDirect (
    buyserial INT,
    buyno NVARCHAR(12),
    checkcount INT NOT NULL DEFAULT (0),
    checker NVARCHAR(10),
    palmno NVARCHAR(10)
)
GO

CREATE TABLE dbo.buy_stockdetailcheck (
    buyserial INT,
    checker NVARCHAR(10),
    CheckedIntelligent BIT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.buy_stockOut (
    serial INT PRIMARY KEY,
    stockname NVARCHAR(100),
    editer NVARCHAR(10),
    editdate DATETIME,
    stockoutstatus INT NOT NULL DEFAULT (0),
    depidO NVARCHAR(2),
    depidT NVARCHAR(2),
    buyno NVARCHAR(12)
)
GO

CREATE TABLE dbo.buy_stockoutcheckdetail (
    stockoutserial INT,
    fittingscoding NVARCHAR(20),
    stockchecked INT NOT NULL DEFAULT (0),
    checker NVARCHAR(10)
)
GO

CREATE TABLE dbo.client_clientconsignmentplace (
    serial INT PRIMARY KEY,
    address NVARCHAR(200)
)
GO

CREATE TABLE dbo.client_info (
    accid INT PRIMARY KEY,
    parentaccid INT NOT NULL DEFAULT (0),
    address NVARCHAR(200)
)
GO

CREATE TABLE dbo.client_sale_info (
    accid INT PRIMARY KEY,
    printbillname BIT NOT NULL DEFAULT (0)
)
GO

-- Stored files (part photos, defective-goods photos); FileId is what upFile_UploadFileToFit / upFile_UploadFile hand back and upFile_DownloadFile takes.
CREATE TABLE dbo.file_fileinfo (
    FileId INT IDENTITY(1,1) PRIMARY KEY,
    FileName NVARCHAR(512),
    FileExtName NVARCHAR(50),
    FileCategory NVARCHAR(2),
    FileMemo NVARCHAR(MAX),
    FileSize INT NOT NULL DEFAULT (0),
    FileContent VARBINARY(MAX),
    FileUploaderId NVARCHAR(4),
    FileInternalCategory INT NOT NULL DEFAULT (0),
    UploadTime DATETIME DEFAULT (GETDATE())
)
GO

CREATE TABLE dbo.fit_carseries (
    carseriescode NVARCHAR(3) PRIMARY KEY,
    carseriesname NVARCHAR(50),
    leader NVARCHAR(50),
    oemlenth INT,
    leftspacevalid BIT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.fit_fitdepware (
    fittingscoding NVARCHAR(20) NOT NULL,
    depid NVARCHAR(2) NOT NULL,
    warehouse NVARCHAR(15),
    newwarehouse NVARCHAR(15),
    wareamount INT NOT NULL DEFAULT (0),
    warecommission INT NOT NULL DEFAULT (0),
    wareagentcounts INT NOT NULL DEFAULT (0),
    dispatchcount INT NOT NULL DEFAULT (0),
    imperfectcount INT NOT NULL DEFAULT (0),
    lastchangetime DATETIME,
    checktime DATETIME,
    decrease INT NOT NULL DEFAULT (0),
    increase INT NOT NULL DEFAULT (0),
    warechanger NVARCHAR(10),
    warechangetime DATETIME
)
GO

-- valid defaults to 1: a part row is valid unless marked otherwise.
CREATE TABLE dbo.fit_fittingsinfo (
    fittingscoding NVARCHAR(20) PRIMARY KEY,
    fittingsname NVARCHAR(100),
    originalparts NVARCHAR(50),
    factoryclass NVARCHAR(50),
    factoryclassscan NVARCHAR(50),
    numfit NVARCHAR(20),
    valid BIT NOT NULL DEFAULT (1),
    oemcode NVARCHAR(50),
    producingarea NVARCHAR(50),
    carmodel NVARCHAR(100),
    brandclass NVARCHAR(20),
    carseries NVARCHAR(3),
    pictures INT NOT NULL DEFAULT (0),
    unit NVARCHAR(10),
    practicality NVARCHAR(20),
    Specification NVARCHAR(100),
    fityear NVARCHAR(20),
    fitbar NVARCHAR(50),
    importer NVARCHAR(100),
    imaddress NVARCHAR(200)
)
GO

-- picid is the id of the stored image file (passed to upFile_DownloadFile), so it is not generated here.
CREATE TABLE dbo.fit_fittingspicindex (
    picid INT PRIMARY KEY,
    fittingscoding NVARCHAR(20),
    imageUrl NVARCHAR(200),
    ismainpic BIT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.fit_printbarcode (
    prntbarcode NVARCHAR(50),
    bartype NVARCHAR(20),
    PrintCarModel INT NOT NULL DEFAULT (0),
    prinyotherwarehouse BIT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.hr_AuthorityGrant (
    AuthorityId INT NOT NULL,
    loginid NVARCHAR(10) NOT NULL
)
GO

CREATE TABLE dbo.hr_AuthorityPDA (
    AuthorityId INT PRIMARY KEY,
    AppMenuName NVARCHAR(50),
    AppMenuURL NVARCHAR(200),
    AppMenuIco NVARCHAR(100),
    AppMenuType NVARCHAR(20),
    AppTag NVARCHAR(50)
)
GO

-- valid defaults to 1: a user row is active unless marked otherwise.
CREATE TABLE dbo.hr_loginuser (
    loginid NVARCHAR(10) PRIMARY KEY,
    loginname NVARCHAR(50),
    password NVARCHAR(32),
    valid BIT NOT NULL DEFAULT (1)
)
GO

CREATE TABLE dbo.pub_companyinfo (
    Standard NVARCHAR(10)
)
GO

CREATE TABLE dbo.pub_datacontent (
    datacode NVARCHAR(30) NOT NULL,
    datavalue NVARCHAR(20) NOT NULL,
    dataname NVARCHAR(50)
)
GO

CREATE TABLE dbo.pub_payplace (
    depid NVARCHAR(2) NOT NULL,
    payplace NVARCHAR(20) NOT NULL,
    payplacename NVARCHAR(50)
)
GO

CREATE TABLE dbo.pub_selldep (
    depid NVARCHAR(2) PRIMARY KEY,
    depname NVARCHAR(50),
    billheadname NVARCHAR(100),
    transphone NVARCHAR(50),
    checkdep NVARCHAR(2),
    accid INT
)
GO

CREATE TABLE dbo.pub_selldepconfig (
    depid NVARCHAR(2) NOT NULL,
    paracode NVARCHAR(50) NOT NULL,
    paravalue NVARCHAR(200)
)
GO

CREATE TABLE dbo.pub_selldepdictionary (
    paracode NVARCHAR(50) PRIMARY KEY,
    defaultvalue NVARCHAR(200)
)
GO

CREATE TABLE dbo.pub_sysconfig (
    paracode NVARCHAR(50) PRIMARY KEY,
    paraname NVARCHAR(100),
    paravalue NVARCHAR(200),
    allowedit BIT NOT NULL DEFAULT (0),
    remark NVARCHAR(200),
    editer NVARCHAR(10),
    edittime DATETIME,
    paratype NVARCHAR(20)
)
GO

-- The system setting that the bill, bin and stock-take queries cross-join; 0 shows the plain car model.
INSERT INTO dbo.pub_sysconfig (paracode, paravalue) VALUES ('sellprintshow', '0')
GO

CREATE TABLE dbo.sale_billdetail (
    billserial INT PRIMARY KEY,
    billno NVARCHAR(12),
    fittingscoding NVARCHAR(20),
    sells INT NOT NULL DEFAULT (0),
    factejectedcount INT NOT NULL DEFAULT (0),
    arrivedcount INT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.sale_sellbill (
    billno NVARCHAR(12) PRIMARY KEY,
    accid INT NOT NULL DEFAULT (0),
    accname NVARCHAR(100),
    depidw NVARCHAR(2),
    deliverylocation NVARCHAR(50),
    delivermodality NVARCHAR(2),
    transportserial INT NOT NULL DEFAULT (0),
    billway NVARCHAR(1),
    selltype NVARCHAR(1),
    sendtime DATETIME,
    biller NVARCHAR(10),
    payplace NVARCHAR(20),
    remark NVARCHAR(200),
    ejecting INT NOT NULL DEFAULT (0),
    billcount INT NOT NULL DEFAULT (0),
    billsum DECIMAL(18,2) NOT NULL DEFAULT (0),
    Daefat BIT NOT NULL DEFAULT (0),
    DaefatLinkman NVARCHAR(50),
    DaefatTelephone NVARCHAR(50),
    DaefatAdress NVARCHAR(200),
    buyer NVARCHAR(50),
    telephone NVARCHAR(50),
    depids NVARCHAR(50),
    inceptserial INT NOT NULL DEFAULT (0)
)
GO

-- Bills already shipped, one row per bill of a send box (read by send box number).
CREATE TABLE dbo.sale_selledbill (
    sendboxserial INT,
    Daefat BIT NOT NULL DEFAULT (0),
    DaefatLinkman NVARCHAR(50),
    DaefatTelephone NVARCHAR(50),
    accname NVARCHAR(100),
    biller NVARCHAR(10),
    buyer NVARCHAR(50),
    telephone NVARCHAR(50),
    depids NVARCHAR(50),
    remark NVARCHAR(200)
)
GO

-- accname, transportserial, billway, snrc: the box's customer and transport, read through vsend_packagebox.
CREATE TABLE dbo.send_packagebox (
    packboxno NVARCHAR(12) PRIMARY KEY,
    accid INT NOT NULL DEFAULT (0),
    accname NVARCHAR(100),
    depid NVARCHAR(2),
    resultserial INT,
    isreceived BIT NOT NULL DEFAULT (0),
    isfinished BIT NOT NULL DEFAULT (0),
    packcount INT NOT NULL DEFAULT (0),
    isdxbox BIT NOT NULL DEFAULT (0),
    isgroup BIT NOT NULL DEFAULT (0),
    packer NVARCHAR(10),
    packagepayer BIT NOT NULL DEFAULT (0),
    transportpayer BIT NOT NULL DEFAULT (0),
    citytransportpayer BIT NOT NULL DEFAULT (0),
    handlingpayer BIT NOT NULL DEFAULT (0),
    isinform BIT NOT NULL DEFAULT (0),
    checkdep NVARCHAR(2),
    sendboxserial INT,
    scancount INT NOT NULL DEFAULT (0),
    receiver NVARCHAR(10),
    receivetime DATETIME,
    transportserial INT NOT NULL DEFAULT (0),
    billway NVARCHAR(1),
    snrc BIT NOT NULL DEFAULT (0)
)
GO

-- One line per box, sale line and stock type (stocktype: the send_palmstockdetail row whose paid count the line holds).
CREATE TABLE dbo.send_packageboxdetail (
    packboxno NVARCHAR(12) NOT NULL,
    billserial INT NOT NULL DEFAULT (0),
    billno NVARCHAR(12),
    packcount INT NOT NULL DEFAULT (0),
    stocktype NVARCHAR(1)
)
GO

CREATE TABLE dbo.send_palmstockdetail (
    billno NVARCHAR(12) NOT NULL,
    billserial INT NOT NULL DEFAULT (0),
    fittingscoding NVARCHAR(20),
    stocktype NVARCHAR(1),
    stockcounts INT NOT NULL DEFAULT (0),
    stockedcounts INT NOT NULL DEFAULT (0),
    payedcount INT NOT NULL DEFAULT (0),
    DivideUpQty INT NOT NULL DEFAULT (0),
    SendToNail BIT NOT NULL DEFAULT (0),
    DivideUper NVARCHAR(10)
)
GO

CREATE TABLE dbo.send_sendbatch (
    sendbatchno NVARCHAR(12) PRIMARY KEY,
    sender2 NVARCHAR(10),
    vehicleNum NVARCHAR(20),
    sendtime DATETIME,
    sendmodel NVARCHAR(20),
    carmodel NVARCHAR(50),
    status INT NOT NULL DEFAULT (0),
    senddep NVARCHAR(2)
)
GO

CREATE TABLE dbo.send_sendbillresult (
    resultserial INT IDENTITY(1,1) PRIMARY KEY,
    selltype NVARCHAR(1)
)
GO

-- sendboxserial is generated (procedures hand it back as @sendboxserial OUTPUT); the columns after
-- delivermodality are the box's charges, read through vsend_sendboxinfo_showdata.
CREATE TABLE dbo.send_sendbox (
    sendboxserial INT IDENTITY(1,1) PRIMARY KEY,
    unitesendboxserial INT NOT NULL DEFAULT (0),
    depidw NVARCHAR(2),
    accname NVARCHAR(100),
    packages INT NOT NULL DEFAULT (0),
    isaddbatch BIT NOT NULL DEFAULT (0),
    sendbatchno NVARCHAR(12),
    addcarriage MONEY NOT NULL DEFAULT (0),
    batchloginid NVARCHAR(10),
    transerial INT,
    transportserial INT NOT NULL DEFAULT (0),
    delivermodality NVARCHAR(2),
    billway NVARCHAR(1),
    snrc BIT NOT NULL DEFAULT (0),
    billsum DECIMAL(18,2) NOT NULL DEFAULT (0),
    adjust DECIMAL(18,2) NOT NULL DEFAULT (0),
    packagepayer BIT NOT NULL DEFAULT (0),
    packfeesum DECIMAL(18,2) NOT NULL DEFAULT (0),
    handlingpayer BIT NOT NULL DEFAULT (0),
    handlingcharge DECIMAL(18,2) NOT NULL DEFAULT (0),
    sendway NVARCHAR(10),
    amountinsured DECIMAL(18,2) NOT NULL DEFAULT (0),
    depids NVARCHAR(50),
    ADDRESS NVARCHAR(200)
)
GO

CREATE TABLE dbo.send_tempwarehouse (
    wareheader NVARCHAR(50),
    depid NVARCHAR(2),
    curpdaorder INT NOT NULL DEFAULT (0),
    allocation INT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.send_transportinfo (
    transerial INT PRIMARY KEY,
    sendware NVARCHAR(50),
    batchprint BIT NOT NULL DEFAULT (0)
)
GO

-- signareaname: the plan's destination area, read through the vsend_ views.
CREATE TABLE dbo.send_transportplan (
    transportserial INT PRIMARY KEY,
    transplanname NVARCHAR(50),
    transerial INT,
    signareaname NVARCHAR(50)
)
GO

CREATE TABLE dbo.sub_palmcheckwarehouse (
    serial INT IDENTITY(1,1) PRIMARY KEY,
    warehouse NVARCHAR(15),
    newwarehouse NVARCHAR(15),
    fittingscoding NVARCHAR(20),
    fittingsname NVARCHAR(100),
    amount INT NOT NULL DEFAULT (0),
    ontheway INT NOT NULL DEFAULT (0),
    checktype INT NOT NULL DEFAULT (0),
    status NVARCHAR(1),
    palmno NVARCHAR(20),
    fitstatus INT NOT NULL DEFAULT (0),
    wareremark NVARCHAR(200),
    waremaxcount INT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.sub_palmdefine (
    palmno NVARCHAR(20) PRIMARY KEY,
    loginid NVARCHAR(10),
    regtime DATETIME,
    opentime DATETIME
)
GO

-- Put-away tasks, read through vsub_palmonsaledeal; the detail table below refers to serial as onsaleserial.
CREATE TABLE dbo.sub_palmfittingonsale (
    serial INT IDENTITY(1,1) PRIMARY KEY,
    palmno NVARCHAR(20),
    deliverylocation NVARCHAR(50),
    pdaSJOrder INT NOT NULL DEFAULT (0),
    warehouse NVARCHAR(15),
    fittingscoding NVARCHAR(20),
    fitcount INT NOT NULL DEFAULT (0),
    status NVARCHAR(1),
    fitstatus NVARCHAR(10),
    inserttime DATETIME,
    accepttime DATETIME,
    insertype NVARCHAR(1),
    insertloginid NVARCHAR(10),
    overtime DATETIME,
    sumdealcount INT NOT NULL DEFAULT (0),
    imperfect BIT NOT NULL DEFAULT (0),
    ifagent NVARCHAR(10),
    agentsellcount INT NOT NULL DEFAULT (0),
    dealcount INT NOT NULL DEFAULT (0)
)
GO

CREATE TABLE dbo.sub_palmfittingonsaledetail (
    onsaleserial INT,
    dealloginid NVARCHAR(10)
)
GO

CREATE TABLE dbo.sub_palmpdtask (
    serial INT IDENTITY(1,1) PRIMARY KEY,
    warehouse NVARCHAR(15),
    fittingscoding NVARCHAR(20),
    fittingsname NVARCHAR(100),
    palmno NVARCHAR(20),
    fitcount INT NOT NULL DEFAULT (0),
    pdcount INT NOT NULL DEFAULT (0),
    status INT NOT NULL DEFAULT (0),
    remark NVARCHAR(200),
    remarktype NVARCHAR(10),
    fitstatus NVARCHAR(10),
    addnew BIT NOT NULL DEFAULT (0),
    loginid NVARCHAR(10),
    pdtime DATETIME,
    pdtype INT NOT NULL DEFAULT (0),
    refuseremark NVARCHAR(200),
    movewarehouse NVARCHAR(15)
)
GO

-- Stock-up lines handed to the PDAs; SplitAIWH: 1 the intelligent warehouse picks the line, 0 a PDA does.
CREATE TABLE dbo.sub_palmstockdetailtemp (
    serial INT IDENTITY(1,1) PRIMARY KEY,
    billno NVARCHAR(12),
    billserial INT,
    stocktype NVARCHAR(1),
    fittingscoding NVARCHAR(20),
    sells INT NOT NULL DEFAULT (0),
    stockcounts INT NOT NULL DEFAULT (0),
    stockedcounts INT NOT NULL DEFAULT (0),
    ejectedcount INT NOT NULL DEFAULT (0),
    warehouse NVARCHAR(15),
    depidw NVARCHAR(2),
    lasttime DATETIME,
    targetwarehouse NVARCHAR(15),
    fitstatus NVARCHAR(10),
    finish BIT NOT NULL DEFAULT (0),
    palmno NVARCHAR(20),
    dealtype INT NOT NULL DEFAULT (0),
    loginid NVARCHAR(10),
    dealloginid NVARCHAR(10),
    dealcount INT NOT NULL DEFAULT (0),
    ergentint INT NOT NULL DEFAULT (0),
    allocation INT NOT NULL DEFAULT (0),
    pdaaccepttime DATETIME,
    inserttime DATETIME,
    PdaRecvTask BIT NOT NULL DEFAULT (0),
    deliverylocation NVARCHAR(50),
    billerremark NVARCHAR(200),
    SplitAIWH BIT NOT NULL DEFAULT (0)
)
GO

-- Boxes that the intelligent warehouse packs for sale-bill lines; affirmer/affirmtime are set when a PDA confirms the box.
CREATE TABLE dbo.ware_AIOutBillBox (
    boxCode NVARCHAR(32) NOT NULL,
    billno NVARCHAR(12),
    stocktype NVARCHAR(1),
    fittingscoding NVARCHAR(20),
    Quantity INT NOT NULL DEFAULT (0),
    affirmer NVARCHAR(10),
    affirmtime DATETIME
)
GO

-- Defective-goods registrations (header per part and department), their lines and the lines' image files (fileID: id of the stored file).
CREATE TABLE dbo.ware_defectiveGoodsData (
    defectiveGoodsHeaderID INT IDENTITY(1,1) PRIMARY KEY,
    fittingscoding NVARCHAR(20),
    depid NVARCHAR(2),
    loginid NVARCHAR(10)
)
GO

CREATE TABLE dbo.ware_defectiveGoodsDetailData (
    defectiveGoodsDetailID INT IDENTITY(1,1) PRIMARY KEY,
    defectiveGoodsHeaderID INT NOT NULL DEFAULT (0),
    description NVARCHAR(200),
    qty INT NOT NULL DEFAULT (0),
    loginid NVARCHAR(10)
)
GO

CREATE TABLE dbo.ware_defectiveGoodsImage (
    defectiveGoodsDetailID INT NOT NULL,
    fileID INT NOT NULL DEFAULT (0),
    loginid NVARCHAR(10)
)
GO

CREATE TABLE dbo.ware_depwarehouse (
    warehouse NVARCHAR(15) NOT NULL,
    depid NVARCHAR(2) NOT NULL
)
GO

CREATE TABLE dbo.ware_PDADisplayInfo (
    DisplayType NVARCHAR(20),
    InfoCode NVARCHAR(20),
    InfoName NVARCHAR(50),
    display NVARCHAR(10),
    special NVARCHAR(50)
)
GO

-- The lines of the manual warehouse (the intelligent warehouse's lines are in vbuy_StockCheckbyBuynoIntelligent).
CREATE VIEW dbo.vbuy_StockCheckbyBuyno AS
SELECT a.buyno, b.buyserial, a.depid, a.accid AS Accid, b.fittingscoding, c.fittingsname, b.checkedcount, b.notarraivedcount,
       d.warehouse, c.carmodel, c.oemcode, c.originalparts, c.numfit, c.factoryclass, c.factoryclassscan,
       CAST(CASE WHEN b.AllocatedIntelligentQty > 0 THEN 1 ELSE 0 END AS BIT) AS SplitAIWH, c.brandclass
FROM dbo.buy_stockbill a
JOIN dbo.buy_stockdetail b ON b.buyno = a.buyno
LEFT JOIN dbo.fit_fittingsinfo c ON c.fittingscoding = b.fittingscoding
LEFT JOIN dbo.fit_fitdepware d ON d.fittingscoding = b.fittingscoding AND d.depid = a.depid
WHERE b.AllocatedIntelligentQty = 0
GO

-- The lines allocated to the intelligent warehouse.
CREATE VIEW dbo.vbuy_StockCheckbyBuynoIntelligent AS
SELECT a.buyno, b.buyserial, a.depid, a.accid AS Accid, b.fittingscoding, c.fittingsname, b.checkedcount, b.notarraivedcount,
       d.warehouse, c.carmodel, c.oemcode, c.originalparts, c.numfit, c.factoryclass, c.factoryclassscan,
       CAST(CASE WHEN b.AllocatedIntelligentQty > 0 THEN 1 ELSE 0 END AS BIT) AS SplitAIWH, c.brandclass
FROM dbo.buy_stockbill a
JOIN dbo.buy_stockdetail b ON b.buyno = a.buyno
LEFT JOIN dbo.fit_fittingsinfo c ON c.fittingscoding = b.fittingscoding
LEFT JOIN dbo.fit_fitdepware d ON d.fittingscoding = b.fittingscoding AND d.depid = a.depid
WHERE b.AllocatedIntelligentQty > 0
GO

CREATE VIEW dbo.vsend_packagebox AS
SELECT a.packboxno, a.accid, a.accname, a.transportserial, a.packcount, b.transplanname, a.isdxbox, a.billway, a.snrc,
       a.transportpayer, b.signareaname, c.sendware
FROM dbo.send_packagebox a
LEFT JOIN dbo.send_transportplan b ON b.transportserial = a.transportserial
LEFT JOIN dbo.send_transportinfo c ON c.transerial = b.transerial
GO

CREATE VIEW dbo.vsend_palmstockdetail AS
SELECT a.billno, a.stocktype, a.fittingscoding, a.stockcounts, a.stockedcounts, a.payedcount, c.fittingsname, c.unit, a.billserial,
       c.originalparts, b.accid, b.depidw, c.brandclass, c.factoryclass, c.factoryclassscan, c.oemcode, c.carmodel, d.warehouse
FROM dbo.send_palmstockdetail a
JOIN dbo.sale_sellbill b ON b.billno = a.billno
LEFT JOIN dbo.fit_fittingsinfo c ON c.fittingscoding = a.fittingscoding
LEFT JOIN dbo.fit_fitdepware d ON d.fittingscoding = a.fittingscoding AND d.depid = b.depidw
GO

CREATE VIEW dbo.vsend_sendboxinfo_showdata AS
SELECT a.sendboxserial, a.transportserial, a.billway, a.snrc, a.billsum, a.adjust, a.packagepayer, a.packfeesum, a.handlingpayer,
       a.handlingcharge, a.sendway, a.amountinsured, a.accname, b.transplanname, a.depids, a.ADDRESS, b.signareaname, c.sendware
FROM dbo.send_sendbox a
LEFT JOIN dbo.send_transportplan b ON b.transportserial = a.transportserial
LEFT JOIN dbo.send_transportinfo c ON c.transerial = a.transerial
GO

CREATE VIEW dbo.vsub_palmonsaledeal AS
SELECT a.serial, a.palmno, a.deliverylocation, a.pdaSJOrder, a.warehouse, a.fittingscoding, a.fitcount, a.status, a.fitstatus,
       a.inserttime, a.accepttime, a.insertype, a.insertloginid, a.overtime, b.fittingsname, a.sumdealcount, a.imperfect,
       a.ifagent, a.agentsellcount, a.dealcount, b.carmodel
FROM dbo.sub_palmfittingonsale a
LEFT JOIN dbo.fit_fittingsinfo b ON b.fittingscoding = a.fittingscoding
WHERE a.status IN ('1', '2')
GO

CREATE FUNCTION dbo.f_splitstr (@str NVARCHAR(MAX), @sep NVARCHAR(10))
RETURNS @t TABLE (col NVARCHAR(100))
AS
BEGIN
    DECLARE @i INT;
    SET @i = CHARINDEX(@sep, @str);
    WHILE @i > 0
    BEGIN
        INSERT INTO @t (col) VALUES (LEFT(@str, @i - 1));
        SET @str = SUBSTRING(@str, @i + LEN(@sep), LEN(@str));
        SET @i = CHARINDEX(@sep, @str);
    END
    IF @str <> '' INSERT INTO @t (col) VALUES (@str);
    RETURN;
END
GO

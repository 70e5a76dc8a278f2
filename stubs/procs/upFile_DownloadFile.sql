-- Stand-in for the ERP stored procedure upFile_DownloadFile (the ERP's procedures are not part of this project): sends back the stored
-- file @FileId (file_fileinfo) as one row with its id (picid) and content (FileContent); no row for an unknown id.
-- Run by the database stand-in (stubs/SqlServerStandIn, a TDS server on SQLite that this project's code reaches unchanged); not part of the product.
CREATE PROCEDURE dbo.upFile_DownloadFile @FileId INT
AS
SELECT FileId AS picid, FileContent FROM dbo.file_fileinfo WHERE FileId = @FileId;
RETURN 0;

-- Stand-in for the ERP stored procedure upFile_UploadFile (the ERP's procedures are not part of this project): stores a file in
-- file_fileinfo and sends back one row with the new file's id (FileId).
-- Run by the database stand-in (stubs/SqlServerStandIn, a TDS server on SQLite that this project's code reaches unchanged); not part of the product.
CREATE PROCEDURE dbo.upFile_UploadFile @FileName VARCHAR(512), @FileExtName VARCHAR(50), @FileCategory VARCHAR(2), @FileMemo VARCHAR(MAX),
    @FileSize INT, @FileContent VARBINARY(MAX), @FileUploaderId VARCHAR(4), @FileInternalCategory INT
AS
INSERT INTO dbo.file_fileinfo (FileName, FileExtName, FileCategory, FileMemo, FileSize, FileContent, FileUploaderId, FileInternalCategory)
VALUES (@FileName, @FileExtName, @FileCategory, @FileMemo, @FileSize, @FileContent, @FileUploaderId, @FileInternalCategory);
SELECT MAX(FileId) AS FileId FROM dbo.file_fileinfo;
RETURN 0;

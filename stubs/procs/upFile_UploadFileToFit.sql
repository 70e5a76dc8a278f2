-- Stand-in for the ERP stored procedure upFile_UploadFileToFit (the ERP's procedures are not part of this project): stores a file
-- for the part @fittingscoding in file_fileinfo, lists it among the part's pictures (fit_fittingspicindex, picid = the file's id),
-- counts it in fit_fittingsinfo.pictures and returns the new file's id (文件ID) as its return value; an error for an unknown part.
-- Run by the database stand-in (stubs/SqlServerStandIn, a TDS server on SQLite that this project's code reaches unchanged); not part of the product.
CREATE PROCEDURE dbo.upFile_UploadFileToFit @fittingscoding VARCHAR(20), @FileName VARCHAR(512), @FileExtName VARCHAR(50), @FileCategory VARCHAR(2),
    @FileMemo VARCHAR(MAX), @FileSize INT, @FileContent VARBINARY(MAX), @FileUploaderId VARCHAR(4), @FileInternalCategory INT
AS
DECLARE @FileId INT;
IF NOT EXISTS (SELECT 1 FROM dbo.fit_fittingsinfo WHERE fittingscoding = @fittingscoding) RAISERROR('配件 %s 不存在', 16, 1, @fittingscoding);
INSERT INTO dbo.file_fileinfo (FileName, FileExtName, FileCategory, FileMemo, FileSize, FileContent, FileUploaderId, FileInternalCategory)
VALUES (@FileName, @FileExtName, @FileCategory, @FileMemo, @FileSize, @FileContent, @FileUploaderId, @FileInternalCategory);
SELECT @FileId = MAX(FileId) FROM dbo.file_fileinfo;
INSERT INTO dbo.fit_fittingspicindex (picid, fittingscoding) VALUES (@FileId, @fittingscoding);
UPDATE dbo.fit_fittingsinfo SET pictures = pictures + 1 WHERE fittingscoding = @fittingscoding;
RETURN @FileId;

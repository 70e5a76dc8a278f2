-- Stand-in for the ERP stored procedure upsend_GetTransportSerialAreaPlace (the ERP's procedures are not part of this project): the destination area (接货地) of a transport plan.
CREATE PROCEDURE dbo.upsend_GetTransportSerialAreaPlace @transportserial INT, @SendPlace VARCHAR(20) OUTPUT
AS
SET @SendPlace = (SELECT signareaname FROM dbo.send_transportplan WHERE transportserial = @transportserial);
RETURN 0;

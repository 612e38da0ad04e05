-- Pump.Otomasyon.Servis database: tables, views, stored procedures and the seed rows the code looks up.
-- T-SQL for Microsoft SQL Server; batches are separated by GO lines.

CREATE TABLE Port (
    PortID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    PortAdi NVARCHAR(50) NOT NULL,
    Parity NVARCHAR(10) NULL,
    StopBiti NVARCHAR(10) NULL,
    BaudRate INT NULL,
    DataBit TINYINT NULL,
    SorguBekleme INT NULL,
    TcpPort INT NULL,
    PortTipi TINYINT NOT NULL,
    Parametre NVARCHAR(100) NULL
);
GO
CREATE TABLE KartOkuyucu (
    KartOkuyucuID UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID() PRIMARY KEY,
    Adres INT NOT NULL,
    Tip INT NOT NULL,
    PortID UNIQUEIDENTIFIER NULL
);
GO
CREATE PROCEDURE [Insert-UpdatePort]
    @PortID UNIQUEIDENTIFIER, @PortAdi NVARCHAR(50), @Parity NVARCHAR(10), @StopBiti NVARCHAR(10), @BaudRate INT,
    @DataBit TINYINT, @SorguBekleme INT, @TcpPort INT, @PortTipi TINYINT, @Parametre NVARCHAR(100)
AS
BEGIN
    UPDATE Port SET PortAdi = @PortAdi, Parity = @Parity, StopBiti = @StopBiti, BaudRate = @BaudRate, DataBit = @DataBit,
        SorguBekleme = @SorguBekleme, TcpPort = @TcpPort, PortTipi = @PortTipi, Parametre = @Parametre
    WHERE PortID = @PortID;
    INSERT INTO Port (PortID, PortAdi, Parity, StopBiti, BaudRate, DataBit, SorguBekleme, TcpPort, PortTipi, Parametre)
    SELECT CASE WHEN @PortID = '00000000-0000-0000-0000-000000000000' THEN NEWID() ELSE @PortID END,
        @PortAdi, @Parity, @StopBiti, @BaudRate, @DataBit, @SorguBekleme, @TcpPort, @PortTipi, @Parametre
    WHERE NOT EXISTS (SELECT 1 FROM Port WHERE PortID = @PortID);
END
GO

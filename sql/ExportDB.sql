-- ExportDB: one table per entity of ExportDBEntities, and the view that ProductSummaryDao reads.
-- Batches are separated by GO lines.
CREATE TABLE [dbo].[tbl_PlantDomExport] (
    [PlantDom] nvarchar(50) NOT NULL PRIMARY KEY,
    [PlantExport] nvarchar(50) NULL,
    [Location] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[tbl_Order] (
    [OrderNo] nvarchar(50) NOT NULL PRIMARY KEY,
    [PortOfDestination] nvarchar(100) NULL,
    [RefOrderNo] nvarchar(50) NULL,
    [Status] int NOT NULL
)
GO
CREATE TABLE [dbo].[CountryDestination] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Country] nvarchar(100) NULL,
    [PlanLocation] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ProductMovementTemp] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PalletDetailID] decimal(18,2) NOT NULL,
    [MovementType] nvarchar(10) NULL
)
GO
CREATE TABLE [dbo].[ProductSpecialPercent] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductCode] nvarchar(50) NULL,
    [PercentSpecial] decimal(18,2) NOT NULL,
    [StartDate] datetime NULL,
    [EndDate] datetime NULL,
    [IsActive] bit NOT NULL
)
GO
CREATE TABLE [dbo].[tbl_OrderDetail] (
    [OrderNo] nvarchar(50) NOT NULL,
    [ItemNo] int NOT NULL,
    [ItemId] nvarchar(50) NULL,
    [MaterialNo] nvarchar(50) NULL,
    [Plant] nvarchar(50) NULL,
    [Qty] int NOT NULL,
    [ReceivedQty] int NOT NULL,
    [RemainingQty] int NOT NULL,
    [Amount] decimal(18,2) NULL,
    [Package] nvarchar(50) NULL,
    [Weight] decimal(18,2) NULL,
    [Comment] nvarchar(max) NULL,
    [ApproveQty] int NULL,
    [Rate] decimal(18,2) NULL,
    [ValidFrom] datetime NULL,
    [ValidTo] datetime NULL,
    [CreateBy] nvarchar(50) NULL,
    [CreateDate] datetime NULL,
    [UpdateBy] nvarchar(50) NULL,
    [UpdateDate] datetime NULL,
    [IsReviseQtyFromQueue] bit NULL,
    [IsRevisePlantFromQueue] bit NULL,
    [IsDeleteFromQueue] bit NULL,
    PRIMARY KEY ([OrderNo], [ItemNo])
)
GO
CREATE TABLE [dbo].[tbl_Transaction] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(50) NULL,
    [MaterialNo] nvarchar(50) NULL,
    [Plant] nvarchar(50) NULL,
    [Qty] int NOT NULL,
    [UpdateBy] nvarchar(50) NULL,
    [UpdateDate] datetime NULL,
    [Result] nvarchar(max) NULL,
    [PalletDetailId] decimal(18,2) NULL,
    [IsMoveCompleted] bit NULL,
    [StockNo] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ProdQueue] (
    [id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(50) NULL,
    [ProductCode] nvarchar(50) NULL,
    [ProductName] nvarchar(200) NULL,
    [PlantCode] nvarchar(50) NULL,
    [Qty] int NOT NULL,
    [Date] datetime NULL,
    [Rate] decimal(18,2) NULL,
    [Priority] int NULL,
    [IsActive] bit NOT NULL,
    [IsProcessing] bit NOT NULL,
    [UpdateBy] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[ProductQueueMapped] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OrderNo] nvarchar(50) NULL,
    [ProductId] nvarchar(50) NULL,
    [PlantCode] nvarchar(50) NULL,
    [Date] datetime NULL
)
GO
CREATE TABLE [dbo].[tbl_GenerateNo] (
    [Key] nvarchar(50) NOT NULL PRIMARY KEY,
    [RunningNo] int NOT NULL
)
GO
CREATE TABLE [dbo].[tbl_Role] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] nvarchar(50) NULL,
    [IsActive] bit NULL
)
GO
CREATE TABLE [dbo].[tbl_User] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserName] nvarchar(50) NULL,
    [Password] nvarchar(100) NULL,
    [Role] int NOT NULL,
    [FullName] nvarchar(100) NULL,
    [Email] nvarchar(100) NULL,
    [Telephone] nvarchar(50) NULL,
    [Fax] nvarchar(50) NULL,
    [Active] bit NULL,
    [PinCode] nvarchar(10) NULL
)
GO
CREATE TABLE [dbo].[tbl_OrderStatus] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE [dbo].[tbl_RoleToOrderStatus] (
    [RoleId] int NOT NULL,
    [OrderStatusId] int NOT NULL,
    PRIMARY KEY ([RoleId], [OrderStatusId])
)
GO
CREATE TABLE [dbo].[DataProduct] (
    [Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Prod_no_7] nvarchar(50) NULL,
    [Prod_no_18] nvarchar(50) NULL,
    [Unit_price] decimal(18,2) NULL,
    [Unit_weight] decimal(18,2) NULL,
    [Qty_Box] int NULL,
    [Box_Size] nvarchar(50) NULL,
    [Dia] nvarchar(50) NULL,
    [Class] nvarchar(50) NULL,
    [Discount] int NULL,
    [mprodcate4] nvarchar(50) NULL
)
GO
CREATE VIEW [dbo].[View_ProductSummary] AS
SELECT [OrderNo], [MaterialNo], SUM([Qty]) AS [Qty], SUM([ReceivedQty]) AS [ReceivedQty],
    SUM([RemainingQty]) AS [RemainingQty]
FROM [dbo].[tbl_OrderDetail]
GROUP BY [OrderNo], [MaterialNo]
GO

-- dwhElbetro: the warehouse views that this library reads. The warehouse's own loader fills them;
-- here they are plain tables. Batches are separated by GO lines.
CREATE TABLE [dbo].[vmsa140_product_basic] (
    [mmatno] nvarchar(50) NOT NULL PRIMARY KEY,
    [mmatthai] nvarchar(200) NULL,
    [mmateng] nvarchar(200) NULL,
    [mflagdel] nvarchar(1) NULL
)
GO
CREATE TABLE [dbo].[vmsa160_movtype] (
    [mmovtype] nvarchar(10) NOT NULL PRIMARY KEY,
    [mreverse] nvarchar(1) NULL,
    [mmovsubcate] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[vmsa302_pipe_prodcate_product] (
    [mmatno] nvarchar(50) NOT NULL,
    [mprodcate] nvarchar(50) NULL
)
GO
CREATE TABLE [dbo].[vmsa593_billdata_0280] (
    [mmatno] nvarchar(50) NOT NULL,
    [mbillqty] decimal(18,2) NULL
)
GO
CREATE TABLE [dbo].[vmsa144_product_convunit] (
    [mmatno] nvarchar(50) NOT NULL,
    [mconvunit] nvarchar(10) NULL
)
GO

-- The database of the back-office libraries, in T-SQL for SQL Server: every table that the code
-- reads or writes, and the reference rows that the jobs need to start. Every table carries the
-- columns that CommonDAL writes (CreateDate ... IsValid).

CREATE TABLE Order_Orders (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [No] NVARCHAR(50),
    [Name] NVARCHAR(200),
    [ParentId] INT,
    [CategoryId] INT,
    [DepartmentId] INT,
    [SupplierId] INT,
    [OperateUserId] INT,
    [LinkerName] NVARCHAR(50),
    [LinkerPhone] NVARCHAR(50),
    [LinkerEmail] NVARCHAR(50),
    [LinkerFax] NVARCHAR(50),
    [LinkerFixPhone] NVARCHAR(50),
    [LinkerAddress] NVARCHAR(200),
    [LinkerZip] NVARCHAR(50),
    [ProductId] INT,
    [ProductName] NVARCHAR(200),
    [ContractNo] NVARCHAR(50),
    [OrderCount] INT,
    [OrderTypeId] INT,
    [OrderFromType] INT,
    [OrderFromId] INT,
    [OrderFromName] NVARCHAR(50),
    [SaleChannelId] INT,
    [SaleChannelName] NVARCHAR(50),
    [CustomerCount] INT,
    [ActivityStatusId] INT,
    [FinanceStatusId] INT,
    [ContractStatusId] INT,
    [BalanceStatusId] INT,
    [SupplierStatusId] INT,
    [IsUsed] BIT,
    [StartDate] DATETIME,
    [ReturnDate] DATETIME,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Tasks (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [ActivityId] INT,
    [CategoryId] INT,
    [TaskStatusId] INT,
    [IsFinished] BIT,
    [DealUserId] INT,
    [DealUserName] NVARCHAR(50),
    [DealDate] DATETIME,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Activities (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [No] NVARCHAR(50),
    [Name] NVARCHAR(50),
    [Description] NVARCHAR(200),
    [CategoryId] INT,
    [SortOrder] INT,
    [ViewId] INT,
    [CanActive] BIT,
    [Summary] NVARCHAR(200),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_ActivityLevels (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [ActivityId] INT,
    [RoleId] NVARCHAR(200),
    [AssignSign] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Views (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [No] NVARCHAR(50),
    [Name] NVARCHAR(50),
    [Description] NVARCHAR(200),
    [CategoryId] INT,
    [SortOrder] INT,
    [EditUrl] NVARCHAR(200),
    [ViewUrl] NVARCHAR(200),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_ViewLevels (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [ViewId] INT,
    [RoleId] INT,
    [LevelValue] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Lines (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [No] NVARCHAR(50),
    [Name] NVARCHAR(200),
    [OrderId] INT,
    [ParentOrderId] INT,
    [CategoryId] INT,
    [ProductTypeId] INT,
    [ProductId] INT,
    [ProductName] NVARCHAR(200),
    [Quantity] INT,
    [TotalAmount] DECIMAL(18,2),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Customers (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [CustomerId] INT,
    [CustomerTypeId] INT,
    [CName] NVARCHAR(50),
    [EName] NVARCHAR(50),
    [NationalId] INT,
    [CardTypeId] INT,
    [CardNo] NVARCHAR(50),
    [CardValidDate] DATETIME,
    [CardSendCity] NVARCHAR(50),
    [Sex] BIT,
    [BirthDay] DATETIME,
    [BirthCity] NVARCHAR(50),
    [Phone] NVARCHAR(50),
    [Email] NVARCHAR(50),
    [Fax] NVARCHAR(50),
    [FixPhone] NVARCHAR(50),
    [Address] NVARCHAR(200),
    [Zip] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Concesses (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [Name] NVARCHAR(50),
    [ConcessTypeId] INT,
    [NoncashTypeId] INT,
    [MortgageTypeId] INT,
    [Amount] DECIMAL(18,2),
    [TicketNo] NVARCHAR(50),
    [Summary] NVARCHAR(200),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_CustomerCosts (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [BaseAmount] DECIMAL(18,2),
    [CurrentAmount] DECIMAL(18,2),
    [DepositAmount] DECIMAL(18,2),
    [PayDeposit] DECIMAL(18,2),
    [PayAmount] DECIMAL(18,2),
    [NoncashAmount] DECIMAL(18,2),
    [ConcessAmount] DECIMAL(18,2),
    [LeftAmount] DECIMAL(18,2),
    [ReturnAmount] DECIMAL(18,2),
    [HaveReturn] DECIMAL(18,2),
    [ChargeReturn] DECIMAL(18,2),
    [TotalAmount] DECIMAL(18,2),
    [PayBill] DECIMAL(18,2),
    [LeftBill] DECIMAL(18,2),
    [LatestPayDate] DATETIME,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_SupplierCosts (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [BaseAmount] DECIMAL(18,2),
    [CurrentAmount] DECIMAL(18,2),
    [TotalAmount] DECIMAL(18,2),
    [PayAmount] DECIMAL(18,2),
    [ChargeOccupy] DECIMAL(18,2),
    [LeftAmount] DECIMAL(18,2),
    [FromDueAmount] DECIMAL(18,2),
    [ChargeDueAmount] DECIMAL(18,2),
    [ChargeImprest] DECIMAL(18,2),
    [PayBill] DECIMAL(18,2),
    [LeftBill] DECIMAL(18,2),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_CustomerBills (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [DepartName] NVARCHAR(50),
    [BillContentId] INT,
    [BillContent] NVARCHAR(200),
    [Amount] DECIMAL(18,2),
    [Address] NVARCHAR(200),
    [Zip] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_BalanceCosts (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [GrossProfit] DECIMAL(18,2),
    [HandingCharge] DECIMAL(18,2),
    [TaxAmount] DECIMAL(18,2),
    [GrossProfitRate] DECIMAL(18,2),
    [CompanyCost] DECIMAL(18,2),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Remarks (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [Remark] NVARCHAR(MAX),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_ParamTours (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_ParamFrees (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_ChargeOrders (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [FromOrderId] INT,
    [FromParentOrderId] INT,
    [ToOrderId] INT,
    [ToParentOrderId] INT,
    [ChargeTypeId] INT,
    [ForTypeId] INT,
    [Amount] DECIMAL(18,2),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_ChargePays (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [ChargeTypeId] INT,
    [ForTypeId] INT,
    [PayNo] NVARCHAR(50),
    [Amount] DECIMAL(18,2),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Bills (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [ForTypeId] INT,
    [Amount] DECIMAL(18,2),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Balances (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OrderId] INT,
    [ParentOrderId] INT,
    [BalanceTypeId] INT,
    [AimTypeId] INT,
    [PayTypeId] INT,
    [Amount] DECIMAL(18,2),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Order_Status (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(50),
    [GroupId] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_IBDDs (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [No] NVARCHAR(50),
    [Name] NVARCHAR(50),
    [Description] NVARCHAR(200),
    [ParentId] INT,
    [ClassId] INT,
    [Value1] NVARCHAR(200),
    [Value2] NVARCHAR(200),
    [Value3] NVARCHAR(200),
    [Value4] NVARCHAR(200),
    [SortOrder] INT,
    [Remark] NVARCHAR(200),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_IBClasses (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [No] NVARCHAR(50),
    [Name] NVARCHAR(50),
    [Description] NVARCHAR(200),
    [ValueNo1] NVARCHAR(50),
    [ValueName1] NVARCHAR(50),
    [ValueNo2] NVARCHAR(50),
    [ValueName2] NVARCHAR(50),
    [ValueNo3] NVARCHAR(50),
    [ValueName3] NVARCHAR(50),
    [ValueNo4] NVARCHAR(50),
    [ValueName4] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_IBUsers (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [UserName] NVARCHAR(50),
    [RealName] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_IBRoles (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_IBUserRoles (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [UserId] INT,
    [RoleId] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_IBDepartments (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(50),
    [pId] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_WebSite (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [WebSiteName] NVARCHAR(50),
    [WebSiteSate] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_autoColumn (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [File] NVARCHAR(200),
    [Name] NVARCHAR(50),
    [order] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Sys_IBsysOperateLogs (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [bigclass] NVARCHAR(50),
    [operate] NVARCHAR(50),
    [userName] NVARCHAR(50),
    [ipaddress] NVARCHAR(50),
    [Content] NVARCHAR(MAX),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Supp_Unit (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [CompanyName] NVARCHAR(200),
    [ShortName] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Base_ProSeries (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [ProSeriesName] NVARCHAR(50),
    [DestType] INT,
    [BusiType] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Base_AirType (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Base_ProTree (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(50),
    [pId] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Dest_Destination (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [DestinationName] NVARCHAR(50),
    [pId] INT,
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Clubmed_ResortInfo (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [ResortName] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE OilTan_Info (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [OilTanName] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
CREATE TABLE Theme_Type (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    [Title] NVARCHAR(50),
    [CreateDate] DATETIME,
    [CreateUserId] INT,
    [CreateLoginId] BIGINT,
    [UpdateDate] DATETIME,
    [UpdateUserId] INT,
    [UpdateLoginId] BIGINT,
    [IsValid] BIT DEFAULT 1
)
GO
SET IDENTITY_INSERT Order_Status ON
GO
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(1,N'待定',1)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(2,N'计调中',1)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(3,N'全退',1)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(4,N'确认',1)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(5,N'正常',1)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(6,N'取消',1)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(7,N'未付款',2)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(8,N'部分付款',2)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(9,N'全部付款',2)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(10,N'超额付款',2)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(11,N'没有签约',3)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(12,N'正在签约',3)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(13,N'已签约',3)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(14,N'未结算',4)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(15,N'已结算',4)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(16,N'未全部结算',4)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(17,N'完成结算',4)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(18,N'否',5)
INSERT INTO Order_Status(Id,Name,GroupId) VALUES(19,N'是',5)
GO
SET IDENTITY_INSERT Order_Status OFF
GO
INSERT INTO Order_Activities(No,Name,CategoryId,SortOrder,ViewId,CanActive) VALUES('D1',N'动态包下单',1,1,0,1)
INSERT INTO Order_Activities(No,Name,CategoryId,SortOrder,ViewId,CanActive) VALUES('T1',N'团队下单',1142,1,0,1)
INSERT INTO Order_Activities(No,Name,CategoryId,SortOrder,ViewId,CanActive) VALUES('F1',N'自由行下单',1143,1,0,1)
GO
SET IDENTITY_INSERT Sys_IBClasses ON
GO
INSERT INTO Sys_IBClasses(Id,No,Name) VALUES(8007,'CustomerType',N'客户类型')
INSERT INTO Sys_IBClasses(Id,No,Name) VALUES(8042,'CardType',N'证件类型')
GO
SET IDENTITY_INSERT Sys_IBClasses OFF
GO
INSERT INTO Sys_IBDDs(No,Name,ClassId,SortOrder) VALUES('ID',N'身份证',8042,1)
INSERT INTO Sys_IBDDs(No,Name,ClassId,SortOrder) VALUES('PP',N'护照',8042,2)
INSERT INTO Sys_IBDDs(No,Name,ClassId,SortOrder) VALUES('A',N'成人',8007,1)
INSERT INTO Sys_IBDDs(No,Name,ClassId,SortOrder) VALUES('C',N'儿童',8007,2)
GO

-- Schema of the BizPortal SQLite database.

CREATE TABLE [Channel] (
    [ChannelId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(100),
    [Keywords] NVARCHAR(200),
    [Description] NVARCHAR(500),
    [SortOrder] INT NOT NULL DEFAULT 0
);

CREATE TABLE [Topic] (
    [TopicId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Title] NVARCHAR(200),
    [UrlName] NVARCHAR(200),
    [Keywords] NVARCHAR(200),
    [Description] NVARCHAR(500),
    [ChannelId] INT NOT NULL DEFAULT 0,
    [SortOrder] INT NOT NULL DEFAULT 0,
    [Content] TEXT,
    [CreateTime] DATETIME NOT NULL DEFAULT (DATETIME(CURRENT_TIMESTAMP,'localtime')),
    [UpdateTime] DATETIME,
    [EnableComment] BOOLEAN NOT NULL DEFAULT 1,
    [AppendCode] TEXT,
    [TotalComment] INT NOT NULL DEFAULT 0
);

CREATE TABLE [Category] (
    [CategoryId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(100),
    [UrlName] NVARCHAR(100),
    [ParentId] INT NOT NULL DEFAULT 0,
    [SortOrder] INT NOT NULL DEFAULT 0,
    [ProductCount] INT NOT NULL DEFAULT 0
);

CREATE TABLE [ArticleCategory] (
    [CategoryId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(100),
    [UrlName] NVARCHAR(100),
    [ParentId] INT NOT NULL DEFAULT 0,
    [SortOrder] INT NOT NULL DEFAULT 0,
    [ArticleCount] INT NOT NULL DEFAULT 0
);

CREATE TABLE [Article] (
    [ArticleId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Title] NVARCHAR(200),
    [CategoryId] INT NOT NULL DEFAULT 0,
    [Level2CategoryId] INT NOT NULL DEFAULT 0,
    [Brief] NVARCHAR(500),
    [Content] TEXT,
    [SourceUrl] NVARCHAR(500) DEFAULT NULL,
    [EnableComment] BOOLEAN NOT NULL DEFAULT 1,
    [CreateTime] DATETIME NOT NULL DEFAULT (DATETIME(CURRENT_TIMESTAMP,'localtime')),
    [UpdateTime] DATETIME,
    [TotalComment] INT NOT NULL DEFAULT 0
);

CREATE TABLE [Product] (
    [ProductId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(200),
    [CategoryId] INT NOT NULL DEFAULT 0,
    [Level2CategoryId] INT NOT NULL DEFAULT 0,
    [Thumb] NVARCHAR(300),
    [Logo] NVARCHAR(300),
    [Brief] NVARCHAR(500),
    [Detail] TEXT,
    [Recommend] BOOLEAN NOT NULL DEFAULT 0,
    [CreateTime] DATETIME NOT NULL DEFAULT (DATETIME(CURRENT_TIMESTAMP,'localtime')),
    [PublicTime] DATETIME,
    [UpdateTime] DATETIME,
    [EnableComment] BOOLEAN NOT NULL DEFAULT 1,
    [TotalComment] INT NOT NULL DEFAULT 0
);

CREATE TABLE [AttributeGroup] (
    [AttributeGroupId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(100),
    [Title] NVARCHAR(200),
    [Type] TINYINT NOT NULL DEFAULT 0,
    [SortOrder] INT NOT NULL DEFAULT 0
);

CREATE TABLE [ProductAttribute] (
    [ProductAttributeId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ProductId] INT NOT NULL,
    [AttributeGroupId] INT NOT NULL,
    [Value] TEXT
);

CREATE TABLE [Comment] (
    [CommentId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Content] TEXT,
    [BelongType] TINYINT NOT NULL DEFAULT 0,
    [TargetId] INT NOT NULL DEFAULT 0,
    [AuthorName] NVARCHAR(100),
    [AuthorEmail] NVARCHAR(200),
    [Validated] BOOLEAN NOT NULL DEFAULT 0,
    [CreateTime] DATETIME NOT NULL DEFAULT (DATETIME(CURRENT_TIMESTAMP,'localtime')),
    [ReplyContent] TEXT DEFAULT NULL,
    [ReplyTime] DATETIME
);

CREATE TABLE [AttachFile] (
    [AttachId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [MD5] NVARCHAR(32),
    [Size] INT NOT NULL DEFAULT 0,
    [FileExt] NVARCHAR(20),
    [Name] NVARCHAR(200),
    [Path] NVARCHAR(300),
    [BelongType] TINYINT NOT NULL DEFAULT 0,
    [TargetId] INT NOT NULL DEFAULT 0,
    [Account] NVARCHAR(100)
);

CREATE TABLE [TempFile] (
    [Type] TINYINT NOT NULL,
    [Account] NVARCHAR(100),
    [Path] NVARCHAR(300)
);

CREATE TABLE [TextIndexLog] (
    [Type] TINYINT NOT NULL,
    [TargetId] INT NOT NULL,
    [IndexTime] DATETIME NOT NULL DEFAULT (DATETIME(CURRENT_TIMESTAMP,'localtime'))
);

CREATE TABLE [Setting] (
    [Name] NVARCHAR(100),
    [Type] NVARCHAR(300) NOT NULL,
    [Data] TEXT
);

CREATE TABLE [LanternSlide] (
    [SlideId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(100),
    [Title] NVARCHAR(200),
    [Link] NVARCHAR(300),
    [Url] NVARCHAR(300),
    [Thumb] NVARCHAR(300),
    [SortOrder] INT NOT NULL DEFAULT 0
);

CREATE TABLE [NavMenu] (
    [MenuId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(100),
    [Title] NVARCHAR(200),
    [Link] NVARCHAR(300),
    [ParentMenuId] INT NOT NULL DEFAULT 0,
    [Position] TINYINT NOT NULL DEFAULT 0,
    [SortOrder] INT NOT NULL DEFAULT 0
);

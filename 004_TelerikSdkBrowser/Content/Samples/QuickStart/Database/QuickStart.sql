CREATE DATABASE [QuickStart]
GO
USE [QuickStart]
GO
CREATE TABLE [Products] ([Id] INT IDENTITY(1,1) PRIMARY KEY, [Name] NVARCHAR(100) NOT NULL)
GO
INSERT INTO [Products] ([Name]) VALUES (N'First product')
INSERT INTO [Products] ([Name]) VALUES (N'Second product')
GO

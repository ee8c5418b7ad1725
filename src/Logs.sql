CREATE TABLE [Logs] (
    [message] NVARCHAR(4000),
    [insertedOn] DATETIME,
    [machineName] NVARCHAR(4000),
    [applicationVersion] NVARCHAR(4000)
);

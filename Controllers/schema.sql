-- The local database: the tables and columns that the controllers' SQL names.
create table Account (token nvarchar(256), email nvarchar(256), name nvarchar(256), type nvarchar(32), demoConversionCount nvarchar(16));
create table Conversions (id nvarchar(64) primary key, message nvarchar(64), originalPath nvarchar(1024), conversionType nvarchar(32), convertedPath nvarchar(1024), stage nvarchar(16));
create table AutoCompleteCollection (username nvarchar(256));
